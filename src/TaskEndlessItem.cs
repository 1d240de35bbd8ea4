/*
 * Renders one task node in the endless-mode task chain. SetCom stores the task and the link
 * direction, looks up its TaskContent, and subscribes to unlock notifications. RefreshComShow
 * derives a state from TaskInfo (locked, unlocked but never entered, or entered) and sets the
 * tips, connecting lines and animations for that state. An unlock reported by SaveDataManager for
 * this node's task id refreshes the display, and Recycle removes that subscription. The enter
 * button opens the task info dialog for unlocked tasks, or for locked ones that allow initiative
 * unlock.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无尽模式显示的已完成任务Item
/// </summary>
public class TaskEndlessItem : BaseComponet
{
    private const string ANIM_NAME_LIGHT = "UI_TackFlagItam";
    private const string ANIM_NAME_INTIATIVE_UNLOCK = "UI_ImgSignal";

    #region TaskState
    private enum TaskState
    {
        Lock,//未解锁
        UnlockNoEnter,//解锁但没进入过
        Finish,//完成
    }
    #endregion

    private TaskItemComponetLinkType _linkType;//连接类型
    private TaskState _taskState;//任务状态

    #region Impl
    private GameObject _finishLinkLineUp;//Finish Link Line属性为向上
    private GameObject _finishLinkDown;//Finish Link Line属性为向下
    private GameObject _linkUp;//图标向上
    private GameObject _linkDown;//图标向下
    private GameObject _lightEffectTips;//高光表示任务已经解锁但还没进入过
    private GameObject _unlockTips;//已解锁Tips

    private GameObject _initiativeUnlockTips;//可主动解锁Tips

    private Animation _anim;//动画
    private Animation _animInitiativeUnlock;

    private Button _btnEnter;//进入按钮
    private TaskInfo _taskInfo;//任务数据
    private TaskContent _taskContent;//任务内容
    #endregion
    public TaskEndlessItem(UIComType type, Transform father) : base(type, father)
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
        _lightEffectTips = ComTran.Find("TackSpot/TackBottom/StateLight").gameObject;
        _anim = ComTran.GetComponent<Animation>();
        _initiativeUnlockTips = ComTran.Find("TackSpot/TackBottom/ImgSignal").gameObject;
        _animInitiativeUnlock = ComTran.Find("TackSpot/TackBottom/ImgSignal").GetComponent<Animation>();
        _btnEnter = ComTran.Find("TackSpot/TackBottom/BtnEnterTask").GetComponent<Button>();
        // Listeners are cleared before adding, so running Init again does not stack click
        // handlers.
        _btnEnter.onClick.RemoveAllListeners();
        _btnEnter.onClick.AddListener(delegate { OnBtnClick(_btnEnter); });
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="taskInfo"></param>
    /// <param name="linkType"></param>
    public void SetCom(TaskInfo taskInfo, TaskItemComponetLinkType linkType)
    {
        this._linkType = linkType;
        // The link direction is applied before the state refresh, because SetFinishLinkTipsVisble
        // reads _linkType.
        SwitchLinkByLinkType(this._linkType);

        _taskInfo = taskInfo;
        // Must be resolved before RefreshComShow, which reads CanInitiativeUnlock and
        // HaveFinishLinkLine from it.
        _taskContent = UtilsTools.FindTaskContent(_taskInfo.TaskId);
        // Hides both finish lines up front, because the Finish branch only turns lines on and a
        // pooled item could otherwise keep a line from its previous task.
        SetFinishLinkTipsVisble(false);
        RefreshComShow();
        // Recycle removes this subscription; the handler itself filters by task id.
        SaveDataManager.Instance.OnUnlockTaskEvent += OnUnlockTaskCllBack;
    }

    /// <summary>
    /// 刷新组件展示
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
                _anim.Stop();

                // A locked task the player can unlock shows the signal; stopping first makes the
                // animation restart from its beginning.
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

                break;
            case TaskState.UnlockNoEnter:
                _unlockTips.SetActive(true);
                _lightEffectTips.SetActive(true);
                SetFinishLinkTipsVisble(false);
                // Only the unlocked-but-not-entered state plays the light animation; the other two
                // states stop it.
                _anim.Play(ANIM_NAME_LIGHT);
                _initiativeUnlockTips.SetActive(false);
                _animInitiativeUnlock.Stop();
                break;
            case TaskState.Finish:
                _unlockTips.SetActive(true);
                _lightEffectTips.SetActive(false);
                SetFinishLinkTipsVisble(true);
                _anim.Stop();
                _initiativeUnlockTips.SetActive(false);
                _animInitiativeUnlock.Stop();
                break;
        }

    }

    /// <summary>
    /// 刷新Item的任务状态
    /// </summary>
    /// <returns></returns>
    private TaskState RefreshTaskState()
    {
        // Unlock is checked before HaveEnter, so a locked task counts as Lock even if HaveEnter is
        // set.
        if (!_taskInfo.IsUnlock)
        {
            return TaskState.Lock;
        }

        if (!_taskInfo.HaveEnter)
        {
            return TaskState.UnlockNoEnter;
        }

        return TaskState.Finish;
    }

    /// <summary>
    /// 通过连接类型切换连接状态
    /// </summary>
    /// <param name="linkType"></param>
    private void SwitchLinkByLinkType(TaskItemComponetLinkType linkType)
    {
        // Values other than Up and Down leave both link objects unchanged.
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
    /// 设置连接线状态显示
    /// </summary>
    /// <param name="isVisble"></param>
    private void SetFinishLinkTipsVisble(bool isVisble)
    {
        if (!isVisble)
        {
            _finishLinkLineUp.SetActive(false);
            _finishLinkDown.SetActive(false);
            return;
        }
        // Content without a finish line shows neither line, even when the task is finished.
        if (!_taskContent.HaveFinishLinkLine)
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
            default:
                break;
        }
    }

    /// <summary>
    /// 回收
    /// </summary>
    public override void Recycle()
    {
        base.Recycle();
        SaveDataManager.Instance.OnUnlockTaskEvent -= OnUnlockTaskCllBack;
    }

    private void OnBtnClick(Button btn)
    {
        if (btn == _btnEnter)
        {
            // Both branches open the same dialog; a locked task without initiative unlock gets no
            // response to the click.
            if (_taskInfo.IsUnlock)
            {
                BaseDialog<EndlessPickPatientTaskInfoDialog>.Instance.ShowByAnim(_taskInfo);
                return;
            }
            if (_taskContent.CanInitiativeUnlock)
            {
                BaseDialog<EndlessPickPatientTaskInfoDialog>.Instance.ShowByAnim(_taskInfo);
                return;
            }
        }
    }

    private void OnUnlockTaskCllBack(int taskId)
    {
        // Unlock events for other tasks are ignored, so each node refreshes only for its own task.
        if (taskId != _taskInfo.TaskId)
        {
            return;
        }

        RefreshComShow();
    }
}
