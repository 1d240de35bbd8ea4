/*
 * Shows a side warning window built on BaseAdDialog. Init finds its texts and buttons, wires both
 * clicks and ties Hide to the end of the out clip. AfterShow sets the localized texts and
 * deactivates the ad-repair button, so after a show only closing is offered. The ad button asks
 * the base class to play a video, and its callback repairs the current vehicle and animates the
 * window out.
 */
using UnityEngine;
using CitySimulation;
using UnityEngine.UI;

/// <summary>
/// 提示面板，当车辆的某项属性不足时提示
/// </summary>
public class WarnDialog : BaseAdDialog<WarnDialog>
{
    #region intial On AwakeInit
    private const string ANIM_NAME_IN = "UI_Window_Side_In";
    private const string ANIM_NAME_OUT = "UI_Window_Side_Out";

    private Text _txtTitle;
    /// <summary>
    /// 耐久性图标
    /// </summary>
    private Image _imgNotice;
    private Text _txtDurable;
    /// <summary>
    /// 按钮下的提示
    /// </summary>
    private Text _txtTips;
    /// <summary>
    /// 顶部提示
    /// </summary>
    private Text _txtDes;

    /// <summary>
    /// 广告修理按钮
    /// </summary>
    private MultiImageButton _btnAdToFix;
    private Text _txtBtnAdToFix;
    private Button _btnClose;
    private Animation _anim;

    #endregion

    public override void Init()
    {
        base.Init();
        _txtDurable = PanelTran.Find("Window/ImgNotice/TxtDurable").GetComponent<Text>();
        _txtTips = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();
        _btnAdToFix = PanelTran.Find("Window/BtnVideo").GetBtnWithMultiImage();
        _txtBtnAdToFix = PanelTran.Find("Window/BtnVideo/TxtBtn").GetTxt();
        _btnClose = PanelTran.Find("Window/BtnClose").GetBtn();
        _anim = PanelTran.GetComponent<Animation>();

        _btnClose.onClick.AddListener(() => OnBtnClick(_btnClose));
        _btnAdToFix.onClick.AddListener(() => OnBtnClick(_btnAdToFix));
        var loader = AnimationEventLoader.BuildBind(_anim, false);
        // Fires OnAnimOutEnd at time 1.0 of the out clip, so HideByAnim hides only when the clip
        // gets there.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1.0f, OnAnimOutEnd);
    }

    public override void CanvasHideLogic()
    {
        if(_anim != null)
        {
            _anim.Stop();
        }
        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _txtBtnAdToFix.text = LanguageManager.Instance.GetValue(1009004);
        _txtTips.text =  LanguageManager.Instance.GetValue(1009003);
        // Deactivated on every show after its label is set, so it stays hidden unless other code
        // turns it back on.
        _btnAdToFix.gameObject.SetActive(false);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    public void ShowByAnim()
    {
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    public void HideByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
    }

    private void OnAnimOutEnd()
    {
        Hide();
    }

    /// <summary>
    /// base.OnBtnClick is not called here, so the base click handling does not run for these
    /// buttons.
    /// </summary>
    protected override void OnBtnClick(Button btn)
    {
        if(btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
        }
        else if(btn == _btnAdToFix)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Repair and closing happen only when ShowVideo invokes this callback; the tag, tips
            // type and 0 are passed through to the base ad dialog.
            ShowVideo("repair",BounsTipsType.RepairVehicle, 0,()=>
            {
                // Repairs whichever vehicle id the save data holds as currently driven.
                VehicleManager.Instance.RepairVehicle(SaveDataManager.Instance.CurDriveVehicleId);
                HideByAnim();
            });
        }
    }
}
