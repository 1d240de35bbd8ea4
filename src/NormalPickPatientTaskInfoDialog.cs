/*
 * Runs the task detail panel opened before a normal mission starts. ShowByAnim stores the task,
 * shows the panel and plays the in clip; AfterShow then fills the texts and chooses a layout. The
 * layout shows the energy cost and a start button, an unlock button, or only an unlock
 * description, depending on IsUnlock and CanInitiativeUnlock. GuideShow shows the same panel for a
 * guided run: it writes its own texts after Show, hides close and shows a cost of zero. Start
 * spends one energy and enters the mission, or opens the energy recharge dialog when none is left;
 * close plays the out clip, whose end event hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalPickPatientTaskInfoDialog : BaseDialog<NormalPickPatientTaskInfoDialog>
{
    const string ANIM_NAME_IN = "UI_Window_Role_In";
    const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    Text _txtTitle;
    Text _txtLevel;
    Text _txtRecordTitle;
    Text _txtRecord;
    Text _txtConsumeEnergy;
    Text _txtConsumeEnergyTitle;
    Text _txtDes;
    Text _txtItemName;
    Text _txtItemCount;
    MultiImageButton _btnStart;
    Text _txtBtnConsume;
    Text _txtBtnStart;
    Animation _anim;
    /// <summary>
    /// Task being described, set by ShowByAnim or GuideShow; AfterShow fills no task texts while it
    /// is null.
    /// </summary>
    TaskInfo _taskInfo;
    Text _txtUnlockDes;
    MultiImageButton _btnUnlock;
    Text _txtBtnUnlock;
    Button _btnClose;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtLevel = PanelTran.Find("Window/TxtLevelInfo").GetComponent<Text>();
        _txtRecordTitle = PanelTran.Find("Window/TxtLevelInfo/TxtRecord").GetComponent<Text>();
        _txtRecord = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue").GetComponent<Text>();
        _txtConsumeEnergy = PanelTran.Find("Window/TxtRemainder").GetComponent<Text>();
        _txtConsumeEnergyTitle = PanelTran.Find("Window/TxtRemainder/TxtInfo").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/TxtContent").GetComponent<Text>();
        _txtItemName = PanelTran.Find("Window/InfoBonus/TxtTitle").GetComponent<Text>();
        _txtItemCount = PanelTran.Find("Window/InfoBonus/TxtValue").GetComponent<Text>();
        _btnStart = PanelTran.Find("Window/BtnStart").GetComponent<MultiImageButton>();
        _txtBtnConsume = PanelTran.Find("Window/BtnStart/TxtRemainder").GetComponent<Text>();
        _txtBtnStart = PanelTran.Find("Window/BtnStart/TxtBtn").GetComponent<Text>();
        _anim = PanelTran.GetComponent<Animation>();
        _btnUnlock = PanelTran.Find("Window/BtnUnlock").GetComponent<MultiImageButton>();
        _txtBtnUnlock = PanelTran.Find("Window/BtnUnlock/TxtBtn").GetComponent<Text>();
        _txtUnlockDes = PanelTran.Find("Window/TxtUnlockDes").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _btnStart.onClick.AddListener(() => OnBtnClick(_btnStart));
        _btnClose.onClick.AddListener(() => OnBtnClick(_btnClose));
        _btnUnlock.onClick.AddListener(() => OnBtnClick(_btnUnlock));

        // Hide runs from an event at the end of the out clip, so HideByAnim only starts the
        // animation and the panel closes when it ends.
        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim, false);
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnAnimOutEnd);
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
        // Turned back on here because GuideShow hides it.
        _btnClose.gameObject.SetActive(true);

        _txtTitle.text = LanguageManager.Instance.GetValue(1008001);
        _txtRecordTitle.text = LanguageManager.Instance.GetValue(1008002);
        _txtBtnStart.text = LanguageManager.Instance.GetValue(1008005);

        if (_taskInfo != null)
        {
            TaskContent content = _taskInfo.Content;
            _txtUnlockDes.text = LanguageManager.Instance.GetValueToFormat(2003022, content.UnlockDesId.ToString());
            _txtLevel.text = LanguageManager.Instance.GetValueToFormat(2002023, content.NameId.ToString());
            // FormatRecordTme returns a placeholder text until the task has been finished once.
            _txtRecord.text = FormatRecordTme(_taskInfo);

            // Mission content is looked up by MissionId; the description formats its job count and
            // mission time, with a separate text id for elite levels.
            var mission = UtilsTools.FindMissionContent(content.MissionId);
            if (!content.IsEliteLevel)
            {
                _txtDes.text = LanguageManager.Instance.GetValueToFormat(2004022, mission.ListJobDetails.Count.ToString(), mission.MissionTime.ToString());
            }
            else
            {
                _txtDes.text = LanguageManager.Instance.GetValueToFormat(2004023, mission.ListJobDetails.Count.ToString(), mission.MissionTime.ToString());
            }

            _txtConsumeEnergyTitle.text = LanguageManager.Instance.GetValue(1008013);
            // The shown cost of 1 matches the CutEnergy(1) in OnBtnClick.
            _txtConsumeEnergy.text = "1";
            _txtBtnConsume.text = "1";

            // Both reward types show the money name and differ only in text id; any other type
            // leaves the previous texts.
            switch (content.TaskRewardType)
            {
                case TaskRewardType.FixedMoney:
                    {
                        _txtItemName.text = UtilsTools.MoneyName;
                        _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1008008, content.RewardParam.ToString());
                    }
                    break;
                case TaskRewardType.ScoreConversion:
                    {
                        _txtItemName.text = UtilsTools.MoneyName;
                        _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1008009, content.RewardParam.ToString());
                    }
                    break;
            }

            // 解锁与否
            if (!_taskInfo.IsUnlock)
            {
                _txtBtnUnlock.text = FormatUnlockBtnTxt(content);
                if (content.CanInitiativeUnlock)
                {
                    _txtConsumeEnergy.gameObject.SetActive(false);
                    _txtConsumeEnergyTitle.gameObject.SetActive(false);
                    _btnStart.gameObject.SetActive(false);
                    _btnUnlock.gameObject.SetActive(true);
                    _txtUnlockDes.gameObject.SetActive(true);
                }
                else
                {
                    _txtConsumeEnergy.gameObject.SetActive(false);
                    _txtConsumeEnergyTitle.gameObject.SetActive(false);
                    _btnStart.gameObject.SetActive(false);
                    _btnUnlock.gameObject.SetActive(false);
                    _txtUnlockDes.gameObject.SetActive(true);
                }
            }
            else
            {
                _txtConsumeEnergy.gameObject.SetActive(true);
                _txtConsumeEnergyTitle.gameObject.SetActive(true);
                _btnStart.gameObject.SetActive(true);

                _btnUnlock.gameObject.SetActive(false);
                _txtUnlockDes.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Guided variant: the close button is hidden, so start is the only button left visible.
    /// _taskInfo is assigned after Show, and the texts are written here directly.
    /// </summary>
    public void GuideShow(TaskInfo taskInfo)
    {
        Show();

        _btnClose.gameObject.SetActive(false);

        _txtTitle.text = LanguageManager.Instance.GetValue(1008001);
        _txtRecordTitle.text = string.Empty;
        _txtBtnStart.text = LanguageManager.Instance.GetValue(1008005);

        _taskInfo = taskInfo;
        if (taskInfo != null)
        {
            TaskContent content = taskInfo.Content;
            _txtUnlockDes.text = string.Empty;
            _txtLevel.text = LanguageManager.Instance.GetValue(2002024);
            _txtRecord.text = string.Empty;

            var mission = UtilsTools.FindMissionContent(content.MissionId);
            _txtDes.text = LanguageManager.Instance.GetValue(2004001);

            _txtConsumeEnergyTitle.text = LanguageManager.Instance.GetValue(1008013);
            // The guided run shows an energy cost of 0 in both places.
            _txtConsumeEnergy.text = "0";
            _txtBtnConsume.text = "0";

            switch (content.TaskRewardType)
            {
                case TaskRewardType.FixedMoney:
                    {
                        _txtItemName.text = UtilsTools.MoneyName;
                        _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1008008, content.RewardParam.ToString());
                    }
                    break;
                case TaskRewardType.ScoreConversion:
                    {
                        _txtItemName.text = UtilsTools.MoneyName;
                        _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1008009, content.RewardParam.ToString());
                    }
                    break;
            }

            _txtConsumeEnergy.gameObject.SetActive(true);
            _txtConsumeEnergyTitle.gameObject.SetActive(true);
            _btnStart.gameObject.SetActive(true);

            _btnUnlock.gameObject.SetActive(false);
            _txtUnlockDes.gameObject.SetActive(false);
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    /// <summary>
    /// _taskInfo is assigned before Show so AfterShow describes the new task.
    /// </summary>
    public void ShowByAnim(TaskInfo taskInfo)
    {
        _taskInfo = taskInfo;
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    /// <summary>
    /// Only starts the out clip; Hide happens in OnAnimOutEnd when the clip's event fires.
    /// </summary>
    public void HideByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
    }

    void OnAnimOutEnd()
    {
        Hide();
    }

    void OnBtnClick(Button btn)
    {
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

        if (btn == _btnStart)
        {
            if (_taskInfo != null)
            {
                // Energy is checked by subtracting one: 1 becomes 0 and passes, 0 becomes -1 and
                // opens the recharge dialog. Mission 1000 is also gated by this check even though
                // it spends nothing.
                int energy = SaveDataManager.Instance.Energy - 1;
                if (energy >= 0)
                {
                    MissionManager.Instance.EnterMission(_taskInfo.TaskId);
                    MissionManager.Instance.IsFirstFail = true;
                    // Mission 1000 spends no energy and sends a tracking event instead.
                    if (_taskInfo.Content.MissionId != 1000)
                    {
                        SaveDataManager.Instance.CutEnergy(1);
                    }
                    else
                    {
                        AlneNorAdManager.Instance.TrackEvent("rvw7je", true);
                    }

                    // Sends the per-task start statistics once the mission has been entered.
                    CountPlayTheLevel();
                }
                else
                {
                    RechargeDialog.Instance.ShowByAnim(RechargeDialog.ProductSort.Energy, LanguageManager.Instance.GetValue(6003010), RechargeDialog.ShowFrom.EnergyNotEnough);
                }
            }
        }
        else if (btn == _btnClose)
        {
            HideByAnim();
        }
        else if (btn == _btnUnlock)
        {
            // HideByAnim and AfterShow are passed as callbacks, so the unlock logic can close the
            // panel or re-run AfterShow, which switches to the unlocked layout once IsUnlock is
            // true.
            UtilsTools.InitiativeUnlockTask(_taskInfo, HideByAnim, AfterShow);
        }
    }

    /// <summary>
    /// 格式化记录时间
    /// </summary>
    /// <param name="taskInfo"></param>
    /// <returns></returns>
    string FormatRecordTme(TaskInfo taskInfo)
    {
        // A task never finished shows placeholder text instead of 0:0.
        if (!taskInfo.HaveFinish)
        {
            return LanguageManager.Instance.GetValue(1008007);
        }

        int min = taskInfo.Record / 60;
        int sec = taskInfo.Record % 60;
        return LanguageManager.Instance.GetValueToFormat(1008003, min.ToString(), sec.ToString());
    }

    string FormatUnlockBtnTxt(TaskContent taskConent)
    {
        // Only CostMoney produces text, with InitiativeUnlockParam as the cost; None and tasks
        // that cannot be unlocked by the player give an empty string.
        if (taskConent.CanInitiativeUnlock)
        {
            switch (taskConent.TaskInitiativeUnlockCondition)
            {
                case TaskInitiativeUnlockCondition.None:
                    break;
                case TaskInitiativeUnlockCondition.CostMoney:
                    {
                        return LanguageManager.Instance.GetValueToFormat(1008010, taskConent.InitiativeUnlockParam.ToString());
                    }
            }
        }

        return string.Empty;
    }

    void CountPlayTheLevel()
    {
        // Both event names come from the task's configuration, sent with true and false flags
        // respectively.
        var taskContent = UtilsTools.FindTaskContent(_taskInfo.TaskId);
        string userDayEvent = taskContent.StatisticsStartTaskUser;
        string usePerDayEvent = taskContent.StatisticsStartTaskEvent;

        AlneNorAdManager.Instance.TrackEvent(userDayEvent, true);
        AlneNorAdManager.Instance.TrackEvent(usePerDayEvent, false);
    }
}
