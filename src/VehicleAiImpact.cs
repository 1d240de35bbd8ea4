/*
 * Keeps a durability pool for an AI vehicle and lowers it on every collision, by an amount derived
 * from the collision impulse. Durability refills to rigidbody mass times DurableCoef whenever the
 * component is enabled. Each hit subtracts damage, plays one of three effects chosen by damage per
 * unit mass, and reports through VehicleAi events: ImpactCrashEvent when durability reaches zero,
 * otherwise BeenImpactEvent with "Player" or "Untagged". Hits on ImpactItem objects scale damage
 * by the item's own coefficient and may break the item and push both bodies apart.
 */
using UnityEngine;

public class VehicleAiImpact : MonoBehaviour
{
    #region
    [Header("耐久系数")]
    [Range(10,100)]
    public float DurableCoef = 30;
    /// <summary>
    /// Limits in damage per unit mass: below 4 plays the small effect, 4 up to 8 the mid effect,
    /// and 8 or more the big effect.
    /// </summary>
    private const int COLLISION_SMALL_FX_COFF =4;
    private const int COLLISION_MID_FX_COFF = 8;

    #endregion

    #region
    public VehicleAi Ai;
    public Rigidbody CurRigidbody;
    public float SurplusDruable;

    public float TotalDruable;
    #endregion

    #region 逻辑
    void OnEnable()
    {
        ResetDurableInfo();
    }
    void OnCollisionEnter(Collision other)
    {

        ContactPoint contact = other.contacts[0];
        Vector3 pos = contact.point;
        float impulseValue = 0;
        if (other.transform.tag == "ImpactItem")
        {
            BaseImpactItem impactItem = other.transform.GetComponent<BaseImpactItem>();
            //物理计算速度公式为m1 v1+ m2 v2 = ( m1 + m2) v
            //碰撞公式
            float impulseResult = GetImpulseValue(other.impulse);
            // An item not locked to the ground takes the hit and starts its auto-clean, and the
            // breakage check is skipped.
            if (impactItem.IslockGround == false)
            {
                impactItem.BeHit(impulseResult);
                impulseValue = impulseResult * impactItem.DamageVehicleCoef;
                CutDurable(impulseValue);
                PlayCollisionFx(impulseValue,pos);
                impactItem.OpenAutoClean();
                return;
            }
            // A locked item breaks only when the impulse strictly exceeds its breakage threshold;
            // otherwise the plain damage path below runs.
            if (impulseResult > impactItem.BreakageImpluse)
            {
                impactItem.Crash(other);
                impactItem.BeHit(impulseResult);//交给对方处理
                //方向统一
                Vector3 dir = other.impulse.normalized;
                //对方消耗的速度
                float impulseMachmeticOpposite = (impulseResult - impactItem.BreakageImpluse)/(CurRigidbody.mass);
                //玩家消耗的速度
                float impulseMachmeticPlayer = (CurRigidbody.mass - impactItem.Mass) / (CurRigidbody.mass + impactItem.Mass) * impulseMachmeticOpposite;
                float itemSpeed = 2 * CurRigidbody.mass / (CurRigidbody.mass + impactItem.Mass) * impulseMachmeticOpposite;
                Vector3 currentImpulse = itemSpeed * impactItem.Mass * dir;
                if (other.contacts.Length > 0)
                {
                    // The item body is made non-kinematic so the impulse below can move it.
                    other.rigidbody.isKinematic = false;
                    impactItem.CurRigidbody.AddForceAtPosition(-currentImpulse, other.contacts[0].point, ForceMode.Impulse);
                }
                // Damage is the breakage threshold plus the item's impulse magnitude scaled by its
                // coefficient; in the example, 2000 + 2667 × coefficient.
                impulseValue = impactItem.BreakageImpluse + GetImpulseValue(currentImpulse) * impactItem.DamageVehicleCoef;
              
                CutDurable(impulseValue);
                PlayCollisionFx(impulseValue,pos);
                // Velocity is replaced rather than added to, sending the vehicle against the
                // impulse direction.
                CurRigidbody.velocity = -impulseMachmeticPlayer * dir;
            }
            else
            {
                impulseValue = impulseResult * impactItem.DamageVehicleCoef;

                CutDurable(impulseValue);
                PlayCollisionFx(impulseValue,pos);
                impactItem.BeHit(impulseResult);//交给对方处理
            }

            return;
        }
        //碰到交通工具进行计算，例如车辆
        impulseValue = GetImpulseValue(other.impulse);
        if (other.transform.CompareTag("Player"))
        {
            CutDurable(impulseValue, "Player");
            PlayCollisionFx(impulseValue, pos);

        }
        else
        {
            CutDurable(impulseValue);
            PlayCollisionFx(impulseValue, pos);

        }
    }


    private float GetImpulseValue(Vector3 impulse)
    {
        // Same value as impulse.magnitude.
        return Mathf.Sqrt(impulse.x * impulse.x +
                            impulse.y * impulse.y +
                            impulse.z * impulse.z);
    }
    #endregion

    #region 耐久更新
    private void ResetDurableInfo()
    {
        // Example: mass 1000 × 30 gives 30000 durability.
        TotalDruable = CurRigidbody.mass * DurableCoef;
        SurplusDruable = TotalDruable;
    }
    //减少耐久
    private void CutDurable(float value, string tag = "Untagged")
    {
        ChangeDurable(-value,tag);
    }
    //改变耐久度
    private void ChangeDurable(float value,string tag)
    {
        // Clamped to the range from 0 to TotalDruable, so a positive value can at most refill it.
        SurplusDruable += value;
        if (SurplusDruable > TotalDruable) SurplusDruable = TotalDruable;
        if (SurplusDruable < 0) SurplusDruable = 0;
        // While durability stays at zero, every further change raises ImpactCrashEvent again, and
        // BeenImpactEvent is skipped.
        if (SurplusDruable <= 0)
        {
            Ai.InvokeImpactCrashEvent();//碰撞倒地
            return;
        }
        if (value < 0)
        {
            Ai.InvokeBeenImpactEvent(tag);//有冲击
        }
    }
    #endregion

    #region 快捷方式
    [ContextMenu("初始化设置")]
    void InitSet()
    {
        Ai = transform.GetComponent<VehicleAi>();
        CurRigidbody = transform.GetComponent<Rigidbody>();
        ResetDurableInfo();
    }
    #endregion

    #region 特效
    #region 小级碰撞 角度绿色
    private void PlaySmallCollisionFx( Vector3 pos)
    {
        FxControlManager.Instance.PlayFx(1002004,pos);
    }
    #endregion

    #region 中级碰撞 角色黄色
    private void PlayMidCollisionFx(Vector3 pos)
    {
        FxControlManager.Instance.PlayFx(1002002, pos);
    }
    #endregion

    #region 太级碰撞 角度橙色
    private void PlayBigCollisionFx(Vector3 pos)
    {
        FxControlManager.Instance.PlayFx(1002003, pos);
    }
    #endregion

    private void PlayCollisionFx(float impulseResult, Vector3 pos)
    {
        // Example: damage 5000 on mass 1000 gives t = 5, which plays the mid effect.
        float t = impulseResult / CurRigidbody.mass;
        if (t < COLLISION_SMALL_FX_COFF)
        {
            PlaySmallCollisionFx(pos);
        }
        else if (t >= COLLISION_SMALL_FX_COFF && t < COLLISION_MID_FX_COFF)
        {
            PlayMidCollisionFx(pos);
        }
        else
        {
            PlayBigCollisionFx(pos);
        }
    }

    #endregion

}
