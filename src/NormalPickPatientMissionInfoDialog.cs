/*
 * Shows the in-mission panel: a countdown text, two fill bars for the fraction of time left, and
 * one progress item per job. ShowByAnim stores the mission before Show, so AfterShow can build the
 * items, refresh them, and subscribe them to the mission's progress events. AfterShow also hooks
 * Update and the FlashTxt update into TimerManager, and AfterHide undoes both the subscriptions
 * and the hooks. RecycleCom returns the items and empties the list. The out clip's end event calls
 * Hide.
 */
using CitySimulation;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 普通接送病人的任务信息弹窗
/// </summary>
public class NormalPickPatientMissionInfoDialog : BaseDialog<NormalPickPatientMissionInfoDialog>
{
    /// <summary>
    /// 闪烁间隔
    /// </summary>
    private const float FLASH_TIME = 0.5f;

    //多少秒时时间开始闪烁
    private const int CHECK_FLASH_TIME = 30;

    /// <summary>
    /// 界面出的动画
    /// </summary>
    private const string ANIM_NAME_IN = "UI_ModeInfo_In";

    /// <summary>
    /// 界面进的动画
    /// </summary>
    private const string ANIM_NAME_OUT = "UI_ModeInfo_Out";

    /// <summary>
    /// 出进度条动画
    /// </summary>
    private const string ANIM_PROCESS_IN = "UI_Process_In";

    /// <summary>
    /// 进进度条动画
    /// </summary>
    private const string ANIM_PROCESS_OUT = "UI_Process_Out";

    /// <summary>
    /// 闪烁颜色(原始颜色)
    /// </summary>
    private static Color FlashTimeColorPrimitive = new Color(185 / 255.0f, 185 / 255.0f, 185 / 255.0f, 1);

    /// <summary>
    /// 闪烁颜色(改变颜色)
    /// </summary>
    private static Color FlashTimeColorChange = Color.red;

    // 显示剩余时间文本
    private Text _txtCountDown;

    // 任务信息的contenttransfrom
    private Transform _processItemContent;

    // 动画
    private Animation _anim;

    // 任务数据
    private NormalMission _mission;

    // 计时器文本闪烁
    private FlashTxt _flashTxtCountDown;

    // 左侧进度条
    private Image _imgBarleft;

    // 右侧进度条
    private Image _imgBarRight;

    // 任务信息进度条
    private List<NormalTaskProcessItem> _listProcessItem = new List<NormalTaskProcessItem>();

    public override void Init()
    {
        base.Init();

        _txtCountDown = PanelTran.Find("InfoTime/UIProgBar/TxtCountDown").GetComponent<Text>();
        _processItemContent = PanelTran.Find("ProcessitemContent");
        _anim = PanelTran.GetComponent<Animation>();
        // FlashTxt receives the countdown text, the grey and red colors, and the 0.5 interval. Its
        // Update only runs once hooked to TimerManager in AfterShow.
        _flashTxtCountDown = new FlashTxt(_txtCountDown, FlashTimeColorPrimitive, FlashTimeColorChange, FLASH_TIME);
        _imgBarleft = PanelTran.Find("InfoTime/UIProgBar/BarLeft").GetComponent<Image>();
        _imgBarRight = PanelTran.Find("InfoTime/UIProgBar/BarRight").GetComponent<Image>();

        //动画事件监听
        var animationEventLoader = AnimationEventLoader.BuildBind(_anim);
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnHideAnimEnd);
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

        // With no mission set, no items are built and no mission events are subscribed. The timer
        // hooks below are still added, and RefreshTimeInfo then does nothing.
        if (_mission != null)
        {
            //生成信息进度条
            for (int i = 0; i < _mission.JobCount; i++)
            {
                // One item is created per JobCount, parented under the content transform. They
                // stay in the list until RecycleCom clears it.
                var item = new NormalTaskProcessItem(UIComType.NormalPickPatientProcessItem, _processItemContent);
                _listProcessItem.Add(item);
                item.SetVisble(true);
            }

            // Refreshing before subscribing makes the items show the current state right away
            // instead of waiting for the next change event.
            RefreshTimeInfo();
            RefreshShipmentProcess();
            RefreshUnloadProcess();
            // Pick-patient changes drive the unload display, and shipment changes drive the
            // shipment display. AfterHide removes the same two handlers.
            _mission.OnPickPatientProcessChangeEvent += RefreshUnloadProcess;
            _mission.OnShipmentProcessChangeEvent += RefreshShipmentProcess;
        }

        // Both handlers run on every TimerManager update tick until AfterHide removes them.
        TimerManager.Instance.UpdateDelegateEvent += Update;
        TimerManager.Instance.UpdateDelegateEvent += _flashTxtCountDown.Update;
    }

    public override void AfterHide()
    {
        base.AfterHide();

        if (_mission != null)
        {
            // Unsubscribes from whatever _mission holds at hide time.
            _mission.OnPickPatientProcessChangeEvent -= RefreshUnloadProcess;
            _mission.OnShipmentProcessChangeEvent -= RefreshShipmentProcess;
        }

        TimerManager.Instance.UpdateDelegateEvent -= Update;
        TimerManager.Instance.UpdateDelegateEvent -= _flashTxtCountDown.Update;
    }

    /// <summary>
    /// Runs each tick while the dialog is shown, keeping the countdown and bars current.
    /// </summary>
    public override void Update()
    {
        base.Update();
        RefreshTimeInfo();
    }

    /// <summary>
    /// 刷新接送病人进度
    /// </summary>
    public void RefreshPickPatientProcess()
    {
        if (_mission == null)
        {
            return;
        }

        for (int i = 0; i < _listProcessItem.Count; i++)
        {
            if (i < _mission.PickPatientCount)
            {
                continue;
            }
        }
    }

    /// <summary>
    /// 刷新投送进度
    /// </summary>
    public void RefreshShipmentProcess()
    {
        if (_mission == null)
        {
            return;
        }

        // The first ShipmentCount items show as finished and the rest as unfinished. With 3 items
        // and ShipmentCount 1, item 0 is finished and items 1 and 2 are not.
        for (int i = 0; i < _listProcessItem.Count; i++)
        {
            if (i < _mission.ShipmentCount)
            {
                _listProcessItem[i].FinishShipmentShow();
            }
            else
            {
                _listProcessItem[i].UnfinishShipmentShow();
            }
        }
    }

    /// <summary>
    /// 刷新卸载进度
    /// </summary>
    public void RefreshUnloadProcess()
    {
        if (_mission == null)
        {
            return;
        }

        for (int i = 0; i < _listProcessItem.Count; i++)
        {
            // The same split applies, driven by PickPatientCount. With 4 items and
            // PickPatientCount 2, items 0 and 1 show a finished unload.
            if (i < _mission.PickPatientCount)
            {
                _listProcessItem[i].FinishUnloadShow();
            }
            else
            {
                _listProcessItem[i].UnfinishUnloadShow();
            }
        }
    }

    /// <summary>
    /// 刷新时间信息
    /// </summary>
    private void RefreshTimeInfo()
    {
        if (_mission != null)
        {
            // CountDown is shown with one decimal, so 42.37 appears as 42.4.
            _txtCountDown.text = LanguageManager.Instance.GetValueToFormat(1012001, _mission.CountDown.ToString("F1"));

            // Flashing starts at or below 30: a CountDown of 30.0 flashes and 30.1 does not. It is
            // switched back off whenever the time rises above 30.
            if (_mission.CountDown <= CHECK_FLASH_TIME)
            {
                _flashTxtCountDown.OpenFlash();
            }
            else
            {
                _flashTxtCountDown.CloseFlash();
            }

            // The remaining time divided by the total mission time gives both fill amounts. 45
            // left of 90 gives 0.5.
            var process = _mission.CountDown / _mission.Content.MissionTime;
            _imgBarleft.fillAmount = process;
            _imgBarRight.fillAmount = process;
        }
    }

    public override void RecycleCom()
    {
        base.RecycleCom();

        // Each item is recycled before the list is cleared, so the next AfterShow starts from an
        // empty list.
        for (int i = 0; i < _listProcessItem.Count; i++)
        {
            _listProcessItem[i].Recycle();
        }
        _listProcessItem.Clear();
    }

    /// <summary>
    /// 做进入动画的显示
    /// </summary>
    public void ShowByAnim(NormalMission mission)
    {
        // The mission is assigned before the visibility check, so calling this while visible swaps
        // the mission without replaying the show.
        _mission = mission;
        if (_isVisible)
        {
            return;
        }

        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    /// <summary>
    /// 做退出动画的显示
    /// </summary>
    public void HideByAnim()
    {
        // Calling this while hidden does nothing, so the out clip and its Hide event only run for
        // a visible panel.
        if (!_isVisible)
        {
            return;
        }

        _anim.Play(ANIM_NAME_OUT);
    }

    /// <summary>
    /// 当界面隐藏的动画播完会调用的接口
    /// </summary>
    private void OnHideAnimEnd()
    {
        Hide();
    }

    public void ShowProcess()
    {
        // The process clips have no bound animation event, so they only animate and never hide the
        // panel.
        _anim.Play(ANIM_PROCESS_IN);
    }

    public void HideProcess()
    {
        _anim.Play(ANIM_PROCESS_OUT);
    }
}
