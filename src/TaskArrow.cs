/*
 * Places an arrow above a vehicle and turns it, on the horizontal plane only, toward a fixed point
 * or a moving transform. OpenNavigation stores both and shows the arrow, LateUpdate re-places it
 * every frame, and CloseNavigation clears the vehicle and hides it.
 */
using UnityEngine;

/// <summary>
/// 任务导航箭头: 浮在车顶, 指向目标点
/// </summary>
public class TaskArrow : MonoBehaviour
{
    private VehicleData _vehicleData;
    private Transform _target;
    private Vector3 _targetPos;

    public static TaskArrow BuildBind(GameObject obj)
    {
        TaskArrow arrow = obj.GetComponent<TaskArrow>();
        if (arrow == null)
        {
            arrow = obj.AddComponent<TaskArrow>();
        }
        return arrow;
    }

    public void OpenNavigation(VehicleData vehicleData, Transform target)
    {
        _target = target;
        OpenNavigation(vehicleData, target.position);
    }

    public void OpenNavigation(VehicleData vehicleData, Vector3 targetPos)
    {
        _vehicleData = vehicleData;
        _targetPos = targetPos;
        gameObject.SetActive(true);
        RefreshArrow();
    }

    public void CloseNavigation()
    {
        _vehicleData = null;
        _target = null;
        gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        RefreshArrow();
    }

    private void RefreshArrow()
    {
        if (_vehicleData == null)
        {
            return;
        }
        if (_target != null)
        {
            // Re-reading the transform on each refresh keeps a moving target tracked.
            _targetPos = _target.position;
        }
        Vector3 pos = _vehicleData.transform.position + _vehicleData.ArrowOffset;
        transform.position = pos;
        Vector3 dir = _targetPos - pos;
        // Height is dropped so the arrow only yaws. A target straight above or below gives a zero
        // vector, which has no direction to look along, so the previous rotation is kept.
        dir.y = 0;
        if (dir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
