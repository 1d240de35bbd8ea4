/*
 * A level cell that lights up by showing its ImgOn child when that level has been reached; call
 * Init before SetCom.
 */
using UnityEngine;

/// <summary>
/// 升级等级格子 已达到的等级点亮
/// </summary>
public class LevelLatticeItem : BaseComponet
{
    private GameObject _goOn;

    public LevelLatticeItem(UIComType type, Transform father) : base(type, father)
    {
    }

    public override void Init()
    {
        base.Init();
        _goOn = ComTran.Find("ImgOn").gameObject;
    }

    public void SetCom(bool isOn)
    {
        _goOn.SetActive(isOn);
    }
}
