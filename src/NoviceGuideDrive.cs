/*
 * Drives the driving part of the novice guide: it builds a prefab of trigger zones and
 * destinations, then for each guide state shows the right target, points the task arrow from the
 * current vehicle to it and replaces the on-screen task text. BuildNoviceGuideDrive loads the
 * prefab, attaches this component and calls Init, which caches the children and the current
 * vehicle data. NoviceGuideManager states then arrive through OpenGuideTrigger for the in-place
 * forward and back zones and through GuideAccordingToSort for the route destinations. Recycle
 * tears the guide down.
 */
using UnityEngine;

public class NoviceGuideDrive : MonoBehaviour
{
    /// <summary>
    /// Resource path of the guide prefab; the collider and destination names below are child object
    /// names looked up under it.
    /// </summary>
    public const string NoviceGuidePrefabPath = "Guide/NoviceGuideDrivePre";
    public const string MoveFoward_Collider_Name = "MoveForward";
    public const string MoveBack_Collider_Name = "MoveBack";
    public const string Turn_Collider_Name = "Turn";
    public const string Destination1 = "Destination1";
    public const string Destination2 = "CollectMoney";
    public const string Destination3 = "CollectRepir";
    public const string Destination4 = "Destination4";
    public const string Destination5 = "Destination5";


    private Transform RootTrans;
    private GameObject _goMoveForward;
    private GameObject _goMoveBack;
    private GameObject _goDestination1;
    private GameObject _goDestination2;
    private GameObject _goDestination3;
    private GameObject _goDestination4;
    private GameObject _goDestination5;

    private TaskArrowObj taskArrow;
    private VehicleData vehicleData;
    //目标 描述
    public TaskAim GuideDriveTaskAim;//驾驶描述任务
    public TaskAim GuideDriveTipsTaskAim;//驾驶操作任务

    /// <summary>
    /// The component is added at run time, so Init runs here before any other method can be called.
    /// </summary>
    public static NoviceGuideDrive BuildNoviceGuideDrive()
    {
        GameObject goPre = UtilsTools.LoadGameObject(NoviceGuideDrive.NoviceGuidePrefabPath);
        NoviceGuideDrive guideDrive = goPre.AddComponent<NoviceGuideDrive>();
        guideDrive.Init(guideDrive.transform);
        return guideDrive;
    }



    private void Init(Transform transParent)
    {
        RootTrans = transParent;
        // Find returns null for a missing child, so the prefab must contain InSitu/MoveForward,
        // InSitu/MoveBack and GoAround/Destination1, Destination4 and Destination5.
        _goMoveForward = RootTrans.Find("InSitu/" + NoviceGuideDrive.MoveFoward_Collider_Name).gameObject;
        _goMoveBack = RootTrans.Find("InSitu/" + NoviceGuideDrive.MoveBack_Collider_Name).gameObject;
        _goDestination1 = RootTrans.Find("GoAround/" + NoviceGuideDrive.Destination1).gameObject;
        _goDestination4 = RootTrans.Find("GoAround/" + NoviceGuideDrive.Destination4).gameObject;
        _goDestination5 = RootTrans.Find("GoAround/" + NoviceGuideDrive.Destination5).gameObject;
        // Destinations start hidden and are shown one at a time by GuideAccordingToSort;
        // destinations 2 and 3 are not taken from the prefab but spawned later.
        _goDestination1.SetActive(false);
        _goDestination4.SetActive(false);
        _goDestination5.SetActive(false);

        // The arrow and vehicle data are captured once, so navigation is always opened from the
        // vehicle that was current when the guide was built.
        taskArrow = TaskArrowObj.New();
        vehicleData = BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData;
    }

    //初始化碰撞区域
    public void OpenGuideTrigger(NoviceGuideManager.GuideDriveState driveState)
    {
        // Both zones are hidden first, so at most one is active; any state other than MoveForward
        // or MoveBack leaves both hidden.
        _goMoveForward.SetActive(false);
        _goMoveBack.SetActive(false);
        switch (driveState)
        {
            case NoviceGuideManager.GuideDriveState.MoveForward:
                _goMoveForward.SetActive(true);
                break;
            case NoviceGuideManager.GuideDriveState.MoveBack:
                _goMoveBack.SetActive(true);
                break;
            default:
                break;
        }
    }

    public void GuideAccordingToSort(NoviceGuideManager.GuideDriveState guideDriveState)
    {
        // Hiding all prefab destinations first leaves only the current one visible.
        _goDestination1.SetActive(false);
        _goDestination4.SetActive(false);
        _goDestination5.SetActive(false);

        switch (guideDriveState)
        {
            // Destination1 is the first route step, so it also shows the task aim dialog and
            // clears earlier aims before adding its own.
            case NoviceGuideManager.GuideDriveState.Destination1:
                BaseDialog<TaskAimDialog>.Instance.Show(true);
                BaseSinglton<TaskAimManager>.Instance.ClearAllTaskAim();
                _goDestination1.SetActive(true);
                taskArrow.TaskArrow.OpenNavigation(vehicleData, _goDestination1.transform);
                CreateTaskAim(LanguageManager.Instance.GetValue(5005001));
                // Each step ends by having NoviceGuideManager switch its colliders to the same
                // state.
                BaseSinglton<NoviceGuideManager>.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.Destination1);
                break;
            //收集金钱
            case NoviceGuideManager.GuideDriveState.Destination2:
                // Money and repair pickups are created through CollectPropManager at fixed
                // GameConfig positions, and these steps add a second tips line below the
                // description.
                _goDestination2 = BaseSinglton<CollectPropManager>.Instance.CreateNewCollectMoney(GameConfig.Collect_Money_Init_Pos);
                taskArrow.TaskArrow.OpenNavigation(vehicleData, _goDestination2.transform);
                CreateTaskAim(LanguageManager.Instance.GetValue(5005002), LanguageManager.Instance.GetValue(5005003));
                BaseSinglton<NoviceGuideManager>.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.Destination2);
                break;
            //收集修理
            case NoviceGuideManager.GuideDriveState.Destination3:
                _goDestination3 = BaseSinglton<CollectPropManager>.Instance.CreateNewCollectRepair(GameConfig.Collect_Repair_Init_Pos);
                taskArrow.TaskArrow.OpenNavigation(vehicleData, _goDestination3.transform);
                CreateTaskAim(LanguageManager.Instance.GetValue(5005004), LanguageManager.Instance.GetValue(5005005));
                BaseSinglton<NoviceGuideManager>.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.Destination3);
                break;
            case NoviceGuideManager.GuideDriveState.Destination4:
                _goDestination4.SetActive(true);
                taskArrow.TaskArrow.OpenNavigation(vehicleData, _goDestination4.transform);
                CreateTaskAim(LanguageManager.Instance.GetValue(5005006));
                BaseSinglton<NoviceGuideManager>.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.Destination4);
                break;
            case NoviceGuideManager.GuideDriveState.Destination5:
                _goDestination5.SetActive(true);
                taskArrow.TaskArrow.OpenNavigation(vehicleData, _goDestination5.transform);
                CreateTaskAim(LanguageManager.Instance.GetValue(5005007));
                BaseSinglton<NoviceGuideManager>.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.Destination5);
                break;
            default:
                break;
        }
    }
    //创建任务描述
    public void CreateTaskAim(string des, string tips = null)
    {
        // An earlier aim is marked done before being replaced unless it already is, so it ends
        // completed rather than open.
        if (GuideDriveTaskAim != null && GuideDriveTaskAim.CurAimState != TaskAim.TaskAimState.Done)
        {
            GuideDriveTaskAim.TaskAimDone();
        }
        GuideDriveTaskAim = BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(des);

        // The tips aim is closed the same way but replaced only when tips is given; with null tips
        // the field keeps its finished aim.
        if (GuideDriveTipsTaskAim != null && GuideDriveTipsTaskAim.CurAimState != TaskAim.TaskAimState.Done)
        {
            GuideDriveTipsTaskAim.TaskAimDone();
        }
        if (tips != null)
        {
            GuideDriveTipsTaskAim = BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(tips);
        }
    }

    public void Recycle()
    {


        // Returns the arrow to its pool, clears all task aims, hides their dialog and destroys the
        // whole prefab with its zones and destinations.
        taskArrow.CallPoolRecyle();
        BaseSinglton<TaskAimManager>.Instance.ClearAllTaskAim();
        BaseDialog<TaskAimDialog>.Instance.Hide();
        GameObject.Destroy(RootTrans.gameObject);
    }
}
