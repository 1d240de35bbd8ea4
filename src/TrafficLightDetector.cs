/*
 * Vehicle-side sensor for traffic lights. When its trigger enters a wait area, it casts a 5-unit
 * ray straight down against the traffic layer. If the ray hits that same light's proof area, it
 * binds its vehicle to the light. A separate property makes the same downward probe to report
 * whether the vehicle stands over any proof area.
 */
using UnityEngine;

/// <summary>
/// 红绿灯辅助组件
/// </summary>
public class TrafficLightDetector : MonoBehaviour
{
    // 成员变量
    #region
    /// <summary>
    /// 绑定小车控制脚本
    /// </summary>
    public VehicleAi Ai;
    #endregion
    //交通灯交互
    #region
    /// <summary>
    /// 碰撞检测
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("TrafficLightWaitArea"))
        {
            RaycastHit raycastHit;
            // Casts along -up up to 5 units, hitting only the traffic layer, where the proof areas
            // sit.
            if (Physics.Raycast(transform.position, -transform.up, out raycastHit, 5f, 1 << LayersName.LayerTraffic))//射线检测
            {
               // The wait area's parent carries the TrafficLight, matching the hierarchy
               // TrafficLight.InitSet expects.
               TrafficLight trafficLight =  other.transform.parent.GetComponent<TrafficLight>();
                // Binding requires the ray to hit this light's own proof area, so a vehicle
                // passing through another lane's wait area is ignored.
                bool isAccord = trafficLight.IsAccordEnterArea(raycastHit.transform);
                if (isAccord)
                {
                    trafficLight.EnterWaitAreaSuccess(Ai);
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// 当前是否处在红绿灯策略区域
    /// </summary>
    public bool IsInTrafficLightProofArea
    {
        get
        {
            RaycastHit raycastHit;
            if (Physics.Raycast(transform.position, -transform.up, out raycastHit, 5f, 1 << LayersName.LayerTraffic))
            {
                // Matches any light's proof area by tag, unlike the per-light check in
                // OnTriggerEnter.
                if (raycastHit.transform.CompareTag("TrafficLightProofArea"))
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion
    #region
    /// <summary>
    /// 设置当前红绿灯辅助组件显示状态
    /// </summary>
    /// <param name="isVisble"></param>
    public void SetVisble(bool isVisble)
    {
        // Skips SetActive when the state already matches.
        if (gameObject.activeSelf != isVisble)
        {
            gameObject.SetActive(isVisble);
        }
    }
    #endregion
    #region 工具
    [ContextMenu("初始化设置")]
    void InitSet()
    {
        // The detector is expected to be a direct child of the vehicle carrying VehicleAi.
        Ai = transform.parent.GetComponent<VehicleAi>();
        UtilsTools.SetLayer(gameObject, LayersName.LayerTraffic);
    }
    #endregion
}
