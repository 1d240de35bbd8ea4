/*
 * Fills the task panel each time it is shown. AfterShow sorts the saved task list in place with
 * ProrityWeightCompare, creates one item per task into the scroll content and fills the progress
 * and total labels from GetTaskStat. Item link types alternate by index, so neighbouring entries
 * join Down, Up, Down. Items are kept in two lists by type; RecycleCom recycles every item and
 * empties both lists, and AfterShow itself never clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskSubDialog : BaseSubDialog {
    private const int CALCUL_TASK_LINK_TYPE_COFF = 2;

    private const string ANIM_BG_MOVE = "UI_MainMenu_Map";
    private const string ANIM_NAME_IN = "UI_MainMenu_Task_In";
    #region UI组件
    private Text _txtTaskProcess;
    private Text _txtTotalTask;
    /// <summary>
    /// The scroll content under which every task item is created.
    /// </summary>
    private Transform TaskItemContent;
    #endregion
    private Animation _animBg;
    private Animation _anim;

    private List<TaskNormalItem> _listTaskNormalItems = new List<TaskNormalItem>();
    private List<TaskEndlessItem> _listTaskEndlessItems = new List<TaskEndlessItem>();
    private List<TaskInfo> _listTaskInfos;

    #region 生命周期

    public override void Init() {
        base.Init();
        _txtTaskProcess = PanelTran.Find("TaskInfoPart/TaskInfo/TxtProgress").GetComponent<Text>();
        _txtTotalTask = PanelTran.Find("TaskInfoPart/TaskInfo/TxtNumber").GetComponent<Text>();
        TaskItemContent = PanelTran.Find("TaskItemSrollRect/Viewport/Content");

        _txtTaskProcess = PanelTran.Find("TaskInfoPart/TaskInfo/TxtProgress").GetComponent<Text>();
        _txtTotalTask = PanelTran.Find("TaskInfoPart/TaskInfo/TxtNumber").GetComponent<Text>();
        _animBg = PanelTran.Find("ImgBG").GetComponent<Animation>();
        // The entry animation sits on the parent transform rather than on this panel, so
        // ShowByAnim plays it there.
        _anim = PanelTran.parent.GetComponent<Animation>();
    }

    public override void CanvasHideLogic() {
        // Stops the looping background clip before the base class hides the canvas.
        if (_animBg != null) {
            _animBg.Stop();
        }
        base.CanvasHideLogic();
    }

    public override void AfterShow() {
        base.AfterShow();

        _animBg.Play(ANIM_BG_MOVE);
        _listTaskInfos = SaveDataManager.Instance.TaskInfoList;
        // Sorts whatever list TaskInfoList returns, in place, so the item order follows the
        // comparer.
        _listTaskInfos.Sort(new TaskInfo.ProrityWeightCompare());
        TaskItemComponetLinkType itemLinkType;
        for (int i = 0; i < _listTaskInfos.Count; i++) {
            // Even indices get Down and odd ones Up, so five tasks give Down, Up, Down, Up, Down.
            if (i % CALCUL_TASK_LINK_TYPE_COFF == 0) {
                itemLinkType = TaskItemComponetLinkType.Down;
            } else {
                itemLinkType = TaskItemComponetLinkType.Up;
            }
            // A task type other than Normal or Endless creates no item, but its index still counts
            // toward the alternation.
            switch (_listTaskInfos[i].TaskType) {
                case TaskType.Normal:
                    TaskNormalItem taskNormal = new TaskNormalItem(UIComType.TaskNormalItem, TaskItemContent);
                    // Each item is stored in its type's list so that RecycleCom can return it
                    // later.
                    _listTaskNormalItems.Add(taskNormal);
                    taskNormal.SetVisble(true);
                    taskNormal.SetCom(_listTaskInfos[i], itemLinkType);
                    break;
                case TaskType.Endless:
                    TaskEndlessItem taskEndless = new TaskEndlessItem(UIComType.TaskEndlessItem, TaskItemContent);
                    _listTaskEndlessItems.Add(taskEndless);
                    taskEndless.SetVisble(true);
                    taskEndless.SetCom(_listTaskInfos[i], itemLinkType);
                    break;
            }
        }

        int curCount, overCount, totalCount;
        // The three counts come back through out parameters. The first two are wrapped in
        // different colour tags and inserted into format key 1014001, and the total goes into
        // 1014002.
        SaveDataManager.Instance.GetTaskStat(out curCount, out overCount, out totalCount);
        _txtTaskProcess.text = LanguageManager.Instance.GetValueToFormat(1014001, 
            UtilsTools.SetTxtColor("#FF9400FF",curCount.ToString()),
            UtilsTools.SetTxtColor("#FFFFFF", overCount.ToString()));
        _txtTotalTask.text = LanguageManager.Instance.GetValueToFormat(1014002, totalCount.ToString());
    }

    public void ShowByAnim() {
        // Show runs first so the panel is active before the parent plays its entry clip.
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    public override void AfterHide() {
        base.AfterHide();
    }

    public override void RecycleCom() {
        // The base recycle runs before this panel's own items are recycled; clearing the lists
        // afterwards stops a later RecycleCom from recycling the same items twice.
        base.RecycleCom();
        for (int i = 0; i < _listTaskNormalItems.Count; i++) {
            _listTaskNormalItems[i].Recycle();
        }
        for (int i = 0; i < _listTaskEndlessItems.Count; i++) {
            _listTaskEndlessItems[i].Recycle();
        }
        _listTaskNormalItems.Clear();
        _listTaskEndlessItems.Clear();
    }
    #endregion
}
