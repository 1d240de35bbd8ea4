/*
 * Shows a running mission's countdown, a time bar and one progress row per job, for a
 * NormalMission handed in through ShowByAnim. AfterShow builds the rows and fills them once, then
 * subscribes to the mission's progress events and TimerManager's update tick. AfterHide removes
 * those subscriptions, and RecycleCom returns the rows. The countdown text flashes once 30 or less
 * remains, and both bar halves fill with the remaining fraction of mission time. ShowByAnim and
 * HideByAnim ignore calls that would not change visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CitySimulation;

public class NormalMissionInfoDialog : BaseDialog<NormalMissionInfoDialog>
{
    /// <summary>
    /// Resting text colour, a grey of 185/255 on each channel.
    /// </summary>
    private static Color FlashTimeColorPrimitive = new Color(185 / 255f, 185 / 255f, 185 / 255f, 1);
    private static Color FlashTimeColorChange = Color.red;
    private const float FLASH_TIME = 0.5f;
    /// <summary>
    /// Countdown value at or below which the text starts flashing.
    /// </summary>
    private const int CHECK_FLASH_TIME = 30;

    private const string ANIM_NAME_IN = "UI_ModeInfo_In";
    private const string ANIM_NAME_OUT = "UI_ModeInfo_Out";

    private Text _txtCountDown;

    private Transform _processItemContent;

    private Animation _anim;

    private NormalMission _mission;

    private FlashTxt _flashTxtCountDown;

    private Image _imgBarleft;
    private Image _imgBarRight;

    private List<NormalTaskProcessItem> _listProcessItem = new List<NormalTaskProcessItem>();

    public override void Init()
    {
        base.Init();

        _txtCountDown = PanelTran.Find("InfoTime/UITitle/TxtCountDown").GetComponent<Text>();
        _processItemContent = PanelTran.Find("ProcessitemContent");
        _anim = PanelTran.GetComponent<Animation>();

        _flashTxtCountDown = new FlashTxt(_txtCountDown, FlashTimeColorPrimitive, FlashTimeColorChange, FLASH_TIME);
        _imgBarleft = PanelTran.Find("InfoTime/UIProgBar/BarLeft").GetComponent<Image>();
        _imgBarRight = PanelTran.Find("InfoTime/UIProgBar/BarRight").GetComponent<Image>();

        AnimationEventLoader animEvent = AnimationEventLoader.BuildBind(_anim);
        animEvent.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, OnHideAnimEnd);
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

        if (_mission != null)
        {
            // One row per job; rows are appended to the list on each AfterShow, and RecycleCom is
            // what empties it.
            for (int i = 0; i < _mission.JobCount; i++)
            {
                NormalTaskProcessItem patientItem = new NormalTaskProcessItem(UIComType.NormalPickPatientProcessItem, _processItemContent);
                _listProcessItem.Add(patientItem);

                patientItem.SetVisble(true);
            }

            RefreshTimeInfo();
            RefreshUnloadProcess();
            RefreshShipmentProcess();

            // Subscribed after the initial refreshes, so rows start correct and then follow the
            // mission's change events; the pick-patient event drives RefreshUnloadProcess.
            _mission.OnPickPatientProcessChangeEvent += RefreshUnloadProcess;
            _mission.OnShipmentProcessChangeEvent += RefreshShipmentProcess;
        }

        // Both this dialog's Update and the flash helper's Update are driven by TimerManager while
        // visible, and removed in AfterHide.
        TimerManager.Instance.UpdateDelegateEvent += Update;
        TimerManager.Instance.UpdateDelegateEvent += _flashTxtCountDown.Update;
    }

    public override void AfterHide()
    {
        base.AfterHide();

        if (_mission != null)
        {
            _mission.OnPickPatientProcessChangeEvent -= RefreshUnloadProcess;
            _mission.OnShipmentProcessChangeEvent -= RefreshShipmentProcess;
        }

        TimerManager.Instance.UpdateDelegateEvent -= Update;
        TimerManager.Instance.UpdateDelegateEvent -= _flashTxtCountDown.Update;
    }

    public override void Update()
    {
        base.Update();
        RefreshTimeInfo();
    }

    public void RefreshPickPatientProcess()
    {
        if (_mission == null)
        {
            return;
        }
    }

    public void RefreshShipmentProcess()
    {
        if (_mission == null)
        {
            return;
        }

        for (int i = 0; i < _listProcessItem.Count; i++)
        {
            // Rows with index below ShipmentCount show as finished, e.g. 4 rows and ShipmentCount
            // 2 mark rows 0 and 1 finished and rows 2 and 3 unfinished.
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

    public void RefreshUnloadProcess()
    {
        if (_mission == null)
        {
            return;
        }

        for (int i = 0; i < _listProcessItem.Count; i++)
        {
            // Uses PickPatientCount for the unload state, with the same index rule as shipments.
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

    private void RefreshTimeInfo()
    {
        if (_mission != null)
        {
            // CountDown is formatted with one decimal, e.g. 12.34 becomes "12.3", and placed into
            // language entry 1012001.
            _txtCountDown.text = LanguageManager.Instance.GetValueToFormat(1012001, _mission.CountDown.ToString("F1"));

            if (_mission.CountDown <= CHECK_FLASH_TIME)
            {
                _flashTxtCountDown.OpenFlash();
            }
            else
            {
                _flashTxtCountDown.CloseFlash();
            }

            // Remaining fraction of mission time, e.g. 45 left of 90 gives 0.5 and fills both bar
            // halves to half.
            float per = _mission.CountDown / _mission.Content.MissionTime;
            _imgBarleft.fillAmount = _imgBarRight.fillAmount = per;
        }
    }

    public override void RecycleCom()
    {
        base.RecycleCom();
        // Each row is recycled before the list is cleared, so the next show starts with no rows.
        for (int i = 0; i < _listProcessItem.Count; i++)
        {
            _listProcessItem[i].Recycle();
        }
        _listProcessItem.Clear();
    }

    public void ShowByAnim(NormalMission mission)
    {
        // The mission is stored even when already visible, so a second call swaps the mission
        // without replaying the in clip.
        _mission = mission;
        if (_isVisible == true)
        {
            return;
        }

        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    public void HideByAnim()
    {
        if (_isVisible == false)
        {
            return;
        }

        // Hide waits for OnHideAnimEnd, bound to the 1f point of the out clip in Init.
        _anim.Play(ANIM_NAME_OUT);
    }

    private void OnHideAnimEnd()
    {
        Hide();
    }
}
