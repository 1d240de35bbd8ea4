/*
 * Shows a task's detail dialog with a record line and either a start button or an unlock button,
 * chosen from the task's save state. ShowByAnim stores the TaskInfo, shows the panel and plays the
 * in clip. AfterShow fills the fixed localized labels and calls RefreshShow, which reads _taskInfo
 * to set the record text and decide which buttons are active. Closing plays the out clip, and an
 * event bound to that clip in Init calls Hide, so the panel disappears only when the clip reaches
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using NorroRia;

public class EndlessPickPatientTaskInfoDialog : BaseDialog<EndlessPickPatientTaskInfoDialog>
{

    private const string ANIM_NAME_IN = "UI_Window_Role_In";
    private const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    private Text _txtTitle;
    private Text _txtLevel;
    private Text _txtRecordTitle;
    private Text _txtRecord;
    private Text _txtUnlockDes;
    private Text _txtTips;
    private Text _txtDes;
    private MultiImageButton _btnUnlock;
    private Text _txtBtnUnlock;
    private Button _btnClose;
    private Animation _anim;

    private MultiImageButton _btnStart;
    private Text _txtBtnStart;

    /// <summary>
    /// Task being shown; set only by ShowByAnim and read by RefreshShow and the button handlers.
    /// Until the first ShowByAnim it is null, and then RefreshShow and the start button do nothing.
    /// </summary>
    private TaskInfo _taskInfo;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtLevel = PanelTran.Find("Window/TxtLevelInfo").GetComponent<Text>();
        _txtRecordTitle = PanelTran.Find("Window/TxtLevelInfo/TxtRecord").GetComponent<Text>();
        _txtRecord = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue").GetComponent<Text>();
        _txtUnlockDes = PanelTran.Find("Window/TxtUnlockInfo").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/TxtContent").GetComponent<Text>();
        _txtTips = PanelTran.Find("Window/TxtContent/TxtInfo").GetComponent<Text>();
        _btnUnlock = PanelTran.Find("Window/BtnBuy").GetComponent<MultiImageButton>();
        _txtBtnUnlock = PanelTran.Find("Window/BtnBuy/TxtBtn").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _btnStart = PanelTran.Find("Window/BtnStart").GetComponent<MultiImageButton>();
        _txtBtnStart = PanelTran.Find("Window/BtnStart/TxtBtn").GetComponent<Text>();

        _anim = PanelTran.GetComponent<Animation>();

        _btnClose.onClick.AddListener(() =>
        {
            OnBtnClick(_btnClose);
        });

        _btnStart.onClick.AddListener(() =>
        {
            OnBtnClick(_btnStart);
        });

        _btnUnlock.onClick.AddListener(() =>
        {
            OnBtnClick(_btnUnlock);
        });

        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim, false);
        // Binds OnAnimOutEnd to time 1 of the out clip, which is what turns HideByAnim into an
        // actual Hide; without it the panel would stay visible after closing.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, OnAnimOutEnd);
    }

    public override void CanvasHideLogic()
    {
        // Stops whichever in or out clip is running before the base hides the canvas.
        if (_anim != null)
            _anim.Stop();
        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _txtTitle.text = LanguageManager.Instance.GetValue(1007001);
        _txtRecordTitle.text = LanguageManager.Instance.GetValue(1007003);
        _txtBtnStart.text = LanguageManager.Instance.GetValue(1007008);
        _txtTips.text = LanguageManager.Instance.GetValue(1007006);

        RefreshShow();
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    public void ShowByAnim(TaskInfo taskInfo)
    {
        // Stored before Show so that any refresh triggered while showing reads this task, not the
        // previously shown one.
        _taskInfo = taskInfo;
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
           HideByAnim();
        }
        else if (btn == _btnStart)
        {
            // Only a null check guards entry, and the mission entered is 2001 whatever task is
            // stored.
            if (_taskInfo != null)
            {
                MissionManager.Instance.EnterMission(2001);
            }

        }
        else if (btn == _btnUnlock)
        {
            // HideByAnim and RefreshShow are passed as callbacks; which one runs, and when, is
            // decided by InitiativeUnlockTask.
            UtilsTools.InitiativeUnlockTask(_taskInfo, HideByAnim, RefreshShow);
        }
    }

    private void RefreshShow()
    {
        // With no task stored nothing is changed, so the labels and buttons keep whatever state
        // they had before.
        if (_taskInfo != null)
        {
            TaskContent taskContent = _taskInfo.Content;
            _txtUnlockDes.text = LanguageManager.Instance.GetValue(1003011);
            _txtLevel.text = LanguageManager.Instance.GetValue(1003010);
            _txtRecord.text = FormatRecord(_taskInfo);
            _txtDes.text = LanguageManager.Instance.GetValue(1007005);

            TaskInfo taskInfo1010 = SaveDataManager.Instance.GetTaskInfo(1010);

            // The start button wins when saved task 1010 is finished or this task is already
            // unlocked. Otherwise the unlock button and its description appear only if the task
            // allows an initiative unlock; if it doesn't, start, unlock and the unlock description
            // are all hidden.
            if (taskInfo1010.HaveFinish || _taskInfo.IsUnlock)
            {
                _btnStart.gameObject.SetActive(true);
                _btnUnlock.gameObject.SetActive(false);
                _txtUnlockDes.gameObject.SetActive(false);
            }
            else
            {
                _txtBtnUnlock.text = FormatUnlockBtnTxt(taskContent);
                if (taskContent.CanInitiativeUnlock)
                {
                    _btnStart.gameObject.SetActive(false);
                    _btnUnlock.gameObject.SetActive(true);
                    _txtUnlockDes.gameObject.SetActive(true);
                }
                else
                {
                    _btnStart.gameObject.SetActive(false);
                    _btnUnlock.gameObject.SetActive(false);
                    _txtUnlockDes.gameObject.SetActive(false);
                }
            }



        }
    }

    private string FormatRecord(TaskInfo taskInfo)
    {
        // An unfinished task shows a localized placeholder instead of its Record; a finished task
        // with Record 35 shows "35".
        if (!taskInfo.HaveFinish)
        {
            return LanguageManager.Instance.GetValue(1007009);
        }

        return taskInfo.Record.ToString();
    }

    private string FormatUnlockBtnTxt(TaskContent taskConent)
    {
        // Only a CostMoney unlock gets button text, formatted with InitiativeUnlockParam as the
        // amount. None, any other condition, or a task that can't be initiative-unlocked returns
        // an empty string.
        if (taskConent.CanInitiativeUnlock)
        {
            switch (taskConent.TaskInitiativeUnlockCondition)
            {
                case TaskInitiativeUnlockCondition.None:
                    break;
                case TaskInitiativeUnlockCondition.CostMoney:
                    return LanguageManager.Instance.GetValueToFormat(1007007, taskConent.InitiativeUnlockParam.ToString());
            }
        }

        return string.Empty;
    }
}
