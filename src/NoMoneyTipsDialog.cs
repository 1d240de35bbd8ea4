/*
 * Offers ways out of a money shortfall: a reward video, a recharge button and a close button, with
 * texts pulled from the language table on each show. The in clip plays when the canvas shows.
 * Closing plays the out clip, whose event at the 1f point calls Hide. The video button hides the
 * dialog at once and asks the BaseAdDialog ShowVideo helper for a 150 money reward, which its
 * callback adds.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoMoneyTipsDialog : BaseAdDialog<NoMoneyTipsDialog> {
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    private Text _txtTitle;
    private Text _txtMainTips;
    private Text _txtInfo;

    private MultiImageButton _btnVideo;
    private MultiImageButton _btnRecharge;
    private MultiImageButton _btnRechargeCenter;
    private Button _btnClose;

    private Text _txtBtnVideo;
    private Text _txtBtnRecharge;
    private Text _txtBtnRechargeCenter;

    private Animation _anim;

    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtMainTips = PanelTran.Find("Window/TxtContent").GetComponent<Text>();
        _txtInfo = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();

        _btnVideo = PanelTran.Find("Window/BtnVideo").GetComponent<MultiImageButton>();
        _btnRecharge = PanelTran.Find("Window/BtnRecharge").GetComponent<MultiImageButton>();
        _btnRechargeCenter = PanelTran.Find("Window/BtnRechargeCenter").GetComponent<MultiImageButton>();

        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _txtBtnVideo = PanelTran.Find("Window/BtnVideo/TxtBtn").GetComponent<Text>();
        _txtBtnRecharge = PanelTran.Find("Window/BtnRecharge/TxtBtn").GetComponent<Text>();
        _txtBtnRechargeCenter = PanelTran.Find("Window/BtnRechargeCenter/TxtBtn").GetComponent<Text>();

        _anim = PanelTran.GetComponent<Animation>();

        _btnVideo.onClick.AddListener(() => { this.OnBtnClick(_btnVideo); });
        _btnRecharge.onClick.AddListener(() => { this.OnBtnClick(_btnRecharge); });
        // The recharge center button is dispatched as _btnRecharge, so both buttons take the same
        // branch; AfterShow also gives them the same label.
        _btnRechargeCenter.onClick.AddListener(() => { this.OnBtnClick(_btnRecharge); });
        _btnClose.onClick.AddListener(() => { this.OnBtnClick(_btnClose); });

        AnimationEventLoader animEvent = AnimationEventLoader.BuildBind(_anim);
        animEvent.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, Hide);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_IN);
    }

    public override void CanvasHideLogic()
    {
        if (_anim != null)
        {
            _anim.Stop();
        }

        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(1018001);
        _txtMainTips.text = LanguageManager.Instance.GetValue(1018002);
        _txtInfo.text = LanguageManager.Instance.GetValue(1018003);
        _txtBtnRecharge.text = LanguageManager.Instance.GetValue(1018004);
        _txtBtnRechargeCenter.text = LanguageManager.Instance.GetValue(1018004);
        _txtBtnVideo.text = LanguageManager.Instance.GetValue(1018005);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        if (btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Only the close button leaves through the out clip; the other buttons call Hide
            // directly.
            HIdeByAnim();
        }
        else if (btn == _btnRecharge)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Recharge only closes the dialog in this branch; nothing else starts here.
            Hide();

        }
        else if (btn == _btnVideo)
        {
            //显示广告
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Hide runs before ShowVideo, so the dialog is gone before the video is requested.
            Hide();

            // The amount is written twice, once as the ShowVideo argument and once in the callback
            // that adds the money.
            ShowVideo("lackcoin", BounsTipsType.FreeRewardMoney, 150, () =>
            {
                SaveDataManager.Instance.AddMoney(150);
            });
        }
    }

    /// <summary>
    /// Starts the out clip; the event bound in Init calls Hide when the clip reaches 1f.
    /// </summary>
    private void HIdeByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
    }
}
