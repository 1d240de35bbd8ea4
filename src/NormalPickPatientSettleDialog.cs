/*
 * Runs the settlement panel shown after a normal mission ends. ShowAndBindMission stores the
 * finished mission and the bonus, then shows the panel. It may also open a native ad in the
 * rectangle that Init measured. AfterShow fills the localized texts, the best and current times
 * and the reward amount, and it decides which of the double-reward, confirm and remove-ads buttons
 * are visible. Confirm, or the callback of a watched video, starts the out animation and returns
 * to the main menu; an event at the end of the out clip calls Hide, and AfterHide stops the money
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalPickPatientSettleDialog : BaseAdDialog<NormalPickPatientSettleDialog>
{
    /// <summary>
    /// Clip names looked up on the panel's Animation; the out clip must exist because Init hangs
    /// the hide callback on it.
    /// </summary>
    const string ANIM_NAME_IN = "UI_Window_Role_In";
    const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    //标题
    Text _txtTitle;
    Text _txtTaskName;
    Text _txtRecordTitle;
    Text _txtRecord;
    Text _txtNewRecordTips;
    Text _txtItemName;
    Text _txtItemCount;
    Text _txtCenterTips;
    Text _txtDes;

    MultiImageButton _btnConfirm;
    Text _txtBtnConfirm;
    /// <summary>
    /// Limited-use button; when its remaining count reaches zero it fires OnCountZero, which hides
    /// it for good.
    /// </summary>
    LimitButton _btnAdWatch;

    Animation _anim;

    NormalMission _normalMission;
    /// <summary>
    /// Added to RewardParam only in the displayed reward amount; the double-reward path grants
    /// RewardParam alone.
    /// </summary>
    int _bonus;
    GameObject _infoBouns;
    FxObject _fxGetMoney;
    Transform _fxGetMoneyPos;
    Transform _nativeAd;
    Transform _nativeLeftDownPos;
    Transform _nativeRightUpPos;
    Button _btnNoAds;
    Text _txtBtnNoAds;
    /// <summary>
    /// Native ad rectangle computed once by ShowNativeAd in Init and passed to ShowNative on every
    /// ShowAndBindMission.
    /// </summary>
    float nativePosx;
    float nativePosy;
    float nativeWidth;
    float nativeHeight;

    /// <summary>
    /// Cleared by OnCountZero and never set back to true here, so once the limited button runs out
    /// it stays hidden for this dialog instance and AfterShow skips its first tracking event.
    /// </summary>
    bool _isAdShow = true;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtTaskName = PanelTran.Find("Window/TxtLevelInfo").GetComponent<Text>();
        _txtRecordTitle = PanelTran.Find("Window/TxtLevelInfo/TxtRecord").GetComponent<Text>();
        _txtRecord = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue").GetComponent<Text>();
        _txtNewRecordTips = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue/TxtNewRecord").GetComponent<Text>();
        _txtItemCount = PanelTran.Find("Window/SettleInfo/InfoBonus/TxtValue").GetComponent<Text>();
        _txtItemName = PanelTran.Find("Window/SettleInfo/InfoBonus/TxtTitle").GetComponent<Text>();
        _txtCenterTips = PanelTran.Find("Window/SettleInfo/TxtContent").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/SettleInfo/TxtInfo").GetComponent<Text>();


        _btnConfirm = PanelTran.Find("Window/BtnLayout/BtnConfirm").GetComponent<MultiImageButton>();
        _txtBtnConfirm = PanelTran.Find("Window/BtnLayout/BtnConfirm/TxtBtn").GetComponent<Text>();
        _btnAdWatch = PanelTran.Find("Window/BtnLayout/BtnDoubleReward").GetComponent<LimitButton>();
        _btnAdWatch.OnCountZeroEvent += OnCountZero;
        _btnAdWatch.SetButtonType(LimitButton.LimitButtonType.DoubleAward);
        _btnNoAds = PanelTran.Find("BtnRemoveAd").GetComponent<Button>();
        _txtBtnNoAds = PanelTran.Find("BtnRemoveAd/BtnTxt").GetComponent<Text>();

        _anim = PanelTran.GetComponent<Animation>();

        _infoBouns = PanelTran.Find("Window/SettleInfo/InfoBonus").gameObject;
        _fxGetMoneyPos = PanelTran.Find("UIEffect/GetMoneyFxPos");

        _nativeAd = PanelTran.Find("Window/NativeAd");
        _nativeLeftDownPos = _nativeAd.Find("LeftDown");
        _nativeRightUpPos = _nativeAd.Find("RightUp");

        _btnAdWatch.LimitClick(() => OnBtnClick(_btnAdWatch));
        _btnConfirm.onClick.AddListener(() => OnBtnClick(_btnConfirm));
        _btnNoAds.onClick.AddListener(() => OnBtnClick(_btnNoAds));

        // Registers OnHideAnimEnd as an event on the out clip, so Hide runs only when the out
        // animation finishes; HideByAnim therefore just starts the clip.
        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim, false);
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnHideAnimEnd);

        ShowNativeAd();
    }

    void ShowNativeAd()
    {
        // The returned array is read as width, height, x, y, in that order, from the screen
        // positions of the two corner markers.
        var pos = UtilsTools.GetNativeAdPosAndSize(_nativeLeftDownPos.position, _nativeRightUpPos.position);
        nativeWidth = pos[0];
        nativeHeight = pos[1];
        nativePosx = pos[2];
        nativePosy = pos[3];
    }

    private void OnCountZero()
    {
        _btnAdWatch.gameObject.SetActive(false);
        _isAdShow = false;
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        PlayAnimIn();
    }

    public override void CanvasHideLogic()
    {
        // Stops any clip still playing before the base hide logic runs.
        if (_anim != null)
        {
            _anim.Stop();
        }
        base.CanvasHideLogic();
    }

    /// <summary>
    /// 界面显示完成(在界面动画播放完毕)
    /// </summary>
    public override void AfterShow()
    {
        base.AfterShow();

        if (GameConfig.HasBuyNoAds)
        {
            _btnNoAds.gameObject.SetActive(false);
        }

        _txtTitle.text = LanguageManager.Instance.GetValue(1021001);
        _txtRecordTitle.text = LanguageManager.Instance.GetValue(1021002);
        _txtNewRecordTips.text = LanguageManager.Instance.GetValue(1021004);
        _txtCenterTips.text = LanguageManager.Instance.GetValue(1021007);
        _txtBtnConfirm.text = LanguageManager.Instance.GetValue(1021008);
        _btnAdWatch.SetText = LanguageManager.Instance.GetValue(1021009);
        _txtBtnNoAds.text = LanguageManager.Instance.GetValue(8002004);

        // The texts above are set on every show; the mission-dependent part runs only when
        // ShowAndBindMission has bound a mission.
        if (_normalMission != null)
        {
            TaskInfo taskInfo = PlayerData.Instance.CurTaskInfo;
            // Task data comes from the player's current task, not from _normalMission, so both
            // must refer to the same run for the texts to match.
            TaskContent taskContent = PlayerData.Instance.CurTaskInfo.Content;

            _txtTaskName.text = LanguageManager.Instance.GetValueToFormat(2002023, taskContent.NameId.ToString());
            _txtNewRecordTips.gameObject.SetActive(_normalMission.IsNewRecord);
            _txtRecord.text = FormatRecord(taskInfo);
            _txtDes.text = FormatCurRecord(_normalMission);
            UISounds.Instance.PlaySound(UISounds.UISoundType.GetMoney);

            // The effect is spawned half a second later and kept in _fxGetMoney so AfterHide can
            // stop it.
            TimerManager.Instance.AddDelayInvoke(0.5f, () =>
            {
                _fxGetMoney = FxControlManager.Instance.PlayFx(2001001, _fxGetMoneyPos, Vector3.zero);
            });

            // Only FixedMoney fills the reward texts, for example RewardParam 120 with _bonus 30
            // formats 150. Other types leave the previous text.
            switch (taskInfo.Content.TaskRewardType)
            {
                case TaskRewardType.FixedMoney:
                    {
                        _txtItemName.text = UtilsTools.MoneyName;
                        _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1021005, (taskInfo.Content.RewardParam + _bonus) + string.Empty);
                    }
                    break;
            }

            _infoBouns.SetActive(true);

            // Once the daily reward limit is passed, the bonus row and the double-reward button
            // are hidden.
            if (IsGetFullTaskRewardlimit(taskInfo, taskContent))
            {
                _infoBouns.SetActive(false);
                _btnAdWatch.gameObject.SetActive(false);
            }

            // Mission 1000 hides both ad-related buttons and records through PlayerPrefsTools that
            // the mission guide is complete; other missions show the double-reward button only
            // while it has uses left and the limit is not reached.
            if (taskContent.MissionId == 1000)
            {
                AlneNorAdManager.Instance.TrackEvent("n4xqk6", true);
                _btnAdWatch.gameObject.SetActive(false);
                _btnNoAds.gameObject.SetActive(false);
                PlayerPrefsTools.SetIsCompleteMissionGuide(true);
            }
            else
            {
                // 次数用完或已达每日奖励上限时保持隐藏
                _btnAdWatch.gameObject.SetActive(_isAdShow && !IsGetFullTaskRewardlimit(taskInfo, taskContent));
                _btnNoAds.gameObject.SetActive(true);
            }
        }

        // Analytics events sent on every show; the first only while the double-reward button still
        // has uses.
        if (_isAdShow)
        {
            AlneNorAdManager.Instance.TrackEvent("7zryw5", false);
        }
        AlneNorAdManager.Instance.TrackEvent("iq8lpb", false);
        AlneNorAdManager.Instance.TrackEvent("ayqyi5", false);
        AlneNorAdManager.Instance.TrackEvent("lm9f1u", true);

    }

    public override void AfterHide()
    {
        base.AfterHide();

        // Nulling after Stop keeps a later hide from stopping the same effect twice.
        if (_fxGetMoney != null)
        {
            _fxGetMoney.Stop();
            _fxGetMoney = null;
        }
    }

    /// <summary>
    /// 按钮点击
    /// </summary>
    /// <param name="btn"></param>
    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        // The native ad is hidden on any button press, before the button-specific handling.
        AlneNorAdManager.Instance.HideNative();

        if (btn == _btnConfirm)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            // 回主界面
            HideByAnim();
            // HideByAnim is called before MissionBackMainMenu, so the out animation starts before
            // the menu switch is requested.
            UtilsTools.MissionBackMainMenu(true, 50);
        }
        else if (btn == _btnAdWatch)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            TaskInfo taskInfo = PlayerData.Instance.CurTaskInfo;
            // The reward is added only inside the callback handed to ShowVideo. It adds
            // RewardParam once more without _bonus, so a 120-money task grants another 120, then
            // closes with different MissionBackMainMenu arguments than confirm.
            base.ShowVideo("video",BounsTipsType.LevelFinishAdDoubleMoney, taskInfo.Content.RewardParam,()=>{
                switch (taskInfo.Content.TaskRewardType)
                {
                    case TaskRewardType.FixedMoney:
                        {
                            SaveDataManager.Instance.AddMoney(taskInfo.Content.RewardParam);
                            HideByAnim();
                            UtilsTools.MissionBackMainMenu(false, 100);
                        }
                        break;
                }
            });
        }
        else if (btn == _btnNoAds)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // A zero NoAdsId skips the purchase call entirely.
            if (AlneNorItemId.NoAdsId != 0)
            {
                AlneNorAdManager.Instance.InPurchasing(AlneNorItemId.NoAdsId);
            }
        }
    }

    void PlayAnimIn()
    {
        _anim.Play(ANIM_NAME_IN);
    }

    void HideByAnim()
    {
        // Only a visible dialog plays the out clip, so calling this again after Hide does not
        // restart it.
        if (_isVisible)
        {
            _anim.Play(ANIM_NAME_OUT);
            AlneNorAdManager.Instance.HideNative();
        }
    }

    void OnHideAnimEnd()
    {
        Hide();
    }

    /// <summary>
    /// Mission and bonus are stored before Show so AfterShow reads the new values; the native ad
    /// opens only after all guides are complete.
    /// </summary>
    public void ShowAndBindMission(NormalMission normalMission,int bonus)
    {
        _normalMission = normalMission;
        _bonus = bonus;
        Show();
        if(GameConfig.IsCompleteAllGuide)
        {
            AlneNorAdManager.Instance.ShowNative(nativePosx, nativePosy, nativeWidth, nativeHeight, "native");
        }
    }

    string FormatRecord(TaskInfo taskInfo)
    {
        // Record is in seconds, split into minutes and seconds: 125 gives 2 and 5.
        int min = taskInfo.Record / 60;
        int sec = taskInfo.Record % 60;
        return LanguageManager.Instance.GetValueToFormat(1021003, min.ToString(), sec.ToString());
    }

    string FormatCurRecord(NormalMission mission)
    {
        int curRecord = mission.CurRecord;
        int min = curRecord / 60;
        int sec = curRecord % 60;
        return LanguageManager.Instance.GetValueToFormat(1021006, min.ToString(), sec.ToString());
    }

    bool IsGetFullTaskRewardlimit(TaskInfo info,TaskContent content)
    {
        // The comparison is strict: with DayAwardTriesValue 3, a DayFinishCount of 3 returns false
        // and 4 returns true.
        if (content.HaveAwardTriesLimit && info.DayFinishCount > content.DayAwardTriesValue)
        {
            return true;
        }
        return false;
    }
}
