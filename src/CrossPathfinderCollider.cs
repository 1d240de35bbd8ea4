/*
 * Each frame this casts a ray straight down from the object to see whether the vehicle stands on a
 * collider tagged "CrossArea". While it does and the vehicle moves faster than the minimum speed,
 * it enables a box trigger and a sphere collider and stretches the box forward in proportion to
 * the speed. Otherwise both are turned off. InitSet fills the references and records the resting
 * local position that the stretching starts from.
 */
using UnityEngine;
/// <summary>
/// 交叉路口寻路碰撞框
/// </summary>
public class CrossPathfinderCollider : MonoBehaviour
{
    //碰撞框大小系数
    private const float COLLIDER_SIZE_BY_SPEED_COFF = 2f;
    //最小检测速度
    private const float CHECK_MIN_SPEED = 0.2f;
    //引用车辆Ai数据
    public VehicleAi Ai;
    //碰撞方框
    public BoxCollider BoxCollider;
    //复审碰撞球
    public SphereCollider SphereCollider;
    //初始位置
    public Vector3 OriginalPosition;

    private void Update()
    {
        //正在交叉路口
        if (IsInCorssArea)
        {
            // At or below 0.2 both colliders go off and the box is not resized, so it keeps its
            // last length until the vehicle speeds up again.
            if (Ai.VehicleSpeed <= CHECK_MIN_SPEED)
            {
                TryCloseBoxTrigger();

                TryCloseSphereCollider();

                return;
            }

            TryOpenBoxTrigger();

            TryOpenSphereCollider();

            // Resizing runs only after both colliders are on, so the box length follows the
            // current speed every frame in this state.
            SyncColldier();
        }
        else
        {
            //关闭碰撞
            TryCloseSphereCollider();

            TryCloseBoxTrigger();
            return;
        }
    }

    private bool IsInCorssArea
    {
        get
        {
            // The ray has no length limit and only its first hit is tested, so any other collider
            // between the object and the crossing surface makes this return false.
            Ray trafficLightRay = new Ray(transform.position, -Vector3.up);
            RaycastHit hitInfo;
            if (Physics.Raycast(trafficLightRay, out hitInfo))
            {
                if (hitInfo.transform.CompareTag("CrossArea"))
                {
                    return true;
                }
            }
            return false;
        }
    }

    private void SyncColldier()
    {
        // The length is speed times 2, e.g. speed 5 gives 10. Moving the object forward by half of
        // that (5 on local z) keeps the box's back face at OriginalPosition, assuming the box
        // centre is at zero.
        float offSize = Ai.VehicleSpeed * COLLIDER_SIZE_BY_SPEED_COFF;
        transform.localPosition = OriginalPosition + new Vector3(0f, 0f, offSize * 0.5f);
        BoxCollider.size = new Vector3(BoxCollider.size.x, BoxCollider.size.y, offSize);
    }

    #region 碰撞开关
    /// <summary>
    /// These four Try methods write enabled only when it differs from the wanted state.
    /// </summary>
    private void TryOpenBoxTrigger()
    {
        if (BoxCollider.enabled)
        {
            return;
        }
        BoxCollider.enabled = true;
    }

    private void TryCloseBoxTrigger()
    {
        if (!BoxCollider.enabled)
        {
            return;
        }
        BoxCollider.enabled = false;
    }

    private void TryOpenSphereCollider()
    {
        if (SphereCollider.enabled)
        {
            return;
        }
        SphereCollider.enabled = true;
    }

    private void TryCloseSphereCollider()
    {
        if (!SphereCollider.enabled)
        {
            return;
        }
        SphereCollider.enabled = false;
    }
    #endregion

    #region 初始化组件
    /// <summary>
    /// Editor context menu action. It expects the BoxCollider and SphereCollider on this object and
    /// a VehicleAi on the parent. It stores the current local position as the base for
    /// SyncColldier, so run it while the object sits at its resting place.
    /// </summary>
    [ContextMenu("初始化组件")]
    private void InitSet()
    {
        BoxCollider = transform.GetComponent<BoxCollider>();
        SphereCollider = transform.GetComponent<SphereCollider>();
        OriginalPosition = transform.localPosition;
        Ai = transform.parent.GetComponent<VehicleAi>();
    }
    #endregion
}
