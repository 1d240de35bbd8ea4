/*
 * Shows a modal yes/no confirmation: ShowInfo supplies the message and callbacks, and each show
 * refreshes the title and button labels from the language table. Opening plays the in clip and
 * lets clicks through the Block overlay. Any button click plays the click sound, runs the stored
 * callback, drops both callbacks, and starts the out clip with Block catching input. Hide is
 * reached only through the event bound to the out clip, so the dialog stays up until that clip
 * reaches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeSureDialog : BaseDialog<MakeSureDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    /// <summary>
    /// Callbacks set by ShowInfo; either may be null, and then the matching button only closes the
    /// dialog.
    /// </summary>
    private OnMakeSureBtnClickHandle _btnYesHandle;
    private OnMakeSureBtnClickHandle _btnNoHandle;

    private Text _txtTitle;
    private Text _txtInfo;

    private Text _txtBtnYes;
    private Text _txtBtnNo;

    private MultiImageButton _btnYes;
    private MultiImageButton _btnNo;

    private Button _btnClose;
    private Animation _anim;
    private CanvasGroup _block;

    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtInfo = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();

        _txtBtnYes = PanelTran.Find("Window/BtnYes/TxtBtn").GetComponent<Text>();
        _txtBtnNo = PanelTran.Find("Window/BtnNo/TxtBtn").GetComponent<Text>();

        _btnYes = PanelTran.Find("Window/BtnYes").GetComponent<MultiImageButton>();
        _btnNo = PanelTran.Find("Window/BtnNo").GetComponent<MultiImageButton>();

        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _anim = PanelTran.GetComponent<Animation>();
        _block = PanelTran.Find("Block").GetComponent<CanvasGroup>();

        // Each listener passes its own button, so OnBtnClick can tell the three apart by
        // reference.
        _btnYes.onClick.AddListener(() => { this.OnBtnClick(_btnYes); });
        _btnNo.onClick.AddListener(() => { this.OnBtnClick(_btnNo); });
        _btnClose.onClick.AddListener(() => { this.OnBtnClick(_btnClose); });

        AnimationEventLoader animEvent = AnimationEventLoader.BuildBind(_anim);
        // Binds Hide to the 1f point of the out clip, which is how HideByAnim ends up closing the
        // dialog.
        animEvent.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, Hide);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_IN);
        _block.blocksRaycasts = false;
    }

    public override void CanvasHideLogic()
    {
        // Guards Stop in case hiding happens before Init has found the Animation.
        if (_anim != null)
        {
            _anim.Stop();
        }

        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(1016001);
        _txtBtnYes.text = LanguageManager.Instance.GetValue(1016002);
        _txtBtnNo.text = LanguageManager.Instance.GetValue(1016003);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        
        if (btn == _btnYes)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            if (_btnYesHandle != null)
            {
                _btnYesHandle();
            }
            
            ClearBtnHandle();

            HideByAnim();
        }
        else if (btn == _btnNo)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            if (_btnNoHandle != null)
            {
                _btnNoHandle();
            }
            
            ClearBtnHandle();
            HideByAnim();
        }
        else if (btn == _btnClose)
        {
            // The close button runs the No callback, so closing the window counts as declining.
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            if (_btnNoHandle != null)
            {
                _btnNoHandle();
            }

            ClearBtnHandle();
            HideByAnim();
        }
    }

    private void ClearBtnHandle ()
    {
        _btnYesHandle = null;
        _btnNoHandle = null;
    }

    private void HideByAnim ()
    {
        // Turns on raycast blocking on the Block overlay so no further clicks land while the out
        // clip plays; CanvasShowLogic turns it back off on the next show.
        _block.blocksRaycasts = true;
        _anim.Play(ANIM_NAME_OUT);
    }

    public void ShowInfo (string des, OnMakeSureBtnClickHandle btnYesHandle, OnMakeSureBtnClickHandle btnNoHandle = null)
    {
        // The message is written after Show, and AfterShow only sets the title and button labels,
        // so this text is the one that stays on screen.
        Show();
        _txtInfo.text = des;
        _btnYesHandle = btnYesHandle;
        _btnNoHandle = btnNoHandle;
    }

    public delegate void OnMakeSureBtnClickHandle ();
}
