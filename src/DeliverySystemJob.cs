/*
 * Runs one delivery job built from a JobPickPatientContent. BuildJob loads the prefab and adds
 * this component; Init then finds the effect objects and the two triggers under the prefab and
 * hides them all. DeployJob places the triggers, and StartJob activates the prefab and enters the
 * pickup step, which shows the pickup trigger, the parking effect, a task aim and a navigation
 * arrow. ChangeStepToBackShipment or EliteModeCargoDrop then switch to the finish step, moving the
 * finish trigger and the hospital effect to the finish position and pointing a new arrow there.
 * DestroyJob tears down the triggers, the arrow and the prefab.
 */
using CitySimulation;
using UnityEngine;

[System.Serializable]
public class DeliverySystemJob : BaseJob
{
	public delegate void OnGetPatientEventHandle();
	public event OnGetPatientEventHandle OnGetPatientEvent;

	public delegate void OnCargoDropEventHandle();
	public event OnGetPatientEventHandle OnCargoDropEvent;

	public delegate void OnBackToShipmentEventHandle();
	public OnBackToShipmentEventHandle OnBackToShipmentEvent;

	/// <summary>
	/// Paths are relative to the prefab root and resolved with Transform.Find in Init; a missing
	/// child returns null, so the following .gameObject access throws.
	/// </summary>
	private const string PARKING_EFFECT_PATH = "ParkingEffect/Parking_Cir";
	private const string HOSPITAL_EFFECT_PATH = "HospitalEffect/Parking_Cir";

	/// <summary>
	/// Set only by BuildJob, and every position and flag property below reads through it, so a
	/// component added any other way has no content.
	/// </summary>
	private JobPickPatientContent _content;

	private const string GET_PATIENTS_TRIGGER_PATH = "GetPatientsTrigger";
	private const string FINISH_TRIGGER_PATH = "FinishTrigger";
	//接受病人的触发区域
	public DeliverJobGetTrigger GetTrigger;

	//回到物流站的完成区域
	public PickPatientsJobFinishTrigger FinishTrigger;
	//停车区域特效
	public GameObject ParkingEffectObj;
	//停车区域特效(复用)
	public GameObject HospitalEffectObj;
	// 当前针对的任务标识 - 接受病人
	public TaskAim TaskAimGetPatient;
	// 当前针对的任务标识 - 返回物流站
	public TaskAim TaskAimBackCompeletePos;
	// 当前针对的任务标识 - 货物投放区域
	public TaskAim TaskAimCargoDrop;

	public TaskArrowObj TaskArrowObj;

	public GameObject JobPrefab { get { return this.gameObject; } }
	public Vector3 StartPosition { get { return this._content.StartPos; } }
	public Vector3 StartRotation { get { return this._content.StartRotation; } }
	public bool StartPosIsVisble { get { return this._content.StartPosIsVisble; } }
	public Vector3 GetPosition { get { return this._content.PatientPos; } }
	public Vector3 FinishPosition { get { return this._content.CompletePos; } }
	public bool CompeletePosIsVisble { get { return this._content.CompeletePosIsVisble; } }
	public int ShipmentGameId { get { return this._content.ShipmentMiniGameId; } }
	public JobPickPatientContent JobContent { get { return this._content; } }

	/// <summary>
	/// Latch that lets EliteModeCargoDrop run once; nothing in this class clears it.
	/// </summary>
	public bool IsReloadCargo;
	public static DeliverySystemJob BuildJob(JobPickPatientContent jobContent)
	{
		// The prefab instance becomes this job's own GameObject, which JobPrefab returns.
		GameObject jobGo = UtilsTools.LoadGameObject(jobContent.JobPrefabPath);
		DeliverySystemJob job = jobGo.AddComponent<DeliverySystemJob>();
		job._content = jobContent;
		job.JobType = global::JobType.DeliverSystem;
		job.Init();
		return job;
	}

	private void Init()
	{
		this.JobPrefab.SetActive(false);
		// Appends the content Id to the loaded name, e.g. "Job" with Id 7 becomes "Job7".
		this.JobPrefab.name += this._content.Id;

        this.ParkingEffectObj = JobPrefab.transform.Find(PARKING_EFFECT_PATH).gameObject;
        this.ParkingEffectObj.SetActive(false);

		this.HospitalEffectObj = JobPrefab.transform.Find(HOSPITAL_EFFECT_PATH).gameObject;
		this.HospitalEffectObj.SetActive(false);

		this.GetTrigger = DeliverJobGetTrigger.BuildBind(this, this.JobPrefab.transform.Find(GET_PATIENTS_TRIGGER_PATH).gameObject);

		this.FinishTrigger = PickPatientsJobFinishTrigger.BuildBind(this, this.JobPrefab.transform.Find(FINISH_TRIGGER_PATH).gameObject);

		this.GetTrigger.SetVisble(false);
		this.FinishTrigger.SetVisble(false);
	}

	public override void DeployJob()
	{
		this.GetTrigger.transform.position = this.GetPosition;
		// When the completion point is hidden, the finish trigger sits on the patient position, so
		// the job can end where the pickup happened.
		if (this.CompeletePosIsVisble)
		{
			this.FinishTrigger.transform.position = this.FinishPosition;
		}
		else
		{
			this.FinishTrigger.transform.position = this.GetPosition;
		}

		// Both colliders stay closed after deployment; only the step methods open them.
		this.GetTrigger.CloseTrigger();
		this.FinishTrigger.CloseTrigger();
	}

    #region State_Control
    public override void StartJob()
	{
		this.JobPrefab.SetActive(true);

		//任务是自由出发点则将镜头转到开始点
		if (this.StartPosIsVisble)
		{
			// The camera is reset only for jobs whose start point is free.
			BaseSinglton<CameraManager>.Instance.CameraFollowDrive.ResetCameraPosToLookVehicle();
		}
		this.ChangeStepToGetPatient();		
	}

	public override void FinishJob()
	{
		// Both branches raise the finish handlers; they differ only in whether the return task aim
		// or the hospital effect is cleared first.
		if (this.CompeletePosIsVisble)
		{
			this.TaskAimBackCompeletePosDone();
			this.InvokeOnFinishHandle();
		}
		else
		{
			this.HideHospitalEffect();
			this.InvokeOnFinishHandle();
		}
	}

	public override void FailedJob()
	{
		this.InvokeOnJobFailedHandle();
	}

	public override void BreakOffJob()
	{
		// Leaves the shipment mini game and hides both triggers, but the arrow and the task aims
		// are left as they are.
		BaseDialog<ShipmentDialog>.Instance.ExitMiniGame();
		this.GetTrigger.SetVisble(false);
		this.FinishTrigger.SetVisble(false);
	}

	public override void DestroyJob()
	{
		this.RemoveAllEvent();
		this.GetTrigger.SetVisble(false);
		this.FinishTrigger.SetVisble(false);
		// The arrow exists only once a step has started, so it can still be null here.
		if (this.TaskArrowObj != null)
		{
			this.TaskArrowObj.TaskArrow.CloseNavigation();
			this.TaskArrowObj.CallPoolRecyle();
		}

		// JobPrefab is this.gameObject, so the whole job is destroyed after its own cleanup; the
		// base DestroyJob is not called.
		Destroy(this.JobPrefab);
	}

	public void SetParkEffectPos(Vector3 pos)
	{
		this.ParkingEffectObj.SetActive(true);
		this.ParkingEffectObj.transform.position = pos;
	}

	public void HideParkEffect()
	{
		this.ParkingEffectObj.SetActive(false);
	}

	public void SetHospitalEffectPos(Vector3 pos)
	{
		this.HospitalEffectObj.SetActive(true);
		this.HospitalEffectObj.transform.position = pos;
	}

	public void HideHospitalEffect()
	{
		this.HospitalEffectObj.SetActive(false);
	}
    #endregion

    #region Stage_Control

    //切换状态 -> 接病人
    public void ChangeStepToGetPatient()
	{
		this.GetTrigger.SetVisble(true);
		this.GetTrigger.OpenTrigger();

		this.SetParkEffectPos(this.GetPosition);
		this.HideHospitalEffect();

        OpenTaskAimGetPatient();

		// A fresh pooled arrow is taken on each call and guides toward the pickup trigger.
		this.TaskArrowObj = global::TaskArrowObj.New();
		this.TaskArrowObj.TaskArrow.OpenNavigation(BaseSinglton<VehicleManager>.Instance.CurVehicleData, this.GetTrigger.transform);
	}

	//切换状态 -> 送到医院
	public void ChangeStepToBackShipment()
	{
		// Subscribers hear of the pickup before any visual switch is made.
		if (this.OnGetPatientEvent != null)
		{
			this.OnGetPatientEvent();
		}

		this.TaskAimGetPatientDone();

		// Moved again here because DeployJob may have placed it on the patient position.
		this.FinishTrigger.transform.position = this.FinishPosition;

		this.OpenTaskAimBackCompeletePos();

		this.HideParkEffect();

		this.SetHospitalEffectPos(this.FinishPosition);

		this.TaskArrowObj = global::TaskArrowObj.New();
		this.TaskArrowObj.TaskArrow.OpenNavigation(BaseSinglton<VehicleManager>.Instance.CurVehicleData, this.FinishTrigger.transform);

		this.GetTrigger.SetVisble(false);
		this.GetTrigger.CloseTrigger();
		
		this.FinishTrigger.SetVisble(true);
		this.FinishTrigger.OpenTrigger();
	}

	//送到投放区域
	public void EliteModeCargoDrop()
	{
		// A repeat call returns at once, so subscribers and the arrow swap run only the first
		// time.
		if (this.IsReloadCargo)
		{
			return;
		}
		this.IsReloadCargo = true;
		if (this.OnCargoDropEvent != null)
		{
			this.OnCargoDropEvent();
		}

		this.TaskAimGetPatientDone();

		this.OpenTaskAimCargoDrop();
		this.FinishTrigger.transform.position = this.FinishPosition;

		this.HideParkEffect();

		this.SetHospitalEffectPos(this.FinishPosition);

		// This step expects an arrow from the pickup step; it is closed and returned to the pool
		// before a replacement points at the finish trigger.
		this.TaskArrowObj.TaskArrow.CloseNavigation();
		this.TaskArrowObj.Recyle();
		this.TaskArrowObj.CallPoolRecyle();

		this.TaskArrowObj = global::TaskArrowObj.New();
		this.TaskArrowObj.TaskArrow.OpenNavigation(BaseSinglton<VehicleManager>.Instance.CurVehicleData, this.FinishTrigger.transform);

		this.GetTrigger.SetVisble(false);
		this.GetTrigger.CloseTrigger();

		this.FinishTrigger.SetVisble(true);
		this.FinishTrigger.OpenTrigger();
	}
    #endregion

    #region Task_Aims_Control

	//显示目标标识（接受病人）
	private void OpenTaskAimGetPatient()
	{
		// The aim text id comes from the job content.
		this.TaskAimGetPatient = BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(this._content.GetPatientTipsId);
	}
	//隐藏目标标识（接受病人）
	public void TaskAimGetPatientDone()
	{
		// The null check allows this to be called before the aim was ever opened.
		if (this.TaskAimGetPatient != null)
		{
			this.TaskAimGetPatient.TaskAimDone();
		}
	}
	//打开任务标识（返回物流站）
	private void OpenTaskAimBackCompeletePos()
	{
		this.TaskAimBackCompeletePos = BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(this._content.BackCompeletePosTipsId);
	}
	//隐藏目标标识（返回物流站）
	public void TaskAimBackCompeletePosDone()
	{
		if (this.TaskAimBackCompeletePos != null)
		{
			this.TaskAimBackCompeletePos.TaskAimDone();
		}
	}

	private void OpenTaskAimCargoDrop()
	{
		// Unlike the other aims, this text comes from a LanguageManager key and not from the
		// content.
		this.TaskAimCargoDrop = BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(LanguageManager.Instance.GetValue(4001006));
	}

	public void TaskAimCargoDropDone()
	{
		if (this.TaskAimCargoDrop != null)
		{
			this.TaskAimCargoDrop.TaskAimDone();
		}
	}
	#endregion
}
