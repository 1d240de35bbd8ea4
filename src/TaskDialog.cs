/*
 * Builds the task list screen on each show. It sorts the saved task infos with the priority
 * comparer and creates a TaskNormalItem for each General task, alternating the link direction.
 * After a short wait it scrolls the content to the first item with a positive position, and fills
 * the progress texts from SaveDataManager's stats. AfterShow also shows the top menu, shows the
 * guide panel while the mission guide is unfinished and subscribes Update to TimerManager.
 * AfterHide undoes the menu and the subscription; the item list is emptied only in RecycleCom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskDialog : BaseDialog<TaskDialog>
{

    /// <summary>
    /// Divisor for alternating link types: even indexes get Down, odd ones get Up.
    /// </summary>
    private const int CALCUL_TASK_LINK_TYPE_COFF = 2;

    private const string ANIM_BG_MOVE = "UI_MainMenu_Map";
    private const string ANIM_NAME_IN = "UI_Task_In";

    private List<TaskInfo> _listTaskInfos;

    private Text _txtTaskProcess;
    private Text _txtTotalTask;
    private Transform TaskItemContent;

    private Animation _animBg;
    private Animation _anim;

    private List<TaskNormalItem> _listTaskNormalItems = new List<TaskNormalItem>();

    private TopMenuItem _topMenuItem;

    private GameObject _topMenu;

    private GameObject _guidePanel;

    public TaskDialog()
	{

    }

    public override void Init()
    {
        base.Init();
        _txtTaskProcess    = PanelTran.Find("TaskInfoPart/TaskInfo/TxtProgress").GetTxt();
        _txtTotalTask      = PanelTran.Find("TaskInfoPart/TaskInfo/TxtNumber").GetTxt();

	    TaskItemContent = PanelTran.Find("TaskItemSrollRect/Viewport/Content");

	    _txtTaskProcess         = PanelTran.Find("TaskInfoPart/TaskInfo/TxtProgress").GetTxt();
        _txtTotalTask       = PanelTran.Find("TaskInfoPart/TaskInfo/TxtNumber").GetTxt();
        _animBg             = PanelTran.Find("ImgBG").GetComponent<Animation>();
	    _anim               = PanelTran.GetComponent<Animation>();
	    _topMenu            = PanelTran.Find("TopMenu").gameObject;
        _guidePanel         = PanelTran.Find("GuidePanel").gameObject;
        _topMenuItem = new TopMenuItem();
	    _topMenuItem.BindSubDialog(_topMenu, TopMenuItem.PanelType.TaskMenu);

    }

    public override void CanvasHideLogic()
    {
        if(_animBg != null)
        {
            _animBg.Stop();
        }
        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();

        _animBg.Play(ANIM_BG_MOVE);

        _listTaskInfos = SaveDataManager.Instance.TaskInfoList;
        _listTaskInfos.Sort(new TaskInfo.ProrityWeightCompare());
        for (int i = 0; i < _listTaskInfos.Count; ++i)
        {
            TaskItemComponetLinkType type;
            // The type is chosen before the skip check, so a skipped task still uses its index: if
            // mission 1000 sits at index 0 and is skipped, the first shown item gets Up.
            if (i % CALCUL_TASK_LINK_TYPE_COFF == 0)
            {
                type = TaskItemComponetLinkType.Down;
            }
            else
            {
                type = TaskItemComponetLinkType.Up;
            }
            // Once the mission guide is complete, mission 1000 gets no item.
            if (GameConfig.IsCompleteMissionGuide && _listTaskInfos[i].Content.MissionId == 1000) continue;
            // Only General tasks get an item; other task types are passed over.
            switch (_listTaskInfos[i].TaskType)
            {
                case TaskType.General:
                {
                    TaskNormalItem item = new TaskNormalItem(UIComType.TaskNormalItem, TaskItemContent);
                    _listTaskNormalItems.Add(item);
                    item.SetVisble(true);
                    item.SetCom(_listTaskInfos[i], type);
                    break;
                }
            }
        }

        // Runs as a coroutine on TimerManager, since this dialog starts none itself.
        TimerManager.Instance.StartCoroutine(SetContentPos());
        int  complete, totalProc, total;
        SaveDataManager.Instance.GetTaskStat(out complete, out totalProc, out total);
	    // The completed count and the total-in-progress count are each wrapped in their own colour
	    // before being placed into the localized format.
	    _txtTaskProcess.text = LanguageManager.Instance.GetValueToFormat(1014001, new[]
	    {
	        UtilsTools.SetTxtColor("#FF9400FF", complete.ToString()),
	        UtilsTools.SetTxtColor("#FFFFFF", totalProc.ToString())
	    });
        _txtTotalTask.text   = LanguageManager.Instance.GetValueToFormat(1014002, new [] {total.ToString()});
        _topMenuItem.Show();
        if (GameConfig.IsCompleteMissionGuide == false)
        {
            _guidePanel.SetActive(true);
        }
        else
        {
            _guidePanel.SetActive(false);
        }
        // Added on every show and removed in AfterHide, so each show needs a matching hide or
        // Update runs more than once per tick.
        TimerManager.Instance.UpdateDelegateEvent += Update;
    }

    private IEnumerator SetContentPos()
    {
        // Waits about one frame's duration before reading the item positions.
        yield return new WaitForSeconds(Time.deltaTime);
        float contentMove = 0f;
        for (int i = 0; i < _listTaskNormalItems.Count; i++)
        {
            contentMove = _listTaskNormalItems[i].GetTaskItemPos();
            // The first item with a positive position wins. The content x becomes -pos +
            // Screen.width / 2 in integer division, e.g. pos 900 on a 1080-wide screen gives -900
            // + 540 = -360.
            if (contentMove > 0)
            {
                TaskItemContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-contentMove + Screen.width / 2,
                    TaskItemContent.GetComponent<RectTransform>().anchoredPosition.y);
                break;
            }
        }
    }

    public void ShowByAnim()
    {
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    public override void AfterHide()
    {
        base.AfterHide();
        _topMenuItem.Hide();
        TimerManager.Instance.UpdateDelegateEvent -= Update;
    }

    public override void RecycleCom()
    {
        base.RecycleCom();


        for (int i = 0; i < _listTaskNormalItems.Count; ++i)
        {
            _listTaskNormalItems[i].Recycle();
        }
        _listTaskNormalItems.Clear();
    }

    public void HideGuidePanel()
    {
        _guidePanel.SetActive(false);
    }

    public override void Update()
    {
        base.Update();
        // Runs through TimerManager's delegate while shown; pressing Q asks every item for its
        // position.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            for (int i = 0; i < _listTaskNormalItems.Count; i++)
            {
                _listTaskNormalItems[i].GetTaskItemPos();
            }
        }
    }

}
