/*
 * Abstract base for props that vehicles can hit. It holds the lock flag, breakage impulse, damage
 * factor and Rigidbody, which subclasses fill in inside InitSetCom and which Mass reads.
 * Subclasses supply recording, recovery, auto-clean and hit handling.
 */
using UnityEngine;

public abstract class BaseImpactItem : MonoBehaviour
{

    #region Parameter 参数
    public bool IslockGround;//是否固定
    public float BreakageImpluse;//破碎的冲量
    public float DamageVehicleCoef;//对车辆伤害力度
    public Rigidbody CurRigidbody;

    #endregion

    #region Property 属性
    /// <summary>
    /// 取得质量
    /// </summary>
    public float Mass
    {
        get
        {
            // Throws if CurRigidbody has not been assigned, for example before InitSetCom has run.
            return CurRigidbody.mass;
        }
    }
    #endregion

    /// <summary>
    /// 记录原始信息
    /// </summary>
    public abstract void RecordOriginalInfo();
    /// <summary>
    /// 恢复
    /// </summary>
    public abstract void RecoverItem();

    /// <summary>
    /// 开启自动清理
    /// </summary>
    public abstract void OpenAutoClean();

    public abstract void Crash(Collision other);
    public abstract void BeHit(float impulse);

    protected virtual void Init()
    {
        // Makes a locked item kinematic before recording its pose. An unlocked item keeps its
        // current isKinematic value.
        if (IslockGround)
        {
            CurRigidbody.isKinematic = true;
        }
        RecordOriginalInfo();
    }


    public abstract void InitSetCom();

}
