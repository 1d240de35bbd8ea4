/*
 * Runs one repeating pick-up-and-drop-off round for the endless patient mission, built from a
 * prefab by BuildJob. Init groups configured patient positions by ring-range key and binds the
 * pickup and hospital triggers. DeployJob picks the next job content whose score range contains
 * the mission score, picks a pickup point from one of that content's rings, then loads both into
 * the current fields and opens the pickup trigger. OnGetPatientDone hands the content's rewards to
 * the mission's cache and switches to the fixed hospital point, and OnBackHospital has the mission
 * apply the cached rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessPickPatientJob : BaseJob
{
    /// <summary>
    /// Init looks up the children ParkingEffect, HospitalEffect, GetPatientsTrigger and
    /// HospitalTrigger by name, so the prefab at this path must contain all four.
    /// </summary>
    private const string PREFAB_PATH = "JobPrefab/EndlessPickPatientsJob";

    public EndlessPickPatientGetTrigger GetTrigger;
    public EndlessPickPatientHospitalTrigger HospitalTrigger;
    public GameObject ParkingEffectObj;
    public GameObject HospitalParkEffectObj;

    /// <summary>
    /// Pickup point of the current round, also passed as the position to avoid when the next point
    /// is drawn, so two rounds in a row rarely share a point.
    /// </summary>
    public Vector3 CurPatinentPos;
    public JobEndlessPickPatientContent CurEndlessPickPatientContent;

    private EndlessPickPatientMission _belongMission;

    /// <summary>
    /// Keyed by ring range, each list holding every configured position with that key; filled once
    /// in Init.
    /// </summary>
    private Dictionary<int, List<Vector3>> _dicPatientPos = new Dictionary<int, List<Vector3>>();
    List<JobEndlessPickPatientContent> _listJobContent = new List<JobEndlessPickPatientContent>();
    /// <summary>
    /// Staged by RandomDeployJobNextJob and copied into the current fields only by
    /// LoadNextJobConfig, so the draw must run before the load.
    /// </summary>
    private JobEndlessPickPatientContent _nextPickPatientContent;
    private Vector3 _nextPatientPos;
    private static Vector3 START_POS = new Vector3(-115f, 0.2f, 253f);
    private static Vector3 START_EULER_ANGLE = Vector3.zero;
    /// <summary>
    /// Fixed drop-off point where the hospital trigger and the hospital effect are always placed.
    /// </summary>
    private static Vector3 HOSPITAL_POS = new Vector3(-309.9f, 0.132f, 463.22f);
    private static Vector3 HOSPITAL_ANGEL = new Vector3(0, -45, 0);


    public TaskArrowObj TaskArrowObj;
    public GameObject JobPrefab
    {
        get
        {
            return base.gameObject;
        }
    }
    public EndlessPickPatientMission BelongMission
    {
        get { return _belongMission; }
    }

    /// <summary>
    /// Order matters: LoadNextJobConfig only copies the staged values, so running it first would
    /// reload the previous round.
    /// </summary>
    public override void DeployJob()
    {
        RandomDeployJobNextJob();
        LoadNextJobConfig();
    }
    public override void StartJob()
    {
        JobPrefab.SetActive(true);
        GetTrigger.SetTriggerPos(CurPatinentPos);
        GetTrigger.OpenTrigger();
        GetTrigger.SetVisble(true);
        ShowParkEffect(CurPatinentPos);
        // A new arrow is taken on every StartJob call; DestroyJob recycles only the one held in
        // this field.
        TaskArrowObj = global::TaskArrowObj.New();
        TaskArrowObj.TaskArrow.OpenNavigation(BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData, GetTrigger.transform);
    }
    /// <summary>
    /// Raises the finish handlers first, then deploys the next round at once, which keeps the job
    /// going with no last round.
    /// </summary>
    public override void FinishJob()
    {
        InvokeOnFinishHandle();
        DeployJob();         
    }
    public override void FailedJob()
    {
        InvokeOnJobFailedHandle();
    }
    /// <summary>
    /// Only hides both triggers; effects, positions and cached rewards are left as they are.
    /// </summary>
    public override void BreakOffJob()
    {
        GetTrigger.SetVisble(false);
        HospitalTrigger.SetVisble(false);
    }
    public override void DestroyJob()
    {
        RemoveAllEvent();
        GetTrigger.SetVisble(false);
        HospitalTrigger.SetVisble(false);
        if (TaskArrowObj != null)
        {
            TaskArrowObj.TaskArrow.CloseNavigation();
            TaskArrowObj.CallPoolRecyle();
        }
        // Destroying the prefab object also removes this component, since BuildJob added it to
        // that object.
        Object.Destroy(JobPrefab);
    }

    /// <summary>
    /// The component is added to the freshly loaded prefab at runtime, and Init runs last so the
    /// triggers exist before the mission calls DeployJob.
    /// </summary>
    public static EndlessPickPatientJob BuildJob(List<JobEndlessPickPatientContent> listContents, EndlessPickPatientMission belongMission)
    {
        GameObject prefab = UtilsTools.LoadGameObject(PREFAB_PATH);
        var job = prefab.AddComponent<EndlessPickPatientJob>();
        job._belongMission = belongMission;
        job._listJobContent = listContents;
        job.JobType = JobType.EndlessPickPatient;
        job.Init();
        return job;
    }

    private void Init()
    {
        List<PatientPosContent> listPatientContents = ContentManager.Instance.DataToList<PatientPosContent>(ContentManager.Instance.DicPatientPosContents);
        for (int i = 0; i < listPatientContents.Count; i++)
        {
            AddPosToPatientDic(listPatientContents[i].AnnulusRange, listPatientContents[i].Pos);
        }
        // The prefab stays hidden until StartJob activates it.
        JobPrefab.SetActive(false);
        ParkingEffectObj = JobPrefab.transform.Find("ParkingEffect").gameObject;
        HospitalParkEffectObj = JobPrefab.transform.Find("HospitalEffect").gameObject;
        HideHospitalEffect();
        HideParkEffect();
        GetTrigger = EndlessPickPatientGetTrigger.BuildBind(this, transform.Find("GetPatientsTrigger").gameObject);
        GetTrigger.CloseTrigger();
        GetTrigger.SetVisble(false);
        HospitalTrigger = EndlessPickPatientHospitalTrigger.BuildBind(this, transform.Find("HospitalTrigger").gameObject);
        HospitalTrigger.CloseTrigger();
        HospitalTrigger.SetTriggerPos(HOSPITAL_POS);
        HospitalTrigger.SetVisble(false);
    }

    /// <summary>
    /// Duplicates are kept: two rows with range 3 give key 3 a list of two positions, so a repeated
    /// point is drawn twice as often.
    /// </summary>
    private void AddPosToPatientDic(int annulusRange, Vector3 pos)
    {
        if (_dicPatientPos.ContainsKey(annulusRange))
        {
            _dicPatientPos[annulusRange].Add(pos);
        }
        else
        {
            List<Vector3> listPos = new List<Vector3>();
            _dicPatientPos.Add(annulusRange, listPos);
            _dicPatientPos[annulusRange].Add(pos);
        }
    }
     
    private void RandomDeployJobNextJob()
    {
        int score = _belongMission.Score;
        List<JobEndlessPickPatientContent> listApply= new List<JobEndlessPickPatientContent>();
        for (int i = 0; i < _listJobContent.Count; i++)
        {
            // Both bounds are inclusive: with score 30, contents with ranges 0–50 and 20–40 both
            // qualify and one is picked at random, while 31–60 is skipped.
            if (score>= _listJobContent[i].ApplyScoreRangeMin&& score<= _listJobContent[i].ApplyScoreRangeMax)
            {
                listApply.Add(_listJobContent[i]);
            }
        }
        // When no content matches, the previously chosen content stays staged.
        if (listApply.Count>0)
        {
            int rd = Random.Range(0, listApply.Count);
            _nextPickPatientContent = listApply[rd];
        }

        _nextPatientPos= GetRandomPatientPos(CurPatinentPos, _nextPickPatientContent);
    }

    private Vector3 GetRandomPatientPos(Vector3 ignorePos,JobEndlessPickPatientContent content)
    {
        Vector3 newPos=Vector3.zero;
        // Two-step draw: a random ring key from the staged content's list, then a random position
        // within that ring's list.
        int rd = Random.Range(0, _nextPickPatientContent.PatientPosAnnulusRangeList.Count);
        int key = _nextPickPatientContent.PatientPosAnnulusRangeList[rd];
        List<Vector3> listPos = new List<Vector3>();
        if (_dicPatientPos.ContainsKey(key))
        {
            listPos = _dicPatientPos[key];
        }
        else
        {
            Debug.LogError("病人字典中不存在key:"+key+"查看无限接送病人工作配置是否出错，或者病人点不存在范围为："+key+"的病人");
        }
        // An empty or missing ring returns Vector3.zero as the pickup point.
        if (listPos.Count<1)
        {
            Debug.LogError("病人点配置表：PatientPos环形范围："+key+"包含的数据条目过低，需要大于2条");
            return newPos;
        }
        int curPosIndex = Random.Range(0, listPos.Count);
        newPos = listPos[curPosIndex];
        // Redraws until the point differs from ignorePos, using Unity's tolerance-based Vector3
        // equality; a ring with a single point skips the loop and can repeat the last point.
        while (newPos == ignorePos && listPos.Count > 1)
        {
            curPosIndex = Random.Range(0, listPos.Count);
            newPos = listPos[curPosIndex];
        }
        return newPos;

    }

    /// <summary>
    /// Resets the hospital side before reopening the pickup trigger, so only one of the two
    /// triggers is open at a time.
    /// </summary>
    private void LoadNextJobConfig()
    {
        CurPatinentPos = _nextPatientPos;
        CurEndlessPickPatientContent = _nextPickPatientContent;
        ShowParkEffect(CurPatinentPos);
 
        HospitalTrigger.CloseTrigger();
        HospitalTrigger.SetVisble(false);
        HideHospitalEffect();
        // The pickup trigger is reset before it is moved and reopened, so a trigger that already
        // fired can fire again at the new point.
        GetTrigger.ResetTrigger();
        GetTrigger.SetTriggerPos(CurPatinentPos);
        GetTrigger.OpenTrigger();
        GetTrigger.SetVisble(true);
        
    }
    /// <summary>
    /// Rewards are only cached here; score, time and durability change later, when OnBackHospital
    /// settles them.
    /// </summary>
    public void OnGetPatientDone()
    {
        _belongMission.CacheRewardData(CurEndlessPickPatientContent);
        GetTrigger.CloseTrigger();
        GetTrigger.SetVisble(false);
        HideParkEffect();
        HospitalTrigger.SetTriggerPos(HOSPITAL_POS);
        HospitalTrigger.OpenTrigger();
        HospitalTrigger.SetVisble(true);
        ShowHospitalEffect(HOSPITAL_POS);
    }

    public void OnBackHospital()
    {
        _belongMission.SettleCacheRewardData();
    }


    /// <summary>
    /// The effect is activated only if hidden, but moved on every call.
    /// </summary>
    private void ShowHospitalEffect(Vector3 pos)
    {
        if (!HospitalParkEffectObj.activeSelf)
        {
            HospitalParkEffectObj.SetActive(true);
        }
        HospitalParkEffectObj.transform.position = pos;
    }
    private void HideHospitalEffect()
    {
        HospitalParkEffectObj.SetActive(false);
    }

    private void ShowParkEffect(Vector3 pos)
    {
        if (!ParkingEffectObj.activeSelf)
        {
            ParkingEffectObj.SetActive(true);
        }
        ParkingEffectObj.transform.position = pos;
    }
    private void HideParkEffect()
    {
        ParkingEffectObj.SetActive(false);
    }

}
