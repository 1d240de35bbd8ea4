/*
 * Two trigger components for the endless pick-up job. The get trigger waits for the current
 * vehicle's task collider to enter, then checks its speed each frame. Once the speed is at or
 * below CHECK_SPEED, it parks the vehicle, hides itself, settles the transported cargo, notifies
 * the job and points navigation at the truck shipment position. The hospital trigger finishes the
 * job when that collider enters while the job's mission holds cached data, settling the cached
 * reward first.
 */
using CitySimulation;
using UnityEngine;


public class EndlessPickPatientGetTrigger : MonoBehaviour
{
	public enum GetTriggerStage
	{
		WaitCheck,
		CheckVehicle,
		Done,
	}

	/// <summary>
	/// Compared with &lt;=, so a speed of exactly 1 already counts as stopped.
	/// </summary>
	public const int CHECK_SPEED = 1;
	public EndlessPickPatientJob Job;

	private SphereCollider _collider;

	/// <summary>
	/// WaitCheck does nothing, CheckVehicle polls the speed in Update, and Done ignores further
	/// frames.
	/// </summary>
	private GetTriggerStage CurStage;

	public static EndlessPickPatientGetTrigger BuildBind(EndlessPickPatientJob job, GameObject parent)
	{
		EndlessPickPatientGetTrigger result = parent.AddComponent<EndlessPickPatientGetTrigger>();
		result.Job = job;

		result.Init();

		return result;
	}

	private void Init()
    {
        this._collider = this.transform.GetComponent<SphereCollider>();
        this.CloseTrigger();
        this.CurStage = GetTriggerStage.WaitCheck;
    }

	//转运小游戏成功结算
	public static void DeliverySuccSettle()
	{
		// For each transported cargo, physics is frozen and only the first collider found, checked
		// in the order Box, Mesh, Capsule, is disabled before its CargoSpot is switched on and
		// marked settled.
		foreach(var cargo in CargoTransport.transPortCargos)
		{
			cargo.GetComponent<Rigidbody>().isKinematic = true;
			if(cargo.GetComponent<BoxCollider>() != null)
			{
				cargo.GetComponent<BoxCollider>().enabled = false;
			}
			else if(cargo.GetComponent<MeshCollider>() != null)
			{
				cargo.GetComponent<MeshCollider>().enabled = false;
			}
			else if (cargo.GetComponent<CapsuleCollider>() != null)
			{
				cargo.GetComponent<CapsuleCollider>().enabled = false;
			}
			cargo.GetComponent<CargoSpot>().enabled = true;
			cargo.GetComponent<CargoSpot>().SetIsSettle = true;
		}
	}

	public void OpenTrigger()
    {
        this._collider.enabled = true;
    }

    public void CloseTrigger()
    {
        this._collider.enabled = false;
    }
    private void Update()
    {
        switch (this.CurStage)
        {
            case GetTriggerStage.WaitCheck:
                break;
            case GetTriggerStage.CheckVehicle:
                if (BaseSinglton<VehicleManager>.Instance.CurVehicleController.speed <= CHECK_SPEED)
                {
					BaseSinglton<VehicleManager>.Instance.StopCurVehicleToGearP();
                    this.CloseTrigger();
                    this.SetVisble(false);
                    //隐藏目标点
                    this.Job.TaskArrowObj.TaskArrow.CloseNavigation();
                    // Setting Done before the job callbacks stops later frames from repeating the
                    // pickup.
                    this.CurStage = GetTriggerStage.Done;
					//转运小游戏成功结算
					DeliverySuccSettle();
                    this.Job.OnGetPatientDone();
                    this.Job.TaskArrowObj.TaskArrow.OpenNavigation(BaseSinglton<VehicleManager>.Instance.CurVehicleData, GameConfig.TRUCK_SHIPMENT_POS);
                }
                break;
            case GetTriggerStage.Done:
                break;

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Both the tag and the identity of the current vehicle's task collider must match, so
        // other tagged colliders are ignored.
        if (other.tag == "TaskTrigger"
            && BaseSinglton<VehicleManager>.Instance.CurVehicleData.VehicleTaskCollider == other)
        {
            this.CurStage = GetTriggerStage.CheckVehicle;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "TaskTrigger"
            && BaseSinglton<VehicleManager>.Instance.CurVehicleData.VehicleTaskCollider == other)
        {
            // Leaving before slowing down drops back to waiting, so the vehicle must re-enter the
            // trigger.
            this.CurStage = GetTriggerStage.WaitCheck;
        }
    }
    public void SetVisble(bool isVisble)
    {
        this.gameObject.SetActive(isVisble);
    }

	public void SetTriggerPos(Vector3 pos)
	{
		this.transform.position = pos;
	}

    public void ResetTrigger()
    {
        this.CurStage = GetTriggerStage.WaitCheck;
    }

}

public class EndlessPickPatientHospitalTrigger : MonoBehaviour
{

    public EndlessPickPatientJob Job;

    private SphereCollider _collider;

    public static EndlessPickPatientHospitalTrigger BuildBind(EndlessPickPatientJob job, GameObject parent)
    {
        EndlessPickPatientHospitalTrigger result = parent.AddComponent<EndlessPickPatientHospitalTrigger>();
        result.Job = job;

        result.Init();

        return result;
    }

    private void Init()
    {
        this._collider = this.transform.GetComponent<SphereCollider>();
        this.CloseTrigger();
    }

    public void OpenTrigger()
    {
        this._collider.enabled = true;
    }

    public void CloseTrigger()
    {
        this._collider.enabled = false;
    }

	public void SetVisble(bool isVisble)
	{
		// Calls SetActive only when the state actually changes.
		if(this.gameObject.activeSelf != isVisble)
		{
			gameObject.SetActive(isVisble);
		}
	}

	public void SetTriggerPos(Vector3 pos)
	{
		this.transform.position = pos;
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "TaskTrigger" 
			&& Job.BelongMission.HaveCacheDate
            && BaseSinglton<VehicleManager>.Instance.CurVehicleData.VehicleTaskCollider == other)
        {
			// The reward is settled before FinishJob raises the finish handlers.
			Job.BelongMission.SettleCacheRewardData();
            Job.FinishJob();
        }
    }
}
