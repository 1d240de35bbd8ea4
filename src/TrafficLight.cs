/*
 * A single signal head at an intersection. Red enables three trigger colliders (wait area, proof
 * area, rate-limit obstacle), and green disables them and tells the bound vehicle to move. A
 * vehicle's detector binds itself through EnterWaitAreaSuccess, which tells it to wait and closes
 * the triggers. Editor menu actions find and configure the child areas and strip their render
 * components.
 */
using UnityEngine;

/// <summary>
/// 组成信号灯的单个基础信号灯
/// </summary>
public class TrafficLight : MonoBehaviour
{
    // 红绿灯状态
    #region
    public enum LightState
    {
        RedLight,
        GreenLight,
    }
    [Header("必要组件")]
    public Transform WaitArea;//等待区域
    /// <summary>
    /// Trigger whose entry starts the detector's check in TrafficLightDetector.
    /// </summary>
    public BoxCollider WaitCollider;//等待区域碰撞组件

    public Transform ProofArea;//策略区域
    /// <summary>
    /// Surface the detector raycasts down onto to confirm a vehicle is in the right lane for this
    /// light.
    /// </summary>
    public BoxCollider ProofAreaCollider;//策略区域的碰撞组件

    public Transform RateLimitObstacle;//阻碍限速区域
    public BoxCollider RateLimitObstacleCollider;//阻碍限速区域碰撞组件
    [Header("当前信息")]
    public LightState CurState;//当前信号灯状态
    #endregion
    //与交通车辆进行交互
    #region
    /// <summary>
    /// 绑定小车控制脚本
    /// </summary>
    private VehicleAi _bindAI;
    /// <summary>
    /// 部署完毕，设置为等待状态
    /// </summary>
    public void Deploy()
    {
        SwitchToRedLight();
    }
    /// <summary>
    /// 转变为通行状态
    /// </summary>
    public void SwitchToGreenLight()
    {
        if (_bindAI != null)
        {
            // Releases the vehicle that was told to wait at this light.
            _bindAI.InvokeGreenLightMoveEvent();
        }
        // Triggers are disabled for the green phase so passing vehicles are not stopped.
        CloseTrigger();
        CurState = LightState.GreenLight;
    }
    /// <summary>
    /// 转变为等待回复绿色
    /// </summary>
    public void SwitchToRedLight()
    {
        // Red re-enables the triggers so the next vehicle can be caught; Deploy uses this to start
        // every light red.
        OpenTrigger();
        CurState = LightState.RedLight;
    }
    /// <summary>
    /// 关闭碰撞
    /// </summary>
    private void CloseTrigger()
    {
        WaitCollider.enabled = false;
        ProofAreaCollider.enabled = false;
        RateLimitObstacleCollider.enabled = false;
    }
    /// <summary>
    /// 开启碰撞
    /// </summary>
    void OpenTrigger()
    {
        WaitCollider.enabled = true;
        ProofAreaCollider.enabled = true;
        RateLimitObstacleCollider.enabled = true;
    }
    /// <summary>
    /// 允许进入
    /// </summary>
    public void EnterWaitAreaSuccess(VehicleAi ai)
    {
        // The arriving vehicle becomes the one released on the next green.
        _bindAI = ai;
        _bindAI.InvokeRedLightWaitEvent();
        // Once a vehicle is bound, the triggers close so no further vehicle binds to this light
        // during the red.
        CloseTrigger();
    }
    /// <summary>
    /// 判断是否进入了则策略区域
    /// </summary>
    /// <param name="checkArea"></param>
    public bool IsAccordEnterArea(Transform checkArea)
    {
        // Reference comparison: true only for this light's own proof area, not any other light's.
        if (checkArea == ProofArea)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region 工具
    [ContextMenu("初始化设置")]
    void InitSet()
    {
        // The whole light goes on the traffic layer, which the detector's raycast mask targets.
        UtilsTools.SetLayer(this.transform.gameObject, LayersName.LayerTraffic);

        // Children are looked up by name; a missing child leaves the field null and the next
        // GetComponent call fails.
        WaitArea = transform.Find("WaitArea");
        WaitCollider = WaitArea.GetComponent<BoxCollider>();
        WaitCollider.isTrigger = true;
        UtilsTools.SetTag(WaitArea.gameObject, "TrafficLightWaitArea");

        ProofArea = transform.Find("ProofArea");
        ProofAreaCollider = ProofArea.GetComponent<BoxCollider>();
        ProofAreaCollider.isTrigger = true;
        UtilsTools.SetTag(ProofArea.gameObject, "TrafficLightProofArea");

        RateLimitObstacle = transform.Find("RateLimitCollider");
        RateLimitObstacleCollider = RateLimitObstacle.GetComponent<BoxCollider>();
        RateLimitObstacleCollider.isTrigger = true;
        // The rate-limit object is moved back to layer 0, so the detector's LayerTraffic raycasts
        // do not hit it.
        UtilsTools.SetLayer(RateLimitObstacle.gameObject, 0);
        UtilsTools.SetTag(RateLimitObstacle.gameObject, "TrafficLightRateLimitCollider");

    }


    /// <summary>
    /// 清理所有渲染组件
    /// </summary>
    [ContextMenu("清理渲染组件")]
    public void ClearAllRenderCom()
    {
        // Removes only renderers and mesh filters, keeping the colliders; DestroyImmediate is used
        // because this runs from the editor context menu.
        Renderer renerer = null;
        MeshFilter meshFilter = null;

        if (WaitArea!=null)
        {
            renerer = WaitArea.GetComponent<Renderer>();
            meshFilter = WaitArea.GetComponent<MeshFilter>();
            if (renerer != null)
            {
                DestroyImmediate(renerer);
            }
            if (meshFilter!=null)
            {
                DestroyImmediate(meshFilter);
            }
        }
        if (ProofArea != null)
        {
            renerer = ProofArea.GetComponent<Renderer>();
            meshFilter = ProofArea.GetComponent<MeshFilter>();
            if (renerer != null)
            {
                DestroyImmediate(renerer);
            }
            if (meshFilter != null)
            {
                DestroyImmediate(meshFilter);
            }
        }
        if (RateLimitObstacle != null)
        {
            renerer = RateLimitObstacle.GetComponent<Renderer>();
            meshFilter = RateLimitObstacle.GetComponent<MeshFilter>();
            if (renerer != null)
            {
                DestroyImmediate(renerer);
            }
            if (meshFilter != null)
            {
                DestroyImmediate(meshFilter);
            }
        }
    }
    #endregion
}
