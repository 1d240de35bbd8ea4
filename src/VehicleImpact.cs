/*
 * Tracks a vehicle's durability and turns collisions into durability loss, knock-back and hit
 * effects. BuildBind adds and initialises the component, which starts closed, so Update and
 * OnCollisionEnter do nothing until OpenImpact is called. LoadDurableInfo sets the remaining
 * durability, the total and the per-second wear, all scaled by rigidbody mass, and SaveDurableInfo
 * divides by mass again. Every change goes through ChangeDurable, which clamps the value and may
 * show a low warning. CutDurable applies driving penalties at 50% and 0%, and AddDurableByPercent
 * lifts them. Damage mesh vertices can also be saved and restored per vehicle id.
 */
using UnityEngine;
using EVP;

/// <summary>
/// 车辆碰撞类
/// </summary>
public class VehicleImpact : MonoBehaviour
{
    /// <summary>
    /// Compared with the absolute VehicleController speed, so driving in reverse wears durability
    /// too.
    /// </summary>
    private const float CHECK_VEHICLE_SPEED = 1.0f; //车辆速度过滤阈值

    /// <summary>
    /// Thresholds PlayCollisionFx applies to impulse divided by vehicle mass: below 4 is small, 4
    /// up to 8 is mid, and 8 or above is big.
    /// </summary>
    private const int COLLISION_SMALL_FX_COFF = 4;
    private const int COLLISION_MID_FX_COFF = 8;

    /// <summary>
    /// Called from OnTriggerEnter with each trigger's transform, even while impact handling is
    /// closed.
    /// </summary>
    public OnNoviceGuideColliderDelegate onNoviceGuideHandle = null;

    [SerializeField]
    private VehicleData _vehicleData = null;
    public Rigidbody CurRigidbody;

    /// <summary>
    /// 剩余可用耐久值
    /// </summary>
    private float SurplusDruable;
    /// <summary>
    /// 总耐久值
    /// </summary>
    private float TotalDruable;
    /// <summary>
    /// 自动消耗的速度
    /// </summary>
    private float AutoCutDownDrubaleSpeed;

    public bool IsOpenImpact = false;//开启碰撞

    /// <summary>
    /// Fraction of total durability below which ChangeDurable shows the warning, once per vehicle
    /// id through a saved flag.
    /// </summary>
    private const float LowDurableWarn = 0.1f;//低耐久提示阈值

    /// <summary>
    /// These flags are set once each penalty is applied, so TryDoBreakDownPunishment does not apply
    /// it again; RecoverVehicleProperty and LoadDurableInfo clear them.
    /// </summary>
    [SerializeField]//for debug
    private bool _doneBreakDownPunishment = false;//执行过抛锚惩罚
    private bool _doneBreakDownPunishment50 = false;//执行过抛锚惩罚50%

    /// <summary>
    /// 创建绑定碰撞cs脚本
    /// </summary>
    public static VehicleImpact BuildBind(GameObject obj)
    {
        // An existing component is returned as it is without Init; only a newly added one reads
        // its Rigidbody and VehicleData.
        VehicleImpact impact = obj.GetComponent<VehicleImpact>();
        if (impact != null)
        {
            return impact;
        }
        else
        {
            impact = obj.AddComponent<VehicleImpact>();
            impact.Init();//需初始化
            return impact;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        this.CurRigidbody = transform.GetComponent<Rigidbody>();
        this._vehicleData = transform.GetComponent<VehicleData>();
        this.CloseImpact();
    }

    /// <summary>
    /// 得到当前剩余耐久度
    /// </summary>
    public float CurSurplusDruablePercent
    {
        get
        {
            // Fraction of the total, e.g. 300 of 1000 gives 0.3; this relies on LoadDurableInfo
            // having set TotalDruable.
            return this.SurplusDruable / this.TotalDruable;
        }
    }
    
    /// <summary>
    /// 得到实际维修费用值
    /// </summary>
    public int GetRepairCostInGame()
    {
        VehicleContent vehicleContent = UtilsTools.FindVehicleContent(this._vehicleData.VehicleId);
        // The cost grows with missing durability and is rounded up: at 0.75 remaining and a repair
        // cost of 200, 0.25 * 200 gives 50; at 0.7501 it gives 49.98, which rounds up to 50.
        return Mathf.CeilToInt((1 - this.CurSurplusDruablePercent) * vehicleContent.RepairCost);
    }

    //碰撞模拟--匀速模式
    private void Update()
    {
        // While closed, neither driving wear nor collisions reduce durability. When open and
        // moving faster than 1.0, wear is AutoCutDownDrubaleSpeed times frame time, e.g. 5 per
        // second over 0.02 s removes 0.1.
        if (IsOpenImpact == false)//未开启
            return;
        
        //----耐久消耗
        if (this._vehicleData != null && Mathf.Abs(this._vehicleData.VehicleController.speed) > CHECK_VEHICLE_SPEED)
            CutDurable(Time.deltaTime * AutoCutDownDrubaleSpeed);//材质不同，每秒下降
    }

    private void OnTriggerEnter(Collider other)
    {
        if (this.onNoviceGuideHandle != null)
        {
            this.onNoviceGuideHandle(other.transform);
        }
    }

    //碰撞开始--碰撞模拟
    private void OnCollisionEnter(Collision other)
    {
        if (IsOpenImpact == false)//未开启
            return;

        // Collisions with objects tagged Money or ThrowCargo cost nothing and play no effect.
        if (other.collider.tag == "Money")//【废品】
            return;
        
        if (other.collider.tag == "ThrowCargo")//【抛货】
            return;

        ContactPoint point = other.contacts[0];
        Vector3 pos = point.point;//碰撞点

        float impulseResult = 0;

        // Three outcomes. A loose ImpactItem takes the hit and starts its auto clean. A locked one
        // breaks loose above its BreakageImpluse and otherwise holds. Anything not tagged
        // ImpactItem is charged the full impulse magnitude with no coefficient.
        if (other.transform.tag == "ImpactItem")//碰撞类型
        {//碰到了可以碰撞处理的物体
            BaseImpactItem impactItemBase = other.transform.GetComponent<BaseImpactItem>();

            float impulse = this.GetImpulseValue(other.impulse);

            if (impactItemBase.IslockGround == false)
            {//不被锁死在地上的物体(轻易碰撞就可以撞飞的)
                impactItemBase.BeHit(impulse);

                // Loss is the impulse times the item's DamageVehicleCoef, e.g. 1000 against a
                // coefficient of 0.2 costs 200.
                impulseResult = impulse * impactItemBase.DamageVehicleCoef;
                CutDurable(impulseResult);
                //特效播放
                PlayCollisionFx(impulseResult, pos);

                impactItemBase.OpenAutoClean();
            } 
            else
            {//被锁死在地上的物体
                // The test is strictly greater, so an impulse equal to BreakageImpluse takes the
                // holding branch.
                if (impulse > impactItemBase.BreakageImpluse)
                {
                    impactItemBase.Crash(other);
                    impactItemBase.BeHit(impulse);
                    //触发破碎（无法撞飞，车辆需要减速）
                    //车速删除一些（被撞物体质量 / 车辆质量）
                    Vector3 forward = other.impulse.normalized;//碰撞形成冲击力的方向

                    //动量守恒（弹性碰撞公式推导）
                    //set是不可以的，会受质量影响
                    float typoImpluse = ((impulse - impactItemBase.BreakageImpluse) / this.CurRigidbody.mass);
                    // One-dimensional elastic collision, using the excess impulse per unit of
                    // vehicle mass as the incoming speed. Example: impulse 50000, breakage 40000,
                    // car mass 1000 and item Mass 200 give an excess of 10. The car keeps 800/1200
                    // * 10 ≈ 6.67 and the item gets 2000/1200 * 10 ≈ 16.67.
                    float nextPlayerSpeed = (this.CurRigidbody.mass - impactItemBase.Mass) / (this.CurRigidbody.mass + impactItemBase.Mass) * typoImpluse;
                    float nextTargetSpeed = 2 * this.CurRigidbody.mass / (this.CurRigidbody.mass + impactItemBase.Mass) * typoImpluse;

                    // The item's impulse is its speed times Mass along the collision impulse
                    // direction; in the example this is 16.67 * 200 ≈ 3333.
                    Vector3 itemForwardDir = nextTargetSpeed * impactItemBase.Mass * forward;

                    if (other.contacts.Length > 0)
                    {//策划说要这样处理
                        // Makes the hit body dynamic, because a kinematic Rigidbody is not moved
                        // by forces.
                        other.rigidbody.isKinematic = false;

                        impactItemBase.CurRigidbody.AddForceAtPosition(-itemForwardDir, other.contacts[0].point, ForceMode.Impulse);
                    }

                    // The vehicle pays the full breakage threshold plus the scaled item impulse,
                    // e.g. 40000 + 3333 * 0.5 ≈ 41667. The car's velocity is then replaced by the
                    // reduced speed along the reversed impulse direction.
                    impulseResult = impactItemBase.BreakageImpluse + GetImpulseValue(itemForwardDir) * impactItemBase.DamageVehicleCoef;
                    CutDurable(impulseResult);
                    //特效表现
                    PlayCollisionFx(impulseResult, pos);

                    //下降
                    CurRigidbody.velocity = -nextPlayerSpeed * forward;

                }
                else
                {//破碎不了（有减速）
                    // The item holds: loss is the impulse times DamageVehicleCoef, and the item
                    // still gets BeHit, but the car's velocity is not changed here.
                    impulseResult = impulse * impactItemBase.DamageVehicleCoef;
                    CutDurable(impulseResult);
                    //特效播放
                    PlayCollisionFx(impulseResult, pos);

                    impactItemBase.BeHit(impulse);
                }
            }

            return;
        }

        impulseResult = GetImpulseValue(other.impulse);
        CutDurable(impulseResult);
        //特效播放
        PlayCollisionFx(impulseResult, pos);
    }

    private float GetImpulseValue(Vector3 impulse)
    {
        // Euclidean length, the same as Vector3.magnitude; (3, 4, 0) gives 5.
        return Mathf.Sqrt(impulse.x * impulse.x + impulse.y * impulse.y + impulse.z * impulse.z);
    }

    /// <summary>
    /// 关闭Impact
    /// </summary>
    public void CloseImpact()
    {
        this.IsOpenImpact = false;
    }
    /// <summary>
    /// 开启Impact
    /// </summary>
    public void OpenImpact()
    {
        this.IsOpenImpact = true;
    }

    /// <summary>
    /// 加载耐久信息
    /// </summary>
    public void LoadDurableInfo()
    {
        VehicleContent vehicleContent = UtilsTools.FindVehicleContent(this._vehicleData.VehicleId);
        VehicleInfo vehicleInfoDat = SaveDataManager.Instance.GetVehicleInfo(this._vehicleData.VehicleId);

        // Save data holds durability as a coefficient, which is scaled by rigidbody mass here.
        // CurDurableCoef 0.8 on a car of mass 1000 gives 800, and SaveDurableInfo divides by the
        // same mass to store 0.8 again.
        this.SurplusDruable = vehicleInfoDat.CurDurableCoef * this.CurRigidbody.mass;//剩余耐久度（初始为100%）
        // The total depends on the durability level from save data and is also scaled by mass.
        this.TotalDruable = vehicleContent.GetTotalDurableCoef(vehicleInfoDat.DurableLv) * this.CurRigidbody.mass;
        this.AutoCutDownDrubaleSpeed = vehicleContent.AutoCutDownDurableCoef * this.CurRigidbody.mass;

        // Both flags are cleared before the check, so a loaded vehicle at half durability or less
        // gets its penalties applied again.
        this._doneBreakDownPunishment = false;
        this._doneBreakDownPunishment50 = false;
        this.TryDoBreakDownPunishment();
    }
    /// <summary>
    /// 保存耐久信息
    /// </summary>
    public void SaveDurableInfo()
    {
        float dur = this.SurplusDruable / this.CurRigidbody.mass;
        SaveDataManager.Instance.SaveDurableInfo(this._vehicleData.VehicleId, dur);
    }

    /// <summary>
    /// 记录车体损坏信息
    /// </summary>
    public void RecoredCarDamageInfo()
    {
        //记录crashsample信息
        EVP.VehicleDamage vehicleDamage = this._vehicleData.VehicleDamage;
        if (vehicleDamage == null)
        {
            Debug.Log("车体没有损坏组件！");
            return;
        }

        // One vertex array per damage mesh, in the order of vehicleDamage.meshes;
        // LoadCarDamageInfo writes them back by the same index.
        Vector3[][] vertices = new Vector3[vehicleDamage.meshes.Length][];
        for (int i = 0; i < vehicleDamage.meshes.Length; ++i)
        {
            vertices[i] = vehicleDamage.meshes[i].mesh.vertices;
        }

        CarDamageInfoDatContent contentDat = new CarDamageInfoDatContent(vertices);
        SaveDataManager.Instance.SaveVehicleDamageInfo(this._vehicleData.VehicleId, contentDat);
    }
    /// <summary>
    /// 读取车体损坏信息
    /// </summary>
    public void LoadCarDamageInfo()
    {
        EVP.VehicleDamage vehicleDamage = this._vehicleData.VehicleDamage;
        if (vehicleDamage == null)
        {
            Debug.Log("车体没有损坏组件！");
            return;
        }

        CarDamageInfoDatContent content = SaveDataManager.Instance.LoadVehicleDamageInfo(this._vehicleData.VehicleId);
        // Without saved data, the meshes keep their current vertices.
        if (content != null)
        {
            for (int i = 0; i < vehicleDamage.meshes.Length; ++i)
            {
                vehicleDamage.meshes[i].mesh.vertices = content.MeshsVertices[i];
            }
        }
    }

    /// <summary>
    /// 耐久消耗
    /// </summary>
    /// <param name="value"></param>
    private void CutDurable(float value)
    {
        this.ChangeDurable(-value);//耐久消耗
        this.TryDoBreakDownPunishment();
    }
    /// <summary>
    /// 耐久恢复
    /// </summary>
    /// <param name="percent">恢复的百分比</param>
    public void AddDurableByPercent(float percent)
    {
        // Percent is a fraction of the total, e.g. 0.25 on a total of 1000 adds 250 before
        // clamping.
        this.ChangeDurable(this.TotalDruable * percent);
        this.TryRecoverVehicleProperty();
    }
    public void ChangeDurable(float value)
    {
        this.SurplusDruable += value;

        // Clamped to the range 0 to TotalDruable.
        if (this.SurplusDruable > this.TotalDruable)
        {
            this.SurplusDruable = this.TotalDruable;
        }

        if (this.SurplusDruable < 0)
        {
            this.SurplusDruable = 0;
        }

        // The warning flag read and saved here is keyed by the current vehicle id from
        // CitySimulation.VehicleManager, so the warning shows once for that id.
        if (this.SurplusDruable / this.TotalDruable < LowDurableWarn && SaveDataManager.Instance.GetDurableWarn(CitySimulation.VehicleManager.Instance.CurVehicleData.VehicleId) == false)
        {
            //显示提示
            WarnDialog.Instance.ShowByAnim();
            SaveDataManager.Instance.SetDurableWarn(CitySimulation.VehicleManager.Instance.CurVehicleData.VehicleId, true);
        }
    }

    //连朝对象设置惩罚属性
    private void BreakDownPunishment(VehicleController.BreakDownEnum breakDownPercent)
    {
        VehicleInfo vehicleInfoDat = SaveDataManager.Instance.GetVehicleInfo(this._vehicleData.VehicleId);
        VehicleContent vehicleContent = UtilsTools.FindVehicleContent(this._vehicleData.VehicleId);
        VehiclePropertyConfig vehicleProperty = new VehiclePropertyConfig(vehicleContent, vehicleInfoDat.PowerLv, vehicleInfoDat.ControlLv);

        if (breakDownPercent == VehicleController.BreakDownEnum.Percent0)
        {
            this._vehicleData.VehicleController.SetVehicleBreakDownProperty(vehicleProperty, VehicleController.BreakDownEnum.Percent0);
            this._doneBreakDownPunishment = true;
        }
        else if (breakDownPercent == VehicleController.BreakDownEnum.Percent50)
        {
            this._vehicleData.VehicleController.SetVehicleBreakDownProperty(vehicleProperty, VehicleController.BreakDownEnum.Percent50);
            this._doneBreakDownPunishment50 = true;
        }
    }
    /// <summary>
    /// 尝试执行损坏惩罚属性
    /// </summary>
    private void TryDoBreakDownPunishment()
    {
        // Both checks run in order, so one hit from 60% to 0 applies the 50% penalty and then the
        // 0% penalty, leaving the 0% properties in effect.
        if (this.CurSurplusDruablePercent <= 0.5f && this._doneBreakDownPunishment50 == false)
        {//50%
            this.BreakDownPunishment(VehicleController.BreakDownEnum.Percent50);
        }

        if (this.SurplusDruable <= 0 && this._doneBreakDownPunishment == false)
        {//0%
            this.BreakDownPunishment(VehicleController.BreakDownEnum.Percent0);
        }
    }
    /// <summary>
    /// 尝试恢复车辆属性
    /// </summary>
    private void TryRecoverVehicleProperty()
    {
        if (this._doneBreakDownPunishment == true)
        {//0% have
            // After a repair from a 0% penalty, durability above 0 but under half gets the 50%
            // properties back, and half or more restores full properties. Durability still at 0
            // keeps the penalty.
            if (this.SurplusDruable > 0 && this.CurSurplusDruablePercent < 0.5f)
            {
                this.RecoverVehicleProperty(false);
            }
            else if (this.CurSurplusDruablePercent >= 0.5f)
            {
                this.RecoverVehicleProperty(true);
            }
        }

        // At exactly 0.5 the 50% penalty stays, which matches the <= 0.5 test that applied it.
        if (this._doneBreakDownPunishment50 == true && this.CurSurplusDruablePercent > 0.5f)
        {//50%
            this.RecoverVehicleProperty(true);
        }
    }
    /// <summary>
    /// 恢复车辆
    /// </summary>
    /// <param name="isDurableOver50"></param>
    private void RecoverVehicleProperty(bool isDurableOver50)
    {
        VehicleInfo vehicleInfoDat = SaveDataManager.Instance.GetVehicleInfo(this._vehicleData.VehicleId);
        VehicleContent vehicleContent = UtilsTools.FindVehicleContent(this._vehicleData.VehicleId);
        VehiclePropertyConfig vehicleProperty = new VehiclePropertyConfig(vehicleContent, vehicleInfoDat.PowerLv, vehicleInfoDat.ControlLv);

        if (isDurableOver50)
        {//50~100  
            this._vehicleData.VehicleController.SetVehicleProperty(vehicleProperty);
            this._doneBreakDownPunishment = false;
            this._doneBreakDownPunishment50 = false;
        }
        else
        {//<50 and >0
            // The 50% flag is left set, so a later repair above half still restores full
            // properties.
            this._vehicleData.VehicleController.SetVehicleBreakDownProperty(vehicleProperty, VehicleController.BreakDownEnum.Percent50);
            this._doneBreakDownPunishment = false;
        }
    }

    /// <summary>
    /// 小碰撞
    /// </summary>
    /// <param name="pos"></param>
    private void PlaySmallCollisionFx(Vector3 pos)
    {
        FxControlManager.Instance.PlayFx(1002004, pos);
    }
    /// <summary>
    /// 中碰撞
    /// </summary>
    /// <param name="pos"></param>
    private void PlayMidCollisionFx(Vector3 pos)
    {
        FxControlManager.Instance.PlayFx(1002002, pos);
    }
    /// <summary>
    /// 大碰撞
    /// </summary>
    /// <param name="pos"></param>
    private void PlayBigCollisionFx(Vector3 pos)
    {
        FxControlManager.Instance.PlayFx(1002003, pos);
    }
    private void PlayCollisionFx(float impulseResult, Vector3 pos)
    {
        // Example: impulseResult 5000 on a car of mass 1000 gives 5, a mid effect; 41667 gives
        // about 41.7, a big effect.
        float coef = impulseResult / this.CurRigidbody.mass;

        if (coef < COLLISION_SMALL_FX_COFF)
        {
            this.PlaySmallCollisionFx(pos);
        }
        else if (coef >= COLLISION_SMALL_FX_COFF && coef < COLLISION_MID_FX_COFF)
        {
            this.PlayMidCollisionFx(pos);
        }
        else
        {
            this.PlayBigCollisionFx(pos);
        }
    }


    /// <summary>
    /// 初始化设置组件
    /// </summary>
    [ContextMenu("初始化设置组件")]
    private void InitSetCom()
    {
        this.Init();
    }

    /// <summary>
    /// Handler type for onNoviceGuideHandle; it receives the transform of the trigger collider that
    /// was entered.
    /// </summary>
    public delegate void OnNoviceGuideColliderDelegate(Transform transform); //碰撞新手引导信息返回
}
