/*
 * Shows the settlement window that ends either a mission or the new-player guide, and returns to
 * the main menu when confirmed. ShowAndBindMission is the entry point. With a mission, it stores
 * the mission and bonus and calls Show, so AfterShow fills the reward line from the current task.
 * Without one, it goes through GuideShow, which credits or skips the guide reward and marks the
 * guide complete. Both paths play the in clip from CanvasShowLogic and a delayed money effect, and
 * confirming plays the out clip, whose event calls Hide.
 */
using UnityEngine;
using UnityEngine.UI;


public class GuideInfoDialog : BaseAdDialog<GuideInfoDialog>
{
    //const field
    const string ANIM_NAME_IN = "UI_Window_Role_In";
    const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    //data field
    Text _txtTitle;
    Text _txtTaskName;
    Text _txtItemCount;
    Text _txtCenterTips;
    Text _txtDes;
    MultiImageButton _btnConfirm;
    Text _txtBtnConfirm;
    Animation _anim;
    /// <summary>
    /// Set by ShowAndBindMission. When non-null, AfterShow fills the mission reward; when null, the
    /// reward fields are left to GuideShow.
    /// </summary>
    NormalMission _normalMission;
    /// <summary>
    /// Extra amount added on top of the task's RewardParam in the displayed reward only; this class
    /// never credits it.
    /// </summary>
    int _bonus;
    GameObject _infoBouns;
    /// <summary>
    /// Assigned by a delayed callback after the money sound, then stopped and cleared in AfterHide.
    /// </summary>
    FxObject _fxGetMoney;
    Transform _fxGetMoneyPos;
    //ctor method
    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtTaskName = PanelTran.Find("Window/TxtLevelInfo").GetComponent<Text>();
        _txtItemCount = PanelTran.Find("Window/SettleInfo/TxtLayout/InfoBonus/TxtValue").GetComponent<Text>();
        _txtCenterTips = PanelTran.Find("Window/SettleInfo/TxtLayout/TxtContent").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/SettleInfo/TxtLayout/TxtInfo").GetComponent<Text>();
        _btnConfirm = PanelTran.Find("Window/BtnLayout/BtnConfirm").GetComponent<MultiImageButton>();
        _txtBtnConfirm = PanelTran.Find("Window/BtnLayout/BtnConfirm/TxtBtn").GetComponent<Text>();
        _anim =PanelTran. GetComponent<Animation>();
        _infoBouns = PanelTran.Find("Window/SettleInfo/TxtLayout/InfoBonus").gameObject;
        _fxGetMoneyPos = PanelTran.Find("UIEffect/GetMoneyFxPos");
        _btnConfirm.onClick.AddListener(() => { OnBtnClick(_btnConfirm); });

        AnimationEventLoader animationEventLoader = AnimationEventLoader.BuildBind(_anim, false);
        // The handler is bound to the out clip, so closing always goes out clip, then
        // OnHideAnimEnd, then Hide, never straight to Hide from the button.
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnHideAnimEnd);

        // The task name label stays hidden, although AfterShow and GuideShow still write its text.
        _txtTaskName.gameObject.SetActive(false);




    }
    public override void CanvasShowLogic()
    {


        base.CanvasShowLogic();
        PlayAnimIn();
    }
    public override void CanvasHideLogic()
    {
        if (_anim != null)
        {
            // Stops any running clip before the base hides the canvas, so no clip keeps playing on
            // a hidden canvas.
            _anim.Stop();
        }
        base.CanvasHideLogic();
    }
    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(1021001);
        _txtTaskName.text = LanguageManager.Instance.GetValue(5003002);
        _txtCenterTips.text = LanguageManager.Instance.GetValue(1021007);
        _txtBtnConfirm.text = LanguageManager.Instance.GetValue(1021008);
        // Mission path only. For example, a RewardParam of 300 and a bonus of 50 give 350, which
        // is passed as text into the format 1021005. Reward types other than Money leave the count
        // text as it was.
        if (_normalMission!=null)
        {
            // Both values come from PlayerData's current task; the bound mission itself is only
            // checked for presence.
            TaskInfo taskInfo = PlayerData.Instance.CurTaskInfo;
            TaskContent taskContent = PlayerData.Instance.CurTaskInfo.Content;
            UISounds.Instance.PlaySound(UISounds.UISoundType.GetMoney);
            // The effect starts half a second after the sound, and its handle is kept so AfterHide
            // can stop it.
            TimerManager.Instance.AddDelayInvoke(0.5f, () =>
            {
                _fxGetMoney = FxControlManager.Instance.PlayFx(2001001, _fxGetMoneyPos, Vector3.zero);
            });
            _txtTaskName.text = LanguageManager.Instance.GetValueToFormat(2002023, taskContent.NameId+ "");
            switch (taskInfo.Content .TaskRewardType )
            {
                case TaskRewardType.Money:
                    _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1021005,(taskInfo.Content .RewardParam + _bonus).ToString()+string.Empty);
                    break;
                default:
                    break;
            }
            _infoBouns.SetActive(true);
        }
    }
    public void GuideShow(bool isSkipGuide)
    {
        // Show runs first, so the texts below are written after the show sequence. When reached
        // from ShowAndBindMission, _normalMission is null and AfterShow skips its mission branch.
        Show();
        if (isSkipGuide)
        {
            AlneNorAdManager.Instance.TrackEvent("YOUR_EVENT_TOKEN_SKIP_GUIDE", true);
            _txtItemCount.text = "0";
            _infoBouns.SetActive(false);
        }
        else
        {
            AlneNorAdManager.Instance.TrackEvent("YOUR_EVENT_TOKEN_COMPLETE_GUIDE", true);
            // Completing the guide credits a fixed 200 and shows the same number; the bonus row is
            // not touched here.
            SaveDataManager.Instance.AddMoney(200);
            _txtItemCount.text = "200";

            UISounds.Instance.PlaySound(UISounds.UISoundType.GetMoney);
            TimerManager.Instance.AddDelayInvoke(0.5f, () =>
            {
                _fxGetMoney = FxControlManager.Instance.PlayFx(2001001, _fxGetMoneyPos, Vector3.zero);
            });
        }

        // The description line is hidden on the guide path.
        _txtDes.gameObject.SetActive(false);

        _txtCenterTips.text = LanguageManager.Instance.GetValue(5004009);
        _txtTaskName.text = "新手引导";
        _txtTitle.text = LanguageManager.Instance.GetValue(1021001);

        _txtBtnConfirm.text=LanguageManager.Instance .GetValue(1021008);




        // Runs on both branches, so skipping the guide also marks it complete.
        PlayerPrefsTools.SetIsCompleteGuide(true);

    }
    public override void AfterHide()
    {
        base.AfterHide();
        // The null check covers hides where the delayed effect never started, such as a skipped
        // guide.
        if (_fxGetMoney != null)
        {
            _fxGetMoney.Stop();
            _fxGetMoney = null;
        }
    }
    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        // The native ad is hidden on every button click, before the button is matched.
        AlneNorAdManager.Instance.HideNative();
        if (btn == _btnConfirm)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // HideByAnim only plays the out clip while visible. The return to the main menu starts
            // right away and does not wait for the clip.
            HideByAnim();
            UtilsTools.MissionBackMainMenu(true, 50, true);
        }
    }

    #region data operation
    void PlayAnimIn()
    {
        _anim.Play(ANIM_NAME_IN);
    }
    void HideByAnim()
    {
        if (_isVisible)
        {
            _anim.Play(ANIM_NAME_OUT);
            AlneNorAdManager.Instance.HideNative();
        }
    }
    #endregion


    #region AnimEventFunction
    /// <summary>
    /// Called by the event bound to the out clip in Init; this is the only place the dialog hides
    /// itself.
    /// </summary>
    void OnHideAnimEnd()
    {
        Hide();
    }
    #endregion

    #region PublishFunction
    /// <summary>
    /// With all defaults, the call takes the guide path and treats the guide as skipped.
    /// </summary>
    public void ShowAndBindMission(NormalMission normalMission=null, int bonus=0, bool isSkipGuide = true)
    {
        // Both fields are stored before Show, so AfterShow sees this call's mission and bonus
        // rather than those of an earlier call.
        _normalMission = normalMission;
        _bonus = bonus;
        if (normalMission != null)
        {
            Show();

        }
        else
        {
            GuideShow(isSkipGuide);
        }
    }
    #endregion






}
