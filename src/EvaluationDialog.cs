/*
 * Shows a localized dialog whose evaluation button queues a repair-vehicle bonus tip in
 * GetBonusDialog and whose close button animates it out. ShowByAnim shows the panel and plays the
 * in clip. An event bound to the out clip in Init calls Hide, so HideByAnim only hides the panel
 * once that clip reaches the event. All texts are set in AfterShow from fixed localization keys
 * and depend on no other state.
 */
using UnityEngine;
using UnityEngine.UI;
using NorroRia;

public class EvaluationDialog : BaseDialog<EvaluationDialog>
{

    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    private Text _txtTitle;
    private Text _txtItemCount;
    private Text _txtTips;
    private Text _txtDes;
    private Text _txtBtnEvaluation;
    private MultiImageButton _btnEvaluation;
    private Button _btnClose;
    private Animation _anim;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtItemCount = PanelTran.Find("Window/ImgMoney/TxtValue").GetComponent<Text>();
        _txtTips = PanelTran.Find("Window/TxtContent").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();
        _txtBtnEvaluation = PanelTran.Find("Window/BtnGo/TxtBtn").GetComponent<Text>();
        _btnEvaluation = PanelTran.Find("Window/BtnGo").GetComponent<MultiImageButton>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _anim = PanelTran.GetComponent<Animation>();

        _btnClose.onClick.AddListener(() =>
        {
            OnBtnClick(_btnClose);
        });

        _btnEvaluation.onClick.AddListener(() =>
        {
            OnBtnClick(_btnEvaluation);
        });

        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim, false);
        // Event at time 1 of the out clip calls OnAnimOutEnd; without it HideByAnim would leave
        // the panel visible.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, OnAnimOutEnd);
    }

    public override void CanvasHideLogic()
    {
        // Stops a running clip before the base hide so an in or out clip doesn't keep playing on a
        // hidden panel.
        if (_anim != null)
            _anim.Stop();
        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _txtTitle.text = LanguageManager.Instance.GetValue(1004001);
        _txtBtnEvaluation.text = LanguageManager.Instance.GetValue(1004002);
        _txtTips.text = LanguageManager.Instance.GetValue(1004003);
        _txtDes.text = LanguageManager.Instance.GetValue(1004004);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    public void ShowByAnim()
    {
        this.Show();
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

    private void OnBtnClick(Button btn)
    {
        if (btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
        }
        else if (btn == _btnEvaluation)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The dialog stays open here. The tip is queued with count 200, which GetBonusDialog
            // formats into its description while showing 100 as the item count.
            GetBonusDialog.Instance.PaddingTips(BounsTipsType.RepairVehicle, 200);
        }
    }
}
