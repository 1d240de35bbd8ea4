/*
 * Builds a contact and version dialog. Init looks up the text and button components under Window
 * by path, sends every button to one click handler, and binds an event at time 1 of the out-clip.
 * AfterShow fills the labels with localized strings each time the dialog appears, including the
 * application version. Closing goes through HideByAnim, which only plays the out-clip; Hide runs
 * when that clip's bound event fires, so the panel stays visible while it animates out.
 */
using UnityEngine;
using UnityEngine.UI;
using Rennelia.Framework;

/// <summary>
/// 关于我们
/// </summary>
public class AboutUsDialog : BaseDialog<AboutUsDialog>
{
    /// <summary>
    /// Clip names must match clips on the panel's Animation component, because GetClip and Play
    /// look them up by name.
    /// </summary>
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    private Text _txtTitle;

    private Text _txtQQTitle;
    private Text _txtTelTitle;
    private Text _txtEmailTitle;
    private Text _txtWechatTitle;

    private MultiImageButton _btnWechat;
    private MultiImageButton _btnQQ;
    private MultiImageButton _btnTel;
    private MultiImageButton _btnEmail;
    private Text _txtBtnWechat;
    private Text _txtVersion;
    private Button _btnClose;
    private Text _txtBtnQQ;
    private Text _txtBtnTel;
    private Text _txtBtnEmail;

    private Animation _anim;

    /// <summary>
    /// 界面加载
    /// </summary>
    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();

        _txtQQTitle = PanelTran.Find("Window/AboutQQ/TxtInfo").GetComponent<Text>();
        _txtTelTitle = PanelTran.Find("Window/AboutTel/TxtInfo").GetComponent<Text>();
        _txtEmailTitle = PanelTran.Find("Window/AboutEmail/TxtInfo").GetComponent<Text>();
        _txtWechatTitle = PanelTran.Find("Window/TxtLorroFen").GetComponent<Text>();

        _btnWechat = PanelTran.Find("Window/BtnLorroFen").GetComponent<MultiImageButton>();
        _txtBtnWechat = PanelTran.Find("Window/BtnLorroFen/TxtBtn").GetComponent<Text>();
        _txtVersion = PanelTran.Find("Window/TxtVersion").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _txtBtnQQ = PanelTran.Find("Window/AboutQQ/TxtValue").GetComponent<Text>();
        _txtBtnTel = PanelTran.Find("Window/AboutTel/TxtValue").GetComponent<Text>();
        _txtBtnEmail = PanelTran.Find("Window/AboutEmail/TxtValue").GetComponent<Text>();

        // The same TxtValue nodes supply both the label text and the clickable button, so the
        // value text is itself the click target.
        _btnQQ = PanelTran.Find("Window/AboutQQ/TxtValue").GetComponent<MultiImageButton>();
        _btnTel = PanelTran.Find("Window/AboutTel/TxtValue").GetComponent<MultiImageButton>();
        _btnEmail = PanelTran.Find("Window/AboutEmail/TxtValue").GetComponent<MultiImageButton>();

        _anim = PanelTran.GetComponent<Animation>();

        // Each lambda passes its own button so OnBtnClick can tell the sender apart by reference
        // comparison.
        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });
        _btnEmail.onClick.AddListener(() => { OnBtnClick(_btnEmail); });
        _btnQQ.onClick.AddListener(() => { OnBtnClick(_btnQQ); });
        _btnTel.onClick.AddListener(() => { OnBtnClick(_btnTel); });
        _btnWechat.onClick.AddListener(() => { OnBtnClick(_btnWechat); });

        AnimationEventLoader bind = AnimationEventLoader.BuildBind(_anim);
        // OnAnimOutEnd runs when the out-clip reaches time 1, which is what finally hides the
        // panel.
        bind.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, OnAnimOutEnd);
    }

    /// <summary>
    /// 在隐藏CANVAS前执行
    /// </summary>
    public override void CanvasHideLogic()
    {
        base.CanvasHideLogic();
        // Stops any clip still playing before the canvas hides; the null check lets this run even
        // when _anim is unset.
        if (_anim != null)
        {
            _anim.Stop();
        }
    }

    /// <summary>
    /// 在显示之后执行
    /// </summary>
    public override void AfterShow()
    {
        base.AfterShow();

        // Labels are set on every show rather than once in Init, so the current language's strings
        // are used each time.
        _txtTitle.text = LanguageManager.Instance.GetValue(1002001);
        _txtQQTitle.text = LanguageManager.Instance.GetValue(1002002);
        _txtTelTitle.text = LanguageManager.Instance.GetValue(1002003);
        _txtEmailTitle.text = LanguageManager.Instance.GetValue(1002004);
        _txtWechatTitle.text = LanguageManager.Instance.GetValue(1002005);

        _txtBtnWechat.text = LanguageManager.Instance.GetValue(1002006);
        // GetValueToFormat inserts Application.version into the string for its key.
        _txtVersion.text = LanguageManager.Instance.GetValueToFormat(1002007, Application.version);
    }

    /// <summary>
    /// 在隐藏之后执行
    /// </summary>
    public override void AfterHide()
    {
        base.AfterHide();
    }

    /// <summary>
    /// 带动画显示界面
    /// </summary>
    public void ShowByAnim()
    {
        // Show runs before Play so the panel is active when the in-clip starts.
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    /// <summary>
    /// 带动画隐藏界面
    /// </summary>
    public void HideByAnim()
    {
        // No Hide call here; the panel stays up until the out-clip's bound event calls
        // OnAnimOutEnd.
        _anim.Play(ANIM_NAME_OUT);
    }

    /// <summary>
    /// 动画退出后
    /// </summary>
    private void OnAnimOutEnd()
    {
        Hide();
    }

    /// <summary>
    /// 按钮响应
    /// </summary>
    private void OnBtnClick(Button btn)
    {
        // Buttons are matched by reference, and each handled branch plays the click sound first.
        if (btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
        }
        else if (btn == _btnQQ)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            LorroFenAdManager.Instance.SkipQQ("1234567890");
        }
        else if (btn == _btnEmail)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            LorroFenAdManager.Instance.OpenEmail();
        }
    }
}
