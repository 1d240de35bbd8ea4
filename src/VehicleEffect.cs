/*
 * Keeps two reusable particle effects for a vehicle, one at a tail gas anchor and one at a damage
 * anchor. Each Play method creates its effect on first use through FxControlManager and replays
 * the same object afterwards. Each Stop method does nothing until its effect exists.
 */
using UnityEngine;

/// <summary>
/// 车辆特效
/// </summary>
public class VehicleEffect : MonoBehaviour
{
    public Transform TailGasPos;//车尾气特效位置(合) 
    public Transform BrokenEffectPos;//车辑下降特效位置

    private FxObject _tailGasFxObj = null;//拖尾特效
    private FxObject _brokenFxObj = null;//车辆下降

    /// <summary>
    /// 播放车尾气特效
    /// </summary>
    public void PlayTailGas()
    {
        if (this._tailGasFxObj == null)
        {
            // Created under the anchor with a zero vector and its local rotation reset, so it
            // follows the vehicle; later calls only replay it.
            this._tailGasFxObj = FxControlManager.Instance.PlayFx(1002001, this.TailGasPos, Vector3.zero);
            this._tailGasFxObj.transform.localEulerAngles = Vector3.zero;
        }
        else                    
        {
            this._tailGasFxObj.Play();
        }
    }
    /// <summary>
    /// 停止车尾气特效
    /// </summary>
    public void StopTailGas()
    {
        if (this._tailGasFxObj != null)
        {
            this._tailGasFxObj.Stop();
        }
    }
    /// <summary>
    /// 播放车凹陷特效
    /// </summary>
    public void PlayBrokenEffect()
    {
        if (this._brokenFxObj == null)
        {
            this._brokenFxObj = FxControlManager.Instance.PlayFx(1002005, this.BrokenEffectPos, Vector3.zero);
            this._brokenFxObj.transform.localEulerAngles = Vector3.zero;
        }
        else                    
        {
            this._brokenFxObj.Play();
        }
    }
    public void StopBrokenEffect()
    {
        if (this._brokenFxObj != null)
        {
            this._brokenFxObj.Stop();
        }
    }

    /// <summary>
    /// 自动获取组件
    /// </summary>
    [ContextMenu("自动获取组件")]
    private void InitSetCom()
    {
        // Transform.Find looks for direct children with these exact names and yields null if one
        // is absent.
        this.TailGasPos = this.transform.Find("TailGasPos");
        this.BrokenEffectPos = this.transform.Find("BrokenEffectPos");
    }
}
