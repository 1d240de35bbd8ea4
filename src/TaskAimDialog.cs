/*
 * Keeps the task-aim items built under one content transform. PaddingTaskAim creates one item per
 * aim. Each show drops the items whose aim TaskAimManager no longer holds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TaskAimDialog : BaseDialog<TaskAimDialog>
{
    private List<TaskAimItem> _listTaskAimItems = new List<TaskAimItem>();
    private Transform _taskAimItemContent;

    public override void Init()
    {
        base.Init();

        _taskAimItemContent = PanelTran.Find("TaskAimItemContent");
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();

        // Runs after the base show logic so its setting stands; with raycasts off, this overlay
        // does not catch touches meant for UI beneath it.
        _canvasGroup.blocksRaycasts = false;
    }

    public override void AfterShow()
    {
        base.AfterShow();
        ComparisonToTaskAimManagerList();
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    public void PaddingTaskAim(TaskAim taskAim)
    {
        TaskAimItem item = new TaskAimItem(UIComType.TaskAimItem, _taskAimItemContent);
        item.BindTaskAim(taskAim);
        _listTaskAimItems.Add(item);
    }

    /// <summary>
    /// Each item is recycled before the list is cleared, so no item is dropped without being
    /// returned.
    /// </summary>
    public void ClearAllTaskAimItem()
    {
        for(int i = 0; i < _listTaskAimItems.Count; ++i)
        {
            _listTaskAimItems[i].Recycle();
        }
        _listTaskAimItems.Clear();
    }

    public void RecycleTaskAimItem(TaskAimItem item)
    {
        item.Recycle();
        _listTaskAimItems.Remove(item);
    }

    private void ComparisonToTaskAimManagerList()
    {
        // Walks backwards because RecycleTaskAimItem removes from the list; a forward walk would
        // skip the item after each removal.
        for(int i = _listTaskAimItems.Count -1; i >=0 ; --i)
        {
            if (!TaskAimManager.Instance.HaveTaskAim(_listTaskAimItems[i].TaskAim))
            {
                RecycleTaskAimItem(_listTaskAimItems[i]);
            }
        }
    }

}
