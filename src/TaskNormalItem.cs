/*
 * Drives one task node on a task map: SetCom binds a TaskInfo and link direction, picks the node
 * icon, then RefreshComShow derives a four-step state (locked, unlocked, entered, finished) and
 * toggles the tips, link lines, animations and award-limit segments to match. A node also
 * refreshes when SaveDataManager raises an unlock event carrying its own task id, and Recycle
 * releases the segment items and drops that subscription. CreateConfig lays the daily award-limit
 * segments side by side across a fixed span, marking today's finished tries. Clicking the node
 * opens the task info dialog when the task is unlocked or can be unlocked on demand.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TaskNormalItem : BaseComponet
{
    private const string ELITE_ICON_PATH = "UIDialog/UI_Task_Other_On";
    private const string NORMAL_ICON_PATH = "UIDialog/UI_Task_On";
    /// <summary>
    /// Pixel or unit gap between neighbouring award-limit segments, passed to CreateConfig as its
    /// gap.
    /// </summary>
    private const int TASK_AWARD_LIMIT_GAP = 3;
    /// <summary>
    /// Total width that all award-limit segments plus their gaps share; CreateConfig centres it
    /// inside a 0 to 180 range.
    /// </summary>
    private const int TASK_AWARD_LIMIT_SPAN_SCOPE = 90;

    private const string ANIM_NAME_LIGHT = "UI_TackFlagItam";

    private const string ANIM_NAME_INTIATIVE_UNLOCK = "UI_ImgSignal";

    /// <summary>
    /// Decides which of the two link lines (up or down) this node draws, both for the plain line
    /// and the finished overlay.
    /// </summary>
    private TaskItemComponetLinkType _linkType;
    private TaskState _taskState;

    private GameObject _finishLinkLineUp;
    private GameObject _finishLinkDown;
    private GameObject _linkUp;
    private GameObject _linkDown;

    private GameObject _lightEffectTips;

    private GameObject _unlockTips;
    private GameObject _finishTips;

    private Text _txtTaskNumber;

    private Animation _anim;
    private Button _btnEnter;

    private TaskInfo _taskInfo;
    private TaskContent _taskContent;

    private GameObject _initiativeUnlockTips;
    private Animation _animInitiativeUnlock;

    private Transform _taskAwardLimitContent;
    /// <summary>
    /// Segment items created by RefreshComShow; kept so Recycle can return each one.
    /// </summary>
    private List<TaskAwardLimitItem> _listTaskAwardLimitItems = new List<TaskAwardLimitItem>();

    public TaskNormalItem(UIComType type, Transform father)
        : base(type, father)
    {

    }

    public override void Init()
    {
        base.Init();
        _linkUp = ComTran.Find("LineUp").gameObject;
        _finishLinkLineUp = ComTran.Find("LineUp/TackLine2").gameObject;
        _linkDown = ComTran.Find("LineDown").gameObject;
        _finishLinkDown = ComTran.Find("LineDown/TackLine1").gameObject;
        _unlockTips = ComTran.Find("TackSpot/TackBottom/UnlockTips").gameObject;
        _finishTips = ComTran.Find("TackSpot/TackBottom/FinishTips").gameObject;
        _txtTaskNumber = ComTran.Find("TackSpot/TackBottom/TxtValue").GetComponent<Text>();
        _lightEffectTips = ComTran.Find("TackSpot/TackBottom/StateLight").gameObject;
        _anim = ComTran.GetComponent<Animation>();
        _initiativeUnlockTips = ComTran.Find("TackSpot/TackBottom/ImgSignal").gameObject;
        _animInitiativeUnlock = ComTran.Find("TackSpot/TackBottom/ImgSignal").GetComponent<Animation>();
        _taskAwardLimitContent = ComTran.Find("TackSpot/StateSpot/AwardLimitContent");
        _btnEnter = ComTran.Find("TackSpot/TackBottom/BtnEnterTask").GetComponent<Button>();
        // Clearing first keeps a repeated Init from stacking a second click handler on the same
        // button.
        _btnEnter.onClick.RemoveAllListeners();
        _btnEnter.onClick.AddListener(() => {
            OnBtnClick(_btnEnter);
        });
    }


    public void SetCom(TaskInfo taskInfo, TaskItemComponetLinkType linkType)
    {
        _linkType = linkType;
        _taskInfo = taskInfo;
        _taskContent = _taskInfo.Content;

        // Mission ids divisible by 4 get the elite icon and the rest the normal icon, so id 8
        // shows elite and id 9 shows normal.
        if ((_taskInfo.Content.MissionId) % 4 == 0)
        {
            _unlockTips.GetComponent<Image>().sprite = UITools.LoadSprite(ELITE_ICON_PATH);
        }
        else
        {
            _unlockTips.GetComponent<Image>().sprite = UITools.LoadSprite(NORMAL_ICON_PATH);
        }

        _txtTaskNumber.text = _taskContent.TaskNumber;
        // The finished overlay is forced off here and only turned back on by RefreshComShow when
        // the state is Finish. This keeps a recycled node from showing the previous task's
        // overlay.
        SwitchLinkByLinkType(_linkType);
        SetFinishLinkTipsVisble(false);
        RefreshComShow();
        // Recycle removes this handler again, so each SetCom should be paired with a Recycle.
        SaveDataManager.Instance.OnUnlockTaskEvent += OnUnlockTaskCllBack;
    }

    /// <summary>
    /// Derives the current state first, then sets every tip explicitly in each branch, so calling
    /// this again after an unlock leaves no stale visuals.
    /// </summary>
    private void RefreshComShow()
    {
        _taskState = RefreshTaskState();
        switch (_taskState)
        {
            case TaskState.Lock:
                _unlockTips.SetActive(false);
                _lightEffectTips.SetActive(false);
                SetFinishLinkTipsVisble(false);
                _finishTips.SetActive(false);
                _anim.Stop();
                // A locked task that can be unlocked on demand shows the pulsing signal. Stopping
                // before Play restarts the clip from its beginning.
                if (_taskContent.CanInitiativeUnlock)
                {
                    _initiativeUnlockTips.SetActive(true);
                    _animInitiativeUnlock.Stop();
                    _animInitiativeUnlock.Play(ANIM_NAME_INTIATIVE_UNLOCK);
                }
                else
                {
                    _initiativeUnlockTips.SetActive(false);
                    _animInitiativeUnlock.Stop();
                }
                _taskAwardLimitContent.gameObject.SetActive(false);
                break;
            case TaskState.UnlockNoEnter:
                _unlockTips.SetActive(true);
                _lightEffectTips.SetActive(true);
                SetFinishLinkTipsVisble(false);
                _finishTips.SetActive(false);
                _anim.Play(ANIM_NAME_LIGHT);
                _initiativeUnlockTips.SetActive(false);
                _animInitiativeUnlock.Stop();
                break;
            case TaskState.EnterNoFinish:
                _unlockTips.SetActive(true);
                _lightEffectTips.SetActive(true);
                SetFinishLinkTipsVisble(false);
                _finishTips.SetActive(false);
                _anim.Play(ANIM_NAME_LIGHT);
                _initiativeUnlockTips.SetActive(false);
                _animInitiativeUnlock.Stop();
                break;
            case TaskState.Finish:
                _unlockTips.SetActive(true);
                _lightEffectTips.SetActive(true);
                SetFinishLinkTipsVisble(true);
                _finishTips.SetActive(true);
                _anim.Stop();
                _initiativeUnlockTips.SetActive(false);
                _animInitiativeUnlock.Stop();
                break;
        }

        // Award-limit segments appear only once the task is unlocked and its content defines a
        // daily tries limit.
        if (_taskState == TaskState.Lock)
        {
            _taskAwardLimitContent.gameObject.SetActive(false);
        }
        else
        {
            if (!_taskContent.HaveAwardTriesLimit)
            {
                _taskAwardLimitContent.gameObject.SetActive(false);
                return;
            }
            _taskAwardLimitContent.gameObject.SetActive(true);
            // Segment count equals DayAwardTriesValue, and the first DayFinishCount segments are
            // marked finished.
            List<TaskAwardLimitItemConfig> listAwardLimitItemConfig = CreateConfig(_taskContent.DayAwardTriesValue, _taskInfo.DayFinishCount, TASK_AWARD_LIMIT_GAP, TASK_AWARD_LIMIT_SPAN_SCOPE);
            for(int i=0; i<listAwardLimitItemConfig.Count; i++)
            {
                TaskAwardLimitItem item = new TaskAwardLimitItem(UIComType.TaskAwardLimitItem, _taskAwardLimitContent);
                _listTaskAwardLimitItems.Add(item);
                item.SetCom(listAwardLimitItemConfig[i]);
                item.SetVisble(true);
            }
        }
    }

    /// <summary>
    /// Checks run in a fixed priority: unlock, then enter, then finish. A task not yet entered
    /// reports UnlockNoEnter even if its finish flag is set.
    /// </summary>
    private TaskState RefreshTaskState()
    {
        if(!_taskInfo.IsUnlock)
        {
            return TaskState.Lock;
        }

        if (!_taskInfo.HaveEnter)
        {
            return TaskState.UnlockNoEnter;
        }

        if(_taskInfo.HaveFinish)
        {
            return TaskState.Finish;
        }

        return TaskState.EnterNoFinish;
    }

    private void SwitchLinkByLinkType(TaskItemComponetLinkType linkType)
    {
        switch (linkType)
        {
            case TaskItemComponetLinkType.Up:
                _linkUp.SetActive(true);
                _linkDown.SetActive(false);
                break;
            case TaskItemComponetLinkType.Down:
                _linkUp.SetActive(false);
                _linkDown.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hiding clears both overlays. Showing turns on only the overlay matching _linkType, and only
    /// when the content has a finish link line. The other overlay is never switched on here, so it
    /// stays as the earlier hide left it.
    /// </summary>
    private void SetFinishLinkTipsVisble(bool isVisble)
    {
        if(!isVisble)
        {
            _finishLinkLineUp.SetActive(false);
            _finishLinkDown.SetActive(false);
            return;
        }

        if(!_taskContent.HaveFinishLinkLine)
        {
            return;
        }

        switch (_linkType)
        {
            case TaskItemComponetLinkType.Up:
                _finishLinkLineUp.SetActive(true);
                break;
            case TaskItemComponetLinkType.Down:
                _finishLinkDown.SetActive(true);
                break;
        }
    }


    public override void Recycle()
    {
        base.Recycle();

        // Segment items are recycled before the list is cleared so none remain parented under this
        // node.
        for(int i=0; i<_listTaskAwardLimitItems.Count; i++)
        {
            _listTaskAwardLimitItems[i].Recycle();
        }
        _listTaskAwardLimitItems.Clear();

        // Unsubscribing stops a pooled node from refreshing on unlock events meant for a later
        // task.
        SaveDataManager.Instance.OnUnlockTaskEvent -= OnUnlockTaskCllBack;
    }

    private void OnBtnClick(Button btn)
    {
        if (btn == _btnEnter)
        {
            // The dialog also opens for locked tasks that allow unlocking on demand, which is how
            // that unlock is reached from the map.
            if (_taskInfo.IsUnlock || _taskContent.CanInitiativeUnlock)
            {
                if (_taskInfo.TaskId == 1000) {//引导
                    BaseDialog<NormalPickPatientTaskInfoDialog>.Instance.GuideShow(_taskInfo);
                } else {
                    BaseDialog<NormalPickPatientTaskInfoDialog>.Instance.ShowByAnim(_taskInfo);
                }
            }
        }
    }

    /// <summary>
    /// maxTime is the segment count and dayFinishTime the count drawn as finished, clamped so it
    /// never exceeds maxTime. For maxTime 3, dayFinishTime 1, gap 3 and span 90: total gap 6, size
    /// (90-6)/3 = 28, start (180-90)/2 = 45. Segments start at 45, 76 and 107, the last ending at
    /// 135, and only the first is finished.
    /// </summary>
    private List<TaskAwardLimitItemConfig> CreateConfig(int maxTime, int dayFinishTime, int gap, int spanScope)
    {
        if (dayFinishTime > maxTime)
        {
            dayFinishTime = maxTime;
        }

        List<TaskAwardLimitItemConfig> list = new List<TaskAwardLimitItemConfig>();
        // Zero or negative tries yields an empty list, which also keeps the size division away
        // from zero.
        if (maxTime <= 0)
        {
            return list;
        }
        int gapNum = maxTime - 1;
        int totalGap = gap * gapNum;
        int totalSize = spanScope - totalGap;
        float size = ((float)totalSize) / ((float)maxTime);
        float startPos = (180 - spanScope) * 0.5f;
        bool isFinish = false;
        for (int i = 0; i < maxTime; i++)
        {
            if(i < dayFinishTime)
            {
                isFinish = true;
            }
            else
            {
                isFinish = false;
            }
            TaskAwardLimitItemConfig config = new TaskAwardLimitItemConfig(startPos, size, isFinish);
            list.Add(config);
            startPos += (gap + size);
        }
        return list;
    }

    private void OnUnlockTaskCllBack(int taskId)
    {
        if(taskId != _taskInfo.TaskId)
        {
            return;
        }

        RefreshComShow();
    }


    /// <summary>
    /// Unfinished tasks report the node's anchored x; finished tasks report 0.
    /// </summary>
    public float GetTaskItemPos()
    {
        if(!_taskInfo.HaveFinish)
        {
            return ComTran.GetComponent<RectTransform>().anchoredPosition.x;
        }

        return 0;
    }

    private enum TaskState
    {
        Lock,
        UnlockNoEnter,
        EnterNoFinish,
        Finish,
    }
}
