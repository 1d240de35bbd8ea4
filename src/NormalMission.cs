/*
 * Runs a timed delivery mission as a MonoBehaviour. Init builds one DeliverySystemJob per
 * configured job, and each job then cycles through loading in the shipment mini game, driving to
 * the patient and driving back to the shipment station. Job callbacks advance the loaded and
 * delivered counters, which raise the progress events, and then move on to the next job or finish
 * the mission. Update adds to the elapsed time while the state is Execute and, outside guide mode,
 * counts down to failure. The first timeout may offer a recommend or extra time dialog instead of
 * failing. Create the mission with New, which calls Init, and then call StartMission.
 */
using UnityEngine;
using System.Collections.Generic;
using CitySimulation;

/// <summary>
/// 普通(限时)配送任务: 按任务配置的工作依次装货、送货、返回物流站
/// </summary>
public class NormalMission : Mission
{
    //看视频获得的额外时间(秒)
    private const float EXTRA_TIME = 30f;

    /// <summary>
    /// Raised after every assignment to PickPatientCount, even an unchanged value; DestroyMission
    /// clears it.
    /// </summary>
    public NormalMission.OnProcessChangeEventHandle OnPickPatientProcessChangeEvent;
    public NormalMission.OnProcessChangeEventHandle OnShipmentProcessChangeEvent;

    /// <summary>
    /// Remaining seconds. It starts at MissionTime, is clamped at 0 in Update and grows by
    /// EXTRA_TIME after a watched video.
    /// </summary>
    public float CountDown;

    /// <summary>
    /// Jobs in config order; _curJobIndex points into this list and CurJob is the entry at that
    /// index.
    /// </summary>
    public List<DeliverySystemJob> ListJob = new List<DeliverySystemJob>();
    public DeliverySystemJob CurJob;
    /// <summary>
    /// Set in FinishMission by comparing CurRecord with the best time stored for the current task.
    /// </summary>
    public bool IsNewRecord;

    private int _curJobIndex;
    private int _pickPatientCount;
    private int _shipmentCount;
    //任务用时(秒)
    private float _useTime;
    //引导任务不会超时失败
    private bool _isGuideMode;
    //货物已装车, 正送往病人点
    private bool _isDelivering;

    public int JobCount
    {
        get
        {
            return ListJob.Count;
        }
    }

    //已送达(卸货)的工作数
    public int PickPatientCount
    {
        get
        {
            return _pickPatientCount;
        }
        private set
        {
            // The value is one-based, so delivering job index 0 sets it to 1.
            _pickPatientCount = value;
            if (OnPickPatientProcessChangeEvent != null)
            {
                OnPickPatientProcessChangeEvent();
            }
        }
    }

    //已装货的工作数
    public int ShipmentCount
    {
        get
        {
            return _shipmentCount;
        }
        private set
        {
            // It can also go down: an elite cargo drop resets it to the current index.
            _shipmentCount = value;
            if (OnShipmentProcessChangeEvent != null)
            {
                OnShipmentProcessChangeEvent();
            }
        }
    }

    //本次用时 单位：秒
    public int CurRecord
    {
        get
        {
            // Rounded up, so 12.1 seconds of use becomes a record of 13.
            return Mathf.CeilToInt(_useTime);
        }
    }

    protected override void Init(int missionId)
    {
        base.Init(missionId);

        for (int i = 0; i < Content.ListJobDetails.Count; i++)
        {
            if (Content.ListJobDetails[i].JobType == JobType.DeliverSystem)
            {
                // Every job is built, deployed and subscribed at once, but only CurJob is started
                // later.
                DeliverySystemJob job = DeliverySystemJob.BuildJob(UtilsTools.FindJobPickPatientContent(Content.ListJobDetails[i].JobId));
                job.DeployJob();
                job.OnGetPatientEvent += OnGetPatientHandle;
                job.OnJobFinishEvent += OnJobFinishHandle;
                ListJob.Add(job);
            }
            else
            {
                // Any other job type logs an error and returns before CurJob, CountDown and the
                // base callbacks are set.
                Debug.LogError("配表出错！MissionId:" + missionId + "MissionType：MissionType.NormalPickPatientMission 只能配置类型为JobType.DeliverSystem的任务");
                return;
            }
        }
        _curJobIndex = 0;
        // With an empty job list this indexing throws.
        CurJob = ListJob[_curJobIndex];
        CountDown = Content.MissionTime;
        // These base hooks route the extra time video reward and the elite cargo drop signal into
        // this class.
        OnExtraTime = AddExtraTime;
        OnEliteLevelFail = OnEliteLevelFailHandle;
    }

    public override void StartMission()
    {
        // The first load of job 0 starts with an empty truck.
        Shipment(true);
    }

    //装货 isNextJob为false时保留车上的货物重新装货
    private void Shipment(bool isNextJob)
    {
        // Parks the car with the engine off in mission drive state and clears all target markers
        // before the loading dialog opens.
        _isDelivering = false;
        BaseSinglton<BgmSounds>.Instance.PlayMissionBgm();
        UIManager.Instance.HideAllDialog();
        BaseSinglton<VehicleManager>.Instance.StopCurVehicleToGearP();
        BaseSinglton<VehicleManager>.Instance.FlameoutCurVehicle();
        BaseSinglton<VehicleManager>.Instance.SetDriveState(DriveState.Mission);
        BaseSinglton<TaskAimManager>.Instance.ClearAllTaskAim();
        BaseDialog<ShipmentDialog>.Instance.Show(true, 0);
        ShipmentConfigContent shipmentConfigContent = UtilsTools.FindShipmentConfigContent(CurJob.ShipmentGameId);

        // The info dialog appears one second later. The first time, this also moves Init to
        // Execute, which starts the timer in Update; later loads keep the current state.
        TimerManager.Instance.AddDelayInvoke(1f, () =>
        {
            // The delayed call returns early if the mission object has already been destroyed.
            if (this == null)
            {
                return;
            }
            BaseDialog<NormalPickPatientMissionInfoDialog>.Instance.ShowByAnim(this);
            if (CurMissionState == MissionState.Init)
            {
                CurMissionState = MissionState.Execute;
            }
        });
        // OnShipmentComplete is the callback the mini game invokes when loading is done.
        BaseDialog<ShipmentDialog>.Instance.StartMiniGame(shipmentConfigContent, ref isNextJob, OnShipmentComplete);
    }

    private void OnShipmentComplete()
    {
        // Finishing the load for job index 1 sets ShipmentCount to 2.
        ShipmentCount = _curJobIndex + 1;
        BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.OpenImpact();
        DeliverGoods();
    }

    private void DeliverGoods()
    {
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.OpenRender();
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.SetVisble(true);
        BaseDialog<ControlDialog>.Instance.Show();
        BaseDialog<TaskAimDialog>.Instance.Show();
        BaseDialog<NormalPickPatientMissionInfoDialog>.Instance.ShowProcess();
        // While _isDelivering is set, an elite cargo drop is honored.
        _isDelivering = true;
        CurJob.StartJob();
    }

    //货物送达
    private void OnGetPatientHandle()
    {
        // Once the patient is reached, delivering ends, so a drop on the way back is ignored.
        _isDelivering = false;
        PickPatientCount = _curJobIndex + 1;
    }

    //回到物流站
    private void OnJobFinishHandle()
    {
        CurJob.JobPrefab.SetActive(false);
        // A dropped load sends the same job back to loading with isNextJob false and does not
        // advance the index.
        if (CurJob.IsReloadCargo)
        {
            //精英关卡掉了货, 回物流站重新装货
            CurJob.TaskAimCargoDropDone();
            CurJob.IsReloadCargo = false;
            Shipment(false);
            return;
        }

        // With 3 jobs, finishing index 2 raises the index to 3, which ends the mission.
        _curJobIndex++;
        if (_curJobIndex < ListJob.Count)
        {
            CurJob = ListJob[_curJobIndex];
            Shipment(true);
        }
        else
        {
            FinishMission();
        }
    }

    //精英关卡: 送货途中货物掉出车斗
    private void OnEliteLevelFailHandle()
    {
        // A drop counts only while the mission runs, the cargo is in transit and no reload is
        // pending, so a single drop is handled once.
        if (CurMissionState != MissionState.Execute || !_isDelivering || CurJob.IsReloadCargo)
        {
            return;
        }
        // Rolls the loaded counter back by one; on job index 1 it goes from 2 to 1.
        ShipmentCount = _curJobIndex;
        CurJob.EliteModeCargoDrop();
    }

    //看完视频加时继续
    private void AddExtraTime()
    {
        CountDown += EXTRA_TIME;
        // Back in Execute, Update resumes the countdown; a CountDown clamped at 0 becomes 30.
        CurMissionState = MissionState.Execute;
    }

    public override void FinishMission()
    {
        CurMissionState = MissionState.Finish;
        _isDelivering = false;
        CurJob.BreakOffJob();

        // The record is checked before settling, so IsNewRecord compares against the best time
        // stored before this run.
        int taskId = PlayerData.Instance.CurTaskId;
        IsNewRecord = SaveDataManager.Instance.CheckRecordIsNewBest(taskId, CurRecord);
        SaveDataManager.Instance.NromalTaskFinishSettle(taskId, CurRecord);

        UIManager.Instance.HideAllDialog();
        BaseDialog<NormalPickPatientSettleDialog>.Instance.ShowAndBindMission(this, 0);
        BaseSinglton<VehicleManager>.Instance.StopCurVehicleToGearP();
    }

    public override void FailedMission(bool isTimeOut = true)
    {
        CurMissionState = MissionState.Failed;
        BaseSinglton<VehicleManager>.Instance.StopCurVehicleToGearP();

        //第一次超时: 轮流弹出加时或推荐车辆窗口
        MissionManager missionManager = BaseSinglton<MissionManager>.Instance;
        // An offer is made only on a timeout while MissionManager.IsFirstFail is set, and the flag
        // is cleared here.
        if (isTimeOut && missionManager.IsFirstFail)
        {
            missionManager.IsFirstFail = false;
            bool canExtraTime = PlayerPrefsTools.ExtraTimeCount > 0 && BaseDialog<NormalPickPatientExtraTimeDialog>.Instance.HasWatchAdTimes;
            // A recommend needs a daily count, a remaining recommend video and the vehicle whose
            // id is one above the current one in the saved vehicle list.
            bool canRecommend = PlayerPrefsTools.RecommendCount > 0 && PlayerPrefsTools.HaveVideoTime(LimitButton.LimitButtonType.Recommend)
                && SaveDataManager.Instance.GetVehicleIdList().Contains(BaseSinglton<VehicleManager>.Instance.CurVehicleData.VehicleId + 1);
            // When both offers are possible, IsRecommend alternates them: showing a recommend sets
            // it false and showing extra time sets it true.
            if (canRecommend && (missionManager.IsRecommend || !canExtraTime))
            {
                missionManager.IsRecommend = false;
                BaseDialog<NormalPickPatientRecommendDialog>.Instance.ShowByAnim();
                return;
            }
            // In both offer branches the job keeps running, and the state stays Failed until
            // AddExtraTime sets Execute.
            if (canExtraTime)
            {
                missionManager.IsRecommend = true;
                BaseDialog<NormalPickPatientExtraTimeDialog>.Instance.ShowByAnim();
                return;
            }
        }

        // With no offer, the job is broken off and the failed dialog is shown.
        _isDelivering = false;
        CurJob.BreakOffJob();
        UIManager.Instance.HideAllDialog();
        BaseDialog<NormalPickPatientFailedDialog>.Instance.ShowByAnim();
    }

    public override void DestroyMission()
    {
        base.DestroyMission();
        OnPickPatientProcessChangeEvent = null;
        OnShipmentProcessChangeEvent = null;
        OnExtraTime = null;
        OnEliteLevelFail = null;
        // Each job is destroyed before the list is cleared and the mission GameObject is
        // destroyed.
        for (int i = 0; i < ListJob.Count; i++)
        {
            ListJob[i].DestroyJob();
        }
        ListJob.Clear();
        CurJob = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Creates a GameObject named after the type, adds this component and initializes it with the
    /// mission id.
    /// </summary>
    public static NormalMission New(int missionId)
    {
        var script = new GameObject(typeof(NormalMission).ToString());
        NormalMission mission = script.AddComponent<NormalMission>();
        mission.Init(missionId);
        return mission;
    }

    /// <summary>
    /// 新手引导任务
    /// </summary>
    public void SetToGuideMode()
    {
        // Guide mode still adds to _useTime but skips the countdown, so the mission cannot time
        // out.
        _isGuideMode = true;
    }

    private void Update()
    {
        switch (CurMissionState)
        {
            case MissionState.Init:
                {
                    break;
                }
            case MissionState.Execute:
                {
                    // Elapsed time grows only in Execute, guide mode included.
                    _useTime += Time.deltaTime;
                    if (_isGuideMode)
                    {
                        break;
                    }
                    CountDown -= Time.deltaTime;
                    // The clamp keeps CountDown from going negative.
                    if (CountDown < 0)
                    {
                        CountDown = 0;
                    }
                    if (CountDown <= 0)
                    {
                        // FailedMission sets the state to Failed, so this branch runs once per
                        // timeout.
                        FailedMission();
                    }
                    break;
                }
            case MissionState.Finish:
                {
                    break;
                }
            case MissionState.Failed:
                {
                    break;
                }
        }
    }

    public delegate void OnProcessChangeEventHandle();
}
