/*
 * Dialog for entering a redeem code. ShowByAnim shows the panel and plays the intro. The close
 * button plays the out animation, whose event calls Hide. The redeem button passes the typed text
 * to LorroFenAdManager.Redeem. When that call reports a product ID, the ID is handed to
 * InPurchaseManager as a successful purchase and a toast confirms it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedeemDialog : BaseAdDialog<RedeemDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    private Text _txtTitle;
    private Text _txtInputTips;
    private Text _txtLorroFenTips;
    private Text _txtRedeemBtn;
    private InputField _inputCode;
    private MultiImageButton _btnRedeem;
    private Button _btnClose;

    private Animation _anim;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtInputTips = PanelTran.Find("Window/InputField/TxtRedeem").GetComponent<Text>();
        _txtLorroFenTips = PanelTran.Find("Window/TxtLorroFenTips").GetComponent<Text>();
        _inputCode = PanelTran.Find("Window/InputField").GetComponent<InputField>();
        _txtRedeemBtn = PanelTran.Find("Window/BtnRedeem/TxtBtn").GetComponent<Text>();
        _anim = PanelTran.GetComponent<Animation>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();
        _btnRedeem = PanelTran.Find("Window/BtnRedeem").GetComponent<MultiImageButton>();
        AnimationEventLoader animInstance = AnimationEventLoader.BuildBind(_anim, false);
        // Hide is reached only through the out clip's event, so closing always goes through the
        // exit animation.
        animInstance.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnAnimOutEnd);
        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });
        _btnRedeem.onClick.AddListener(() => { OnBtnClick(_btnRedeem); });
    }

    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(1024001);
        _txtInputTips.text = LanguageManager.Instance.GetValue(1024002);
        _txtRedeemBtn.text = LanguageManager.Instance.GetValue(1024003);
        _txtLorroFenTips.text = LanguageManager.Instance.GetValue(1024004);
    }

    public override void CanvasHideLogic()
    {
        base.CanvasHideLogic();
        // The base hide logic runs first, then any running clip is stopped.
        if (_anim != null) { _anim.Stop(); }
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    //外部调用方法
    public void ShowByAnim()
    {
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    public void HideByAnim()
    {
        // No visibility check here, unlike the other dialogs. The clip plays on every call.
        _anim.Play(ANIM_NAME_OUT);
    }

    void OnAnimOutEnd()
    {
        Hide();
    }

    /// <summary>
    /// Called only from the two listeners registered in Init.
    /// </summary>
    void OnBtnClick(Button btn)
    {
        if (btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
        }
        else if(btn == _btnRedeem)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The input text is sent unchanged. Granting and the toast happen only inside the
            // callback, which runs with the product ID that Redeem supplies.
            LorroFenAdManager.Instance.Redeem(_inputCode.text, (productID) => {
                BaseSinglton<InPurchaseManager>.Instance.PurchaseResult(productID, true);
                LorroFenAdManager.Instance.ShowToast(LanguageManager.Instance.GetValue(8001001));
            });
        }
    }
}
