/*
 * Shows one task-aim tip that follows a TaskAim's state. BindTaskAim fills the description,
 * subscribes to the aim's stage-change and done events, and plays the entry animation. When the
 * aim is done, the item unsubscribes, waits a second, and plays the exit clip, whose event at time
 * 1.0 asks TaskAimDialog to recycle the item. Recycle unsubscribes and clears _taskAim, which the
 * delayed callback checks so that a recycled item skips the exit. Separately, two buttons play one
 * clip forward or backward to shrink and expand the content.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 任务目标提示Item
/// </summary>
public class TaskAimItem : BaseComponet
{
    #region Comment
    private const string ANIM_NAME_IN = "TaskAimIn";//动画_进
    private const string ANIM_NAME_OUT = "TaskAimOut";//动画_出
    private const string TASK_TIPS_SHRINKEXPAND = "Tips_ShrinkExpand";//动画_放缩
    #endregion

    private static int MAX_WIDTH = 350;

    #region Param
    private GameObject _doneActive;// tips提示正数
    private GameObject _doneUnActive;// tips提示倒数
    private Text _txtTipsDes;//任务描述
    private Animation _anim;//自动动画

    private Animation _animShrinkExpand;//普通动画

    private TaskAim _taskAim;//任务目标

    public TaskAim TaskAim
    {
        get { return _taskAim; }
    }

    private MultiImageButton _btnShrink;//收缩Btn
    private MultiImageButton _btnExpand;//扩展Btn
    private AnimationEventLoader _animationEventLoader;
    #endregion

    public TaskAimItem(UIComType type, Transform father) : base(type, father)
    {

    }

    public override void Init()
    {
        base.Init();
        _txtTipsDes = _comTran.Find("Content/TxtTips").GetComponent<Text>();
        _doneActive = _comTran.Find("Content/TipsDone/Active").gameObject;
        _doneUnActive = _comTran.Find("Content/TipsDone/UnActive").gameObject;
        _anim = _comTran.GetComponent<Animation>();
        _animShrinkExpand = _comTran.Find("Content").GetComponent<Animation>();
        // The loader is bound to the root Animation and cleared, so the only clip events are those
        // OnTaskAimDone adds.
        _animationEventLoader = AnimationEventLoader.BuildBind(_anim, false);
        _animationEventLoader.RemoveAllEvent();

        _btnShrink = _comTran.Find("Content/BtnShrink").GetComponent<MultiImageButton>();
        _btnExpand = _comTran.Find("Content/TipsDone/BtnExpand").GetComponent<MultiImageButton>();

        _btnShrink.onClick.AddListener(Shrink);
        _btnExpand.onClick.AddListener(Expand);
    }

    /// <summary>
    /// 收缩函数
    /// </summary>
    void Shrink()
    {
        // Shrink plays the clip forward from its start; Expand runs the same clip backward from
        // its end, so one clip serves both directions.
        _animShrinkExpand[TASK_TIPS_SHRINKEXPAND].normalizedTime = 0f;
        _animShrinkExpand[TASK_TIPS_SHRINKEXPAND].speed = 1;
        _animShrinkExpand.Play(TASK_TIPS_SHRINKEXPAND);
    }

    /// <summary>
    /// 扩散函数
    /// </summary>
    void Expand()
    {
        _animShrinkExpand[TASK_TIPS_SHRINKEXPAND].normalizedTime = 1f;
        _animShrinkExpand[TASK_TIPS_SHRINKEXPAND].speed = -1f;
        _animShrinkExpand.Play(TASK_TIPS_SHRINKEXPAND);
    }

    /// <summary>
    /// 绑定一个任务目标
    /// </summary>
    /// <param name="taskAim"></param>
    public void BindTaskAim(TaskAim taskAim)
    {
        _taskAim = taskAim;
        _txtTipsDes.text = _taskAim.TaskAnimDes;
        RefreshDoneTIpsActive(_taskAim.CurAimState);

        // These handlers are removed again by OnTaskAimDone or Recycle, whichever runs first.
        _taskAim.OnStageChangeEvent += RefreshDoneTIpsActive;
        _taskAim.OnAimDoneEvent += OnTaskAimDone;

        SetVisble(true);
        _anim.Play(ANIM_NAME_IN);
    }

    /// <summary>
    /// 刷新Done提示
    /// </summary>
    /// <param name="state"></param>
    private void RefreshDoneTIpsActive(TaskAim.TaskAimState state)
    {
        // States other than Excute and Done leave both markers as they are.
        switch (state)
        {
            case TaskAim.TaskAimState.Excute:
                SetTaskAimTipsVisble(false);
                break;
            case TaskAim.TaskAimState.Done:
                SetTaskAimTipsVisble(true);
                break; 
        }
    }

    /// <summary>
    /// 设置Tips提示显示
    /// </summary>
    /// <param name="isDone"></param>
    private void SetTaskAimTipsVisble(bool isDone)
    {
        if (isDone)
        {
            _doneActive.SetActive(true);
            _doneUnActive.SetActive(false);
        }
        else
        {
            _doneUnActive.SetActive(true);
            _doneActive.SetActive(false);
        }
    }

    /// <summary>
    /// 一个任务目标完成后回调
    /// </summary>
    private void OnTaskAimDone()
    {
        if (_taskAim != null)
        {
            // Unsubscribed before the delay, so further events from this aim cannot restart the
            // exit.
            _taskAim.OnAimDoneEvent -= OnTaskAimDone;
            _taskAim.OnStageChangeEvent -= RefreshDoneTIpsActive;
        }

        //如果做完任务不能马上就关闭画面
        //需要等个1秒再关闭
        TimerManager.Instance.AddDelayInvoke(1.0f, () =>
        {
            //等待期间已被回收(清空或复用)则不再播放与回收
            if (_taskAim == null)
            {
                return;
            }
            // Clearing the exit clip's events first keeps a single recycle event on it, however
            // many times pooled items reuse the clip.
            _animationEventLoader.RemoveClipEvent(_anim.GetClip(ANIM_NAME_OUT));
            _animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1.0f, CallRecycle);
            _anim.Play(ANIM_NAME_OUT);
        });
    }

    public override void Recycle()
    {
        // Guarded because Recycle can run on an item that was never bound or is already done.
        if (_taskAim != null)
        {
            _taskAim.OnAimDoneEvent -= OnTaskAimDone;
            _taskAim.OnStageChangeEvent -= RefreshDoneTIpsActive;
        }

        base.Recycle();
        // Cleared after base.Recycle, so a pending delayed exit callback sees null and returns.
        _taskAim = null;
    }

    private void CallRecycle()
    {
        BaseDialog<TaskAimDialog>.Instance.RecycleTaskAimItem(this);
    }

}
