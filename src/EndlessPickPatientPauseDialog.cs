/*
 * Pause window for the endless patient-picking mode. Showing it plays an entry clip whose end
 * event pauses the game. AfterShow fills localized labels, the task record, the current score and
 * the reward for that score, and may show an interstitial ad. The buttons toggle sound, close the
 * window through an exit clip whose end event hides it, or resume the game and ask for
 * confirmation before restarting or giving up. Cancelling a confirmation replays the entry clip,
 * which pauses the game again when it ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无尽病人的挑病人暂停界面
/// </summary>
public class EndlessPickPatientPauseDialog : BaseAdDialog<EndlessPickPatientPauseDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";
    private static Color ColorActive = new Color((float)0xFF / 0xFF, (float)0xFF / 0xFF, (float)0xFF / 0xFF, (float)0xFF / 0xFF);
    /// <summary>
    /// Same white with alpha 100/255, about 0.39. It dims the sound label that is not the current
    /// state.
    /// </summary>
    private static Color ColorUnActive = new Color((float)0xFF / 0xFF, (float)0xFF / 0xFF, (float)0xFF / 0xFF, (float)100 / 0xFF);
    private Text _txtTitle;
    private Text _txtTaskName;
    private Text _txtRecordTitle;
    private Text _txtScoreTitle;
    private Text _txtScore;
    private Text _txtRecord;
    private Text _txtDes;
    private Text _txtAppendTips;
    private Text _txtRewardName;
    private Text _txtRewardCount;
    private MultiImageButton _btnSound;
    private Text _txtBtnSound;
    private Text _txtSoundOn;
    private Text _txtSoundOff;
    private MultiImageButton _btnReStart;
    private Text _txtBtnReStart;
    private MultiImageButton _btnGiveUp;
    private Text _txtBtnGiveUp;
    private Animation _anim;
    private Button _btnClose;
    private TaskInfo _taskInfo;
    private TaskContent _content;
    private EndlessPickPatientMission _mission;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtTaskName = PanelTran.Find("Window/TxtLevelInfo").GetComponent<Text>();
        _txtScoreTitle = PanelTran.Find("Window/TxtScore").GetComponent<Text>();
        _txtScore = PanelTran.Find("Window/TxtScore/TxtValue").GetComponent<Text>();
        _txtRecordTitle = PanelTran.Find("Window/TxtLevelInfo/TxtRecord").GetComponent<Text>();
        _txtRecord = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/TxtContent").GetComponent<Text>();
        _txtAppendTips = PanelTran.Find("Window/TxtContent/TxtInfo").GetComponent<Text>();

        _txtRewardName = PanelTran.Find("Window/InfoBonus/TxtTitle").GetComponent<Text>();
        _txtRewardCount = PanelTran.Find("Window/InfoBonus/TxtValue").GetComponent<Text>();

        _btnSound = PanelTran.Find("Window/BtnMusic").GetComponent<MultiImageButton>();
        _txtBtnSound = PanelTran.Find("Window/BtnMusic/TxtBtn").GetComponent<Text>();
        _txtSoundOn = PanelTran.Find("Window/BtnMusic/Switch/TxtON").GetComponent<Text>();
        _txtSoundOff = PanelTran.Find("Window/BtnMusic/Switch/TxtOFF").GetComponent<Text>();
        _btnReStart = PanelTran.Find("Window/BtnRestart").GetComponent<MultiImageButton>();
        _txtBtnReStart = PanelTran.Find("Window/BtnRestart/TxtBtn").GetComponent<Text>();
        _btnGiveUp = PanelTran.Find("Window/BtnRenounce").GetComponent<MultiImageButton>();
        _txtBtnGiveUp = PanelTran.Find("Window/BtnRenounce/TxtBtn").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _anim = PanelTran.GetComponent<Animation>();
        _btnSound.onClick.AddListener(() => OnBtnClick(_btnSound));
        _btnReStart.onClick.AddListener(() => OnBtnClick(_btnReStart));
        _btnGiveUp.onClick.AddListener(() => OnBtnClick(_btnGiveUp));
        _btnClose.onClick.AddListener(() => OnBtnClick(_btnClose));
        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim);
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, Hide);
        // Pausing is tied to the end of the entry clip. Every play of ANIM_NAME_IN, on opening or
        // after a cancelled confirmation, ends with the game paused.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_IN), 1, OnPlayAnimInEnd);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_IN);
    }

    public override void CanvasHideLogic()
    {
        if (_anim != null)
            _anim.Stop();
        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        // Also calls the BaseAdDialog overload, passing the interstitial type and a "pause" tag,
        // in addition to the plain base AfterShow.
        AfterShow(AdType.Interstitial, "pause");
        PlayerData.Instance.AddPauseCount();
        // The counter is incremented first, so the ad is requested on the 3rd, 6th, 9th pause and
        // so on.
        if (PlayerData.Instance.GetPauseCount() % 3 == 0)
            AlneNorAdManager.Instance.ShowInterstitial(AlneNorSdk.PAGE_PAUSE);
        _txtTitle.text = LanguageManager.Instance.GetValue(1022001);
        _txtBtnGiveUp.text = LanguageManager.Instance.GetValue(1022005);
        _txtBtnReStart.text = LanguageManager.Instance.GetValue(1022004);
        _txtBtnSound.text = LanguageManager.Instance.GetValue(1022003);
        _txtRecordTitle.text = LanguageManager.Instance.GetValue(1022002);
        _txtSoundOn.text = LanguageManager.Instance.GetValue(1022006);
        _txtSoundOff.text = LanguageManager.Instance.GetValue(1022007);
        _txtScoreTitle.text = LanguageManager.Instance.GetValue(1022008);

        // The current task and mission are read fresh on each show. The cast assumes the running
        // mission is an EndlessPickPatientMission.
        _taskInfo = PlayerData.Instance.CurTaskInfo;
        _content = _taskInfo.Content;
        _mission = BaseSinglton<MissionManager>.Instance.CurMission as EndlessPickPatientMission;
        _txtDes.text = LanguageManager.Instance.GetValue(_content.DesId);
        _txtTaskName.text = LanguageManager.Instance.GetValue(_content.NameId);
        _txtRecord.text = FormatRecord(_taskInfo);
        _txtScore.text = _mission.Score.ToString();

        _txtRewardName.text = LanguageManager.Instance.GetValue(1022010);
        // Reward count for the score at the moment of pausing, computed with the same call the
        // settle dialog uses for the final score.
        _txtRewardCount.text = SaveDataManager.Instance.GetTaskAwardItemCount(_content, _mission.Score).ToString();
        RefreshSoundInfoShow();
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        // Base handling runs first, then the clicked button is matched by reference.
        base.OnBtnClick(btn);
        // Order matters: the click sound plays, then the stored setting flips, then the ON/OFF
        // labels are recoloured from the new value.
        if (btn == _btnSound)
        {
            //1.
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            //2.
            SwitchSound();
            //3.
            RefreshSoundInfoShow();
        }
        else if (btn == _btnReStart)
        {
            //1.
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The game resumes before the confirmation appears. If the player cancels, the
            // replayed entry clip pauses it again through OnPlayAnimInEnd.
            UtilsTools.ResumeGame();
            //2.
            BaseDialog<MakeSureDialog>.Instance.ShowInfo(LanguageManager.Instance.GetValue(1016007), delegate()
             {
                 BaseSinglton<MissionManager>.Instance.ReStartCurMission();
             }, delegate()
             {
                 // 取消: 重播进入动画, 播完再暂停游戏
                 _anim.Play(ANIM_NAME_IN);
             });
        }
        else if (btn == _btnGiveUp)
        {
            //1.
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Same resume-then-confirm sequence as restart, but confirming renounces the mission.
            UtilsTools.ResumeGame();
            //2.
            BaseDialog<MakeSureDialog>.Instance.ShowInfo(LanguageManager.Instance.GetValue(1016006), delegate()
            {
                BaseSinglton<MissionManager>.Instance.RenounceMission();
            }, delegate()
            {
                _anim.Play(ANIM_NAME_IN);
            });
        }
        else if (btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The exit clip's end event calls Hide, so the clip plays out while the game is
            // already running again.
            HideByAnim();
            UtilsTools.ResumeGame();
        }
    }

    private void OnPlayAnimInEnd()
    {
        UtilsTools.PauseGame();
    }

    private void HideByAnim()
    {
        // Skips the exit clip when the window is not visible, for example on a second close click
        // after it has hidden.
        if (_isVisible)
            _anim.Play(ANIM_NAME_OUT);
    }



    private void RefreshSoundInfoShow()
    {
        // The active colour marks the current setting: with sound on, ON is lit and OFF dimmed,
        // and the reverse when sound is off.
        if (PlayerPrefsTools.SoundSwitchIsOn)
        {
            _txtSoundOn.color = ColorActive;
            _txtSoundOff.color = ColorUnActive;
        }
        else
        {
            _txtSoundOn.color = ColorUnActive;
            _txtSoundOff.color = ColorActive;
        }
    }

    private void SwitchSound() //点击按钮,调用的方法
    {
        // Flips the stored sound switch. RefreshSoundInfoShow must follow to update the labels.
        if (PlayerPrefsTools.SoundSwitchIsOn)
            PlayerPrefsTools.SetSoundSwitch(false);
        else
            PlayerPrefsTools.SetSoundSwitch(true);
    }

    private string FormatRecord(TaskInfo taskInfo)
    {
        // The stored record is shown only once the task has been finished. Otherwise a localized
        // placeholder text is shown.
        if (taskInfo.HaveFinish)
            return _taskInfo.Record.ToString();
        else
            return LanguageManager.Instance.GetValue(1022011);
    }
}
