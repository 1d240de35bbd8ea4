/*
 * Switches a vehicle's brake light object and an alarm light animation with its blue and red light
 * objects. InitSetting turns both off, and a vehicle without an Animation reference skips all
 * alarm handling.
 */
using UnityEngine;

/// <summary>
/// 车体灯
/// </summary>
public class VehicleLight : MonoBehaviour
{
    private const string ANIM_NAME_ALARM = "AmbulanceSignaLight";//动画名

    /// <summary>
    /// 后面刹车灯
    /// </summary>
    public GameObject BrakeLight;
    /// <summary>
    /// 警示灯动画
    /// </summary>
    public Animation AlarmLightAnim;
    /// <summary>
    /// 警示灯(蓝)
    /// </summary>
    public GameObject AlarmLightBlue;
    /// <summary>
    /// 警示灯（红)
    /// </summary>
    public GameObject AlarmLightRed;

    /// <summary>
    /// 初始化设置
    /// </summary>
    public void InitSetting()
    {
        this.CloseBrakeLight();
        this.CloseAlarmLight();
    }

    /// <summary>
    /// 开启刹车灯
    /// </summary>
    public void OpenBrakeLight()
    {
        this.BrakeLight.SetActive(true);
    }
    /// <summary>
    /// 关闭刹车灯
    /// </summary>
    public void CloseBrakeLight()
    {
        this.BrakeLight.SetActive(false);
    }

    /// <summary>
    /// 开启警示灯
    /// </summary>
    public void OpenAlarmLight()
    {
        if (this.AlarmLightAnim != null)
        {
            this.AlarmLightAnim.Play(ANIM_NAME_ALARM);
        }
    }
    /// <summary>
    /// 关闭警示灯
    /// </summary>
    public void CloseAlarmLight()
    {
        if (this.AlarmLightAnim != null)
        {
            // Stopping the clip does not undo what it last changed, so both light objects are
            // hidden directly.
            this.AlarmLightAnim.Stop();

            this.AlarmLightBlue.SetActive(false);
            this.AlarmLightRed.SetActive(false);
        }
    }

    /// <summary>
    /// 自动获取组件
    /// </summary>
    [ContextMenu("自动获取组件")]
    private void InitSetCom()
    {
        // Needs children named BrakeLight and SignalLight, and under SignalLight children B (blue)
        // and A (red). A missing one throws when .gameObject or GetComponent is used on the null
        // result.
        this.BrakeLight = this.transform.Find("BrakeLight").gameObject;
        this.AlarmLightAnim = this.transform.Find("SignalLight").GetComponent<Animation>();
        this.AlarmLightBlue = this.AlarmLightAnim.transform.Find("B").gameObject;
        this.AlarmLightRed = this.AlarmLightAnim.transform.Find("A").gameObject;
    }
}
