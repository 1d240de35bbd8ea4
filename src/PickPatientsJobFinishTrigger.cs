/*
 * The finish zone of a delivery job at the shipment station. Its sphere collider stays disabled
 * until OpenTrigger. When the player's task collider enters, it closes and hides itself, recycles
 * the job's navigation arrow and calls FinishJob.
 */
using CitySimulation;
using UnityEngine;

/// <summary>
/// 配送任务 回到物流站的完成区域
/// </summary>
public class PickPatientsJobFinishTrigger : MonoBehaviour
{
	public DeliverySystemJob Job;

	private SphereCollider _collider;

	public static PickPatientsJobFinishTrigger BuildBind(DeliverySystemJob job, GameObject parent)
	{
		// 同名字段可能已在该物体上挂了一个(未初始化), 复用它
		PickPatientsJobFinishTrigger result = parent.GetComponent<PickPatientsJobFinishTrigger>() ?? parent.AddComponent<PickPatientsJobFinishTrigger>();
		result.Job = job;

		result.Init();

		return result;
	}

	private void Init()
	{
		this._collider = this.transform.GetComponent<SphereCollider>();
		// The zone starts closed so it cannot finish a job before it is opened.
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
		if (this.gameObject.activeSelf != isVisble)
		{
			this.gameObject.SetActive(isVisble);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Both checks are needed: only the current vehicle's own task collider counts, not any
		// other collider with that tag.
		if (other.tag == "TaskTrigger"
			&& BaseSinglton<VehicleManager>.Instance.CurVehicleData.VehicleTaskCollider == other)
		{
			// Closing first stops another overlapping collider from finishing the job twice.
			this.CloseTrigger();
			this.SetVisble(false);
			//隐藏目标点
			if (this.Job.TaskArrowObj != null)
			{
				this.Job.TaskArrowObj.TaskArrow.CloseNavigation();
				this.Job.TaskArrowObj.CallPoolRecyle();
				this.Job.TaskArrowObj = null;
			}
			this.Job.FinishJob();
		}
	}
}
