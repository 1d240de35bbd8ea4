/*
 * The widget cycle of BaseComponet: Init after building, SetCom to fill it, SetVisble, Recycle.
 */
using UnityEngine;

/// <summary>
/// UI组件接口
/// </summary>
public interface IBaseComponet
{
    bool IsVisble { get; }
    GameObject ComGo { get; }
    void Init();
    void SetCom();
    void Recycle();
    void SetVisble(bool isVisble);
}
