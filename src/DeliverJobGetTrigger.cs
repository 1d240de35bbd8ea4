/*
 * Marks the drop-off point of a delivery job with a sphere trigger, which must be on the parent
 * object; Init closes it until OpenTrigger is called. When the player's current vehicle enters,
 * each frame checks its speed. At or below CHECK_SPEED it parks the vehicle in gear P, closes and
 * hides the point and its navigation arrow, settles the delivery and moves the job to the return
 * step. Leaving before stopping sends it back to waiting.
 */
using CitySimulation;
using UnityEngine;

/// <summary>
/// 配送任务 到达病人点(卸货点)的触发区域
/// </summary>
public class DeliverJobGetTrigger : MonoBehaviour
{
	public enum GetTriggerStage
	{
		WaitCheck,
		CheckVehicle,
		Done,
	}

	public const int CHECK_SPEED = 1;
	public DeliverySystemJob Job;

	private SphereCollider _collider;

	private GetTriggerStage CurStage;

	public static DeliverJobGetTrigger BuildBind(DeliverySystemJob job, GameObject parent)
	{
		DeliverJobGetTrigger result = parent.AddComponent<DeliverJobGetTrigger>();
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

	public void OpenTrigger()
	{
		this._collider.enabled = true;
		this.CurStage = GetTriggerStage.WaitCheck;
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
				// Speed 0.8 passes this check; 1.2 does not, so the check runs again on the next
				// frame.
				if (BaseSinglton<VehicleManager>.Instance.CurVehicleController.speed <= CHECK_SPEED)
				{
					BaseSinglton<VehicleManager>.Instance.StopCurVehicleToGearP();
					this.CloseTrigger();
					this.SetVisble(false);
					//隐藏目标点
					if (this.Job.TaskArrowObj != null)
					{
						this.Job.TaskArrowObj.TaskArrow.CloseNavigation();
						this.Job.TaskArrowObj.CallPoolRecyle();
						this.Job.TaskArrowObj = null;
					}
					this.CurStage = GetTriggerStage.Done;
					EndlessPickPatientGetTrigger.DeliverySuccSettle(); //转运小游戏成功结算(货物变成金币)
					this.Job.ChangeStepToBackShipment();
				}
				break;
			case GetTriggerStage.Done:
				break;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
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
			this.CurStage = GetTriggerStage.WaitCheck;
		}
	}

	public void SetVisble(bool isVisble)
	{
		if (this.gameObject.activeSelf != isVisble)
		{
			this.gameObject.SetActive(isVisble);
		}
	}
}
