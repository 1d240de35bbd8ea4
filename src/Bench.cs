/*
 * A bench prop with the same lifecycle as the other impact items, tuned with its own breakage
 * impulse, damage factor and mass. InitSetCom prepares the Rigidbody and collider, captures the
 * current pose and immediately restores it. When auto-clean is switched on, Update counts how long
 * the bench has been nearly motionless and, after more than the delay, disables gravity and the
 * collider and deactivates the GameObject. RecoverItem puts the bench back at the recorded pose
 * and reactivates it with physics on.
 */
using UnityEngine;

public class Bench : BaseImpactItem
{
    /// <summary>
    /// Number of seconds of continuous rest before the bench is cleaned.
    /// </summary>
    private const int AUTO_CLEAN_DELAY = 4;   //自动清理等待时间
    private const float AUTO_CLEAN_CHECK_SPEED = 0.1f; //自动清理检测速度范围

    /// <summary>
    /// Copied into BreakageImpluse by InitSetCom.
    /// </summary>
    private const int BREKAGE_IMPLUSE = 11000;
    private const float DAMAGE_VEHICLE_COEF = 0.2f; // 伤害参数
    private const int MASS = 90;

    [Header("【-----恢复参数----】")]
    public Vector3 OriginalPosition;//原始位置
    public Quaternion OtignalRatation;//原始旋转
    public bool OriginalIsUnlockGround;//是否锁地
    public BoxCollider Collider;
    private bool _isOpenAutoClean; //是否开启自动清理
    private float _waitToCleanTime; // 等待清理时间

    private void Awake()
    {
        _isOpenAutoClean = false;
    }


    #region Recover 当子弹打出时
    /// <summary>
    /// 记录初始参数
    /// </summary>
    public override void RecordOriginalInfo()
    {
        OriginalPosition = transform.position;
        OtignalRatation = transform.rotation;
        OriginalIsUnlockGround = IslockGround;
    }

    /// <summary>
    /// 恢复方法
    /// </summary>
    public override void RecoverItem()
    {
        transform.position = OriginalPosition;
        transform.rotation = OtignalRatation;
        IslockGround = OriginalIsUnlockGround;
        _isOpenAutoClean = false;
        _waitToCleanTime = 0f;
        // Kinematic only while ground-locked, so physics moves the bench only after the lock is
        // cleared.
        CurRigidbody.isKinematic = IslockGround ? true : false;
        // Reactivation comes before OpenPhysics so that a bench hidden by auto-clean returns with
        // physics enabled.
        gameObject.SetActive(true);
        OpenPhysics();
    }

    /// <summary>
    /// 打开自动清理
    /// </summary>
    public override void OpenAutoClean()
    {
        _isOpenAutoClean = true;
    }
    #endregion

    #region Crash 撞击事件

    /// <summary>
    ///撞击
    /// </summary>
    /// <param name="other"></param>
    public override void Crash(Collision other)
    {

    }

    /// <summary>
    /// 被子弹击中
    /// </summary>
    /// <param name="impulse"></param>
    public override void BeHit(float impulse)
    {

    }

    #endregion

    #region Update 更新
    private void Update()
    {
        // 需要自动清理
        if (_isOpenAutoClean)
        {
            float speed = UtilsTools.GetSpeed(CurRigidbody);

            // Movement at or above the threshold restarts the wait. For example, a bench that
            // rocks once after 3.9 s still needs another full 4 s at rest.
            if (speed < AUTO_CLEAN_CHECK_SPEED)
            {
                _waitToCleanTime += Time.deltaTime;
                if (_waitToCleanTime > AUTO_CLEAN_DELAY)
                {
                    ClosePhysics();
                    // A deactivated object gets no Update calls, so cleaning happens only once per
                    // recovery.
                    gameObject.SetActive(false);
                }
            }
            else
            {
                _waitToCleanTime = 0f;
            }
        }
    }
    #endregion

    #region PrivateMethod 私有方法
    private void ClosePhysics()
    {
        CurRigidbody.useGravity = false;
        Collider.enabled = false;
    }

    private void OpenPhysics()
    {
        Collider.enabled = true;
        CurRigidbody.useGravity = true;
    }

    /// <summary>
    /// 初始化设置组件
    /// </summary>
    [ContextMenu("初始化设置组件")]
    public override void InitSetCom()
    {

        UtilsTools.SetTag(gameObject, "ImpactItem");
        CurRigidbody = transform.GetComponent<Rigidbody>();
        if (CurRigidbody == null)
        {
            CurRigidbody = gameObject.AddComponent<Rigidbody>();
        }

        // No BoxCollider is added if one is missing, unlike the Rigidbody above.
        Collider = transform.GetComponent<BoxCollider>();
        IslockGround = true;
        BreakageImpluse = BREKAGE_IMPLUSE;
        DamageVehicleCoef = DAMAGE_VEHICLE_COEF;
        //碰撞体质量
        CurRigidbody.mass = MASS;

        // Recording first means the recovery that follows keeps the current transform and only
        // resets state.
        RecordOriginalInfo();
        RecoverItem();
    }

    #endregion
}
