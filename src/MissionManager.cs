/*
 * Persistent singleton that creates, starts, restarts and destroys the current mission.
 * CreateMission reserves a loading point, destroys any existing mission, and builds a normal or
 * endless mission from the configured mission type. StartCurMission defers the start until that
 * loading point completes. EnterMission ties this to a saved task by setting the current task,
 * creating and starting its mission, and recording entry. Mission time bonuses go through
 * InvokeAddMissionTimeEvent to the subscribed mission.
 */
using UnityEngine;

public class MissionManager : BaseSinglton<MissionManager>
{
    private bool _isFirstFail;
    private bool _isRecommend;

    public bool IsFirstFail { get
        {
            return _isFirstFail;
        }
        set
        {
            _isFirstFail = value;
        }
    }
    public bool IsRecommend
    {
        get
        {
            return _isRecommend;
        }
        set
        {
            _isRecommend = value;
        }
    }
    private ChooseVehicleDialog.PlayMode playMode;
    /// <summary>
    /// Saved only when a normal mission is created; RecoverAICarFlow writes this value back to
    /// player prefs.
    /// </summary>
    private float _AICarFlow;
    public void RecoverAICarFlow()
    {
        PlayerPrefsTools.SetTrafficFlow(_AICarFlow);
    }
    private bool _isEliteLevel;
    public bool IsEliteLevel
    {
        get
        {
            return _isEliteLevel;
        }
    }



    private int _curMissionId;
    public Mission CurMission;
    public MissionType CurMissionType
    {
        get
        {
            if (CurMission == null)
            {
                return MissionType.None;
            }
            return CurMission.Content.MissionType;
        }
    }
    public LoadingPoint CurLoadingPoint;
 

    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }
    public override void Build()
    {

    }
     
    public void CreateMission(int missionId)
    {
        // The loading point reserved here is the one StartCurMission waits on before starting the
        // mission.
        CurLoadingPoint = BaseDialog<LoadingResDialog>.Instance.PaddingLodingPoint();
        if (CurMission != null)
        {
            DestroyCurMission();
        }
        if (!FirstIn.IsFirstIn)
        {
            // The interstitial is shown only when this is not the first run, none has been shown
            // yet and every guide is complete, and the flag is saved so the ad is not shown again.
            if(!PlayerPrefsTools.IsShowInterstitial&& GameConfig.IsCompleteAllGuide)
            {
                AlneNorAdManager.Instance.ShowInterstitial("interstitial");
                PlayerPrefsTools.SetIsShowShowInterstitial(true);
            }
            
        }
        MissionContent content = UtilsTools.FindMissionContent(missionId);
        switch (content.MissionType)
        {
            // None and unlisted types build nothing, so CurMission stays null if an earlier
            // mission was just destroyed.
            case MissionType.None:
                break;
            case MissionType.NormalPickPatientMission:
                playMode = ChooseVehicleDialog.PlayMode.Level;
                CreateNormalMission(missionId);
                break; 
            case MissionType.EndlessPickPatientMission:
                playMode = ChooseVehicleDialog.PlayMode.Endless;
                CreateEndlessPickPatientMission(missionId);
                break; 
        }
    }
    private void CreateNormalMission(int missionId)
    {
        _curMissionId = missionId;
        _AICarFlow = PlayerPrefsTools.TrafficFlow;
        RefreshMissionTraffic();
        _isEliteLevel = false;
        // Example: 1004 and 1008 are elite, while 1000 (excluded) and 1005 are not.
        if (missionId % 4 == 0&& missionId!=1000)
            _isEliteLevel = true;
        CurMission = NormalMission.New(missionId);
    }
    private void CreateEndlessPickPatientMission(int missionId)
    {
        _curMissionId = missionId;
        CurMission = EndlessPickPatientMission.New(missionId);
    }


    public void RefreshMissionTraffic()
    {
        //1003任务之后才开放中ai车辆密度变高，前两个任务减低缓慢ai车辆密度
        if (_curMissionId < 1004)
        {
            BaseSinglton<RoadCenter>.Instance.TempChangeTrafficFlow(0);
        }
        else
        {
            BaseSinglton<RoadCenter>.Instance.RefreshToDataTrafficFlow();
        }
    }

    public void StartCurMission()
    {
        if (CurMission != null)
        {
            // The mission starts only once the loading point completes.
            CurLoadingPoint.CompeletePoint(() =>
            {
                CurMission.StartMission();
            });
        }
    }
    public void DestroyCurMission()
    {
        // The shipment mini game is exited before the mission is destroyed; callers must make sure
        // CurMission is not null.
        BaseDialog<ShipmentDialog>.Instance.ExitMiniGame();
        CurMission.DestroyMission();
        CurMission = null;
    }


    public delegate void MissionFloatEventHandle(float value);
    /// <summary>
    /// Endless missions subscribe on start and unsubscribe on destroy.
    /// </summary>
    public event MissionFloatEventHandle AddMissionTimeEvent;
    public delegate void MissionVoidEventHandle();


    /// <summary>
    /// 点击标题选择任务
    /// </summary>
    /// <param name="taskId"></param>
    public void EnterMission(int taskId)
    {  
        TaskInfo taskInfo = SaveDataManager.Instance.GetTaskInfo(taskId);
        TaskContent taskContent = taskInfo.Content;
        // The current task is set before the mission is created, and the mission reads it when it
        // settles its score.
        PlayerData.Instance.SetCurTask(taskInfo.TaskId);
        BaseSinglton<MissionManager>.Instance.CreateMission(taskContent.MissionId);
        PlayerData.Instance.CityConfig.RecoverImpactItem();
        BaseSinglton<MissionManager>.Instance.StartCurMission();
        // The start runs later, in the loading point callback, so these saves run before the
        // mission actually starts.
        BaseSinglton<CitySimulation.VehicleManager>.Instance.SaveCurVehicleDurableInfo();
        SaveDataManager.Instance.EnterTask(taskInfo.TaskId);
    } 

    /// <summary>
    /// 从失败界面点击重新开始
    /// </summary>
    public void ReStartCurMission()
    {
       
        if (CurMission != null)
        {
            // Does nothing without a current mission; otherwise stops the vehicle, destroys the
            // mission and re-enters the same task id.
            BaseSinglton<CitySimulation.VehicleManager>.Instance.StopCurVehicleToGearP();
            DestroyCurMission();
            EnterMission(PlayerData.Instance.CurTaskId); 
        }
    }
    /// <summary>
    /// 从失败界面点击放弃任务
    /// </summary>
    public void RenounceMission()
    {
        
        UtilsTools.MissionBackMainMenu(true, 100, false);
    }
    /// <summary>
    /// 引导任务点击
    /// </summary>
    public void EnterGuideMission()
    {
        // Always task 1001, and the cast below requires its mission to be a NormalMission.
        TaskInfo taskInfo = SaveDataManager.Instance.GetTaskInfo(1001);
        TaskContent taskContent = taskInfo.Content;
        PlayerData.Instance.SetCurTask(taskInfo.TaskId);
        CreateMission(taskContent.MissionId);
        PlayerData.Instance.CityConfig.RecoverImpactItem();
        StartCurMission();
        (CurMission as NormalMission).SetToGuideMode();
        SaveDataManager.Instance.EnterTask(taskInfo.TaskId);
    }
      
    public void InvokeAddMissionTimeEvent(float time)
    {
        if (AddMissionTimeEvent != null)
        {
            AddMissionTimeEvent(time);
        }
    }
}
