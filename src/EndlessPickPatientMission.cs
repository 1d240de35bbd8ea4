/*
 * Runs the timed endless patient mission around a single EndlessPickPatientJob built in Init.
 * StartMission subscribes to added mission time and calls Shipment, which parks the vehicle and
 * plays the shipment mini game; the mini game's completion callback goes to DeliverGoods, which
 * starts the job. Each finished job raises OnJobFinishHandle, which returns to Shipment, so rounds
 * repeat until the countdown, ticking only in the Execute state, reaches zero and FailedMission
 * records the score. Rewards collect in a cache at each pickup and are applied on return to the
 * hospital.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessPickPatientMission : Mission
{ 
    public EndlessPickPatientMission.OnValueChangeEventHandle OnScoreChangeEvent;

    /// <summary>
    /// Set equal to CountDown in Init and again each time cached rewards are settled, so it tracks
    /// the last refilled total.
    /// </summary>
    public float CountDownUpperLimit;
    public float CountDown;

    [SerializeField]
    private int _score;

    public EndlessPickPatientJob Job;
    public bool IsNewRecord;

    /// <summary>
    /// Running totals from pickups not yet delivered to the hospital; SettleCacheRewardData applies
    /// them and zeroes them.
    /// </summary>
    private int _cacheScore;
    private int _cacheTime;
    private float _cacheDurablePercent;
    private bool _haveCacheDate;
    public bool HaveCacheDate
    {
        get
        {
            return _haveCacheDate;
        }
    }
    ShipmentConfigContent shipmentConfigContent;
    public int Score
    {
        get
        {
            return _score;
        }
        // Raises OnScoreChangeEvent on every assignment, including the Score = 0 in Init and
        // assignments of an unchanged value.
        set
        {
            _score = value;
            if (OnScoreChangeEvent != null)
            {
                OnScoreChangeEvent();
            }
        }
    }

    protected override void Init(int missionId)
    {
        base.Init(missionId);

        List<JobEndlessPickPatientContent> listEndlessPickPatientContent = new List<JobEndlessPickPatientContent>();
        // Every job detail must be of the endless type: the first other type logs an error and
        // returns before Job is built and before the countdown is set.
        for (int i = 0; i < Content.ListJobDetails.Count; i++)
        {
            if (Content.ListJobDetails[i].JobType== JobType.EndlessPickPatient)
            { 
                listEndlessPickPatientContent.Add(UtilsTools.FindJobEndlessPickPatientContent(Content.ListJobDetails[i].JobId));
            }
            else
            {
                Debug.LogError("配表出错！MissionId:" + missionId + "MissionType：MissionType.EndlessPickPatientMission 只能配置类型为JobType.EndlessPickPatient的任务");
                return;
            }
        }
        Job = EndlessPickPatientJob.BuildJob(listEndlessPickPatientContent, this);
        // The job is deployed once here so CurEndlessPickPatientContent already holds a content
        // when Shipment looks up its ShipmentGameId.
        Job.DeployJob();
        CountDown = Content.MissionTime;
        CountDownUpperLimit = CountDown;
        Score = 0;
    }

    public override void StartMission()
    {
        BaseSinglton<CollectPropManager>.Instance.OpenCollectProp(CollectPropType.Time);
        // Paired with the unsubscribe in DestroyMission.
        BaseSinglton<MissionManager>.Instance.AddMissionTimeEvent += AddMissionTime;
        Shipment();
    }

    private void Shipment()
    {
        BaseSinglton<BgmSounds>.Instance.PlayMissionBgm();
        UIManager.Instance.HideAllDialog();
        BaseSinglton<CitySimulation.VehicleManager>.Instance.StopCurVehicleToGearP();
        BaseSinglton<CitySimulation.VehicleManager>.Instance.FlameoutCurVehicle();
        BaseSinglton<CitySimulation.VehicleManager>.Instance.SetDriveState(DriveState.Mission);
        UIManager.Instance.HideAllDialog();
        BaseSinglton<TaskAimManager>.Instance.ClearAllTaskAim();
        BaseDialog<ShipmentDialog>.Instance.Show(true, 0);
        shipmentConfigContent = UtilsTools.FindShipmentConfigContent(Job.CurEndlessPickPatientContent.ShipmentGameId);
 
        // After one second the state becomes Execute, which starts the countdown in Update; the
        // callback does nothing if this object was destroyed, via Unity's null check, or the
        // mission already failed.
        TimerManager.Instance.AddDelayInvoke(1f,()=> {
            if (this == null || CurMissionState == MissionState.Failed)
            {
                return;
            }
            BaseDialog<EndlessPickPatientMissionInfoDialog>.Instance.ShowBindMission(this);
            CurMissionState = MissionState.Execute;
        });
        bool isPreview = true;
        // Enables vehicle impact only after the mini game completes, then moves on to
        // DeliverGoods.
        BaseDialog<ShipmentDialog>.Instance.StartMiniGame(shipmentConfigContent, ref isPreview, () =>
        { 
            BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleImpact.OpenImpact();
            DeliverGoods();
        });
    }

 
    private void DeliverGoods()
    {
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.OpenRender();
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.SetVisble(true);
        // All job handlers are removed before subscribing, so repeated rounds do not stack
        // OnJobFinishHandle.
        Job.RemoveAllEvent();
        Job.OnJobFinishEvent += OnJobFinishHandle;
        BaseDialog<ControlDialog>.Instance.Show();
        BaseDialog<TaskAimDialog>.Instance.Show();
        if (Job != null)
        {
            Job.StartJob();
        }
    }
     

    public override void FinishMission()
    {

    }
    public override void FailedMission(bool isTimeOut=true)
    {
        if (Job != null)
        {
            Job.BreakOffJob();
        }
        // Setting Failed stops the Update countdown, so the timeout path runs FailedMission once.
        CurMissionState = MissionState.Failed;
        Settle();
        UIManager.Instance.HideAllDialog();   
        BaseDialog<EndlessPickPatientSettleDialog>.Instance.ShowAndBindMission(this);
        BaseSinglton<CitySimulation.VehicleManager>.Instance.StopCurVehicleToGearP();
    }

    public override void DestroyMission()
    {
        base.DestroyMission();
        BaseSinglton<CollectPropManager>.Instance.CloseCollectProp(CollectPropType.Time);
        BaseSinglton<MissionManager>.Instance.AddMissionTimeEvent -= AddMissionTime;
        OnScoreChangeEvent = null;
        if (Job != null)
        {
            Job.DestroyJob();
        }
        Job = null;
        Destroy(gameObject);
    }

    public void OnJobFinishHandle()
    {
        Shipment();
    }

    public static EndlessPickPatientMission New(int missionId)
    {
        var script = new GameObject(typeof(EndlessPickPatientMission).ToString());
        EndlessPickPatientMission mission = script.AddComponent<EndlessPickPatientMission>();
        mission.Init(missionId);
        return mission;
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
                    // Example: CountDown 0.01 and deltaTime 0.02 give -0.01, clamped to 0, and
                    // FailedMission follows in the same frame.
                    CountDown -= Time.deltaTime;
                    if (CountDown < 0)
                    {
                        CountDown = 0;
                    }
                    if (CountDown<=0)
                    {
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
        if (Input.GetKeyDown(KeyCode.T))
        {
            CountDown = 3;
        }
    }

    public void CacheRewardData(JobEndlessPickPatientContent content)
    {
        // Sums across pickups until settled: two pickups with FinishScore 10 and 15 leave a cached
        // score of 25.
        _cacheScore += content.FinishScore;
        _cacheTime += content.TimeAward;
        _cacheDurablePercent += content.RewardDurablePercent;
        _haveCacheDate = true;
    }
    public void SettleCacheRewardData()
    {
        // Goes through the Score property, so score listeners are notified.
        Score += _cacheScore;
        CountDown += _cacheTime;
        // The new countdown becomes the upper limit.
        CountDownUpperLimit = CountDown;
        BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.VehicleImpact.AddDurableByPercent(_cacheDurablePercent);
        _cacheScore =0;
        _cacheTime =0;
        _cacheDurablePercent = 0;
        _haveCacheDate = false;
    }

    private void Settle()
    {
        int taskId =PlayerData.Instance.CurTaskId;
       
        // Checked before the save call below, so the comparison uses the record held before this
        // run.
        IsNewRecord= SaveDataManager.Instance.CheckRecordIsNewBest(taskId, Score);
        SaveDataManager.Instance.EndlessPickPatientTaskFinishSettle(taskId,Score);
    }

    public void AddMissionTime(float time)
    {
        CountDown += time;
    }

    public delegate void OnValueChangeEventHandle();

}
