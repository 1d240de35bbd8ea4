/*
 * A trash bin that is not locked to the ground, so a vehicle knocks it away and the bin hides
 * itself once it settles. InitSetCom finds or adds a Rigidbody of mass 15, takes the BoxCollider
 * and sets the tuning values, then records and restores the pose. VehicleImpact calls
 * OpenAutoClean after a hit. Update then deactivates the object after more than four seconds below
 * speed 0.1, turning off gravity and the collider first, and RecoverItem resets the pose, flags
 * and physics.
 */
using UnityEngine;

/// <summary>
/// 垃圾箱
/// </summary>
public class TrashBin : BaseImpactItem
{
    private const int AUTO_CLEAN_DELAY = 4;
    /// <summary>
    /// 自动清理检查检查速度的间隔
    /// </summary>
    private const float AUTO_CLEAN_CHECK_SPEED = 0.1f;
    /// <summary>
    /// VehicleImpact does not read this for unlocked items, and InitSetCom makes this bin unlocked.
    /// </summary>
    private const int BREKAGE_IMPLUSE = 0;
    /// <summary>
    /// An impulse of 1500 against the bin costs the vehicle 150 durability.
    /// </summary>
    private const float DAMAGE_VEHICLE_COEF = 0.1f;
    private const int MASS = 15;

    [Header("【-----恢复参数----】")]
    public Vector3 OriginalPosition;
    public Quaternion OtignalRatation;
    public bool OriginalIsUnlockGround;
    public BoxCollider Collider;

    /// <summary>
    /// 是否开启了自动清理
    /// </summary>
    private bool _isOpenAutoClean = false;
    /// <summary>
    /// 等待清理的时间
    /// </summary>
    private float _waitToCleanTime = 0;
    
    private void Awake()
    {
        _isOpenAutoClean = false;
    }
    
    /// <summary>
    /// 记录自身初始信息状态
    /// </summary>
    public override void RecordOriginalInfo()
    {
        this.OriginalPosition = transform.position;
        this.OtignalRatation = transform.rotation;
        this.OriginalIsUnlockGround = this.IslockGround;
    }
    /// <summary>
    /// 恢复自身为初始信息状态
    /// </summary>
    public override void RecoverItem()
    {
        transform.position = this.OriginalPosition;
        transform.rotation = this.OtignalRatation;
        this.IslockGround = this.OriginalIsUnlockGround;

        this._isOpenAutoClean = false;
        this._waitToCleanTime = 0;

        // A false lock flag after InitSetCom means a dynamic body that the car can move.
        this.CurRigidbody.isKinematic = this.IslockGround ? true : false;
        this.gameObject.SetActive(true);
        this.OpenPhysics();
    }
    /// <summary>
    /// 开启自动清理
    /// </summary>
    public override void OpenAutoClean()
    {
        this._isOpenAutoClean = true; 
    }
    /// <summary>
    /// 碰撞
    /// </summary>
    /// <param name="other"></param>
    public override void Crash(Collision other)
    {
    }
    /// <summary>
    /// 被碰撞撞击
    /// </summary>
    /// <param name="impulse"></param>
    public override void BeHit(float impulse)
    {
    }

    private void Update()
    {
        if (this._isOpenAutoClean == true)
        {//开了自动清理
            float speed = UtilsTools.GetSpeed(this.CurRigidbody);
            if (speed < AUTO_CLEAN_CHECK_SPEED)
            {
                // Example: at 60 frames per second, 241 still frames are needed to pass four
                // seconds, and a single faster frame sets the wait back to zero.
                this._waitToCleanTime += Time.deltaTime;
                if (this._waitToCleanTime > AUTO_CLEAN_DELAY)
                {
                    this.ClosePhysics();

                    //隐藏
                    this.gameObject.SetActive(false); 
                }  
            } 
            else
            {
                this._waitToCleanTime = 0;
            }
        }
    }
    
    /// <summary>
    /// 关闭物理效果
    /// </summary>
    private void ClosePhysics()
    {
        this.CurRigidbody.useGravity = false;
        this.Collider.enabled = false;
    }
    /// <summary>
    /// 开启物理效果
    /// </summary>
    private void OpenPhysics()
    {
        this.Collider.enabled = true;
        this.CurRigidbody.useGravity = true;
    }


    /// <summary>
    /// 初始化设置组件
    /// </summary>
    [ContextMenu("初始化设置组件")]
    public override void InitSetCom()
    {
        UtilsTools.SetTag(this.gameObject, "ImpactItem");

        this.CurRigidbody = transform.GetComponent<Rigidbody>();
        if (this.CurRigidbody == null)
        {
            this.CurRigidbody = this.gameObject.AddComponent<Rigidbody>();
        }
        this.Collider = transform.GetComponent<BoxCollider>();

        this.IslockGround = false;
        this.BreakageImpluse = BREKAGE_IMPLUSE;
        this.DamageVehicleCoef = DAMAGE_VEHICLE_COEF;
        this.CurRigidbody.mass = MASS;

        // RecordOriginalInfo runs before RecoverItem, so the restore uses the pose the bin has
        // now.
        this.RecordOriginalInfo();
        this.RecoverItem();
    }
}
