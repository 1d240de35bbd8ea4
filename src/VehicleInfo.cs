/*
 * Saved state of one vehicle: ownership flags, three zero-based upgrade levels and current
 * durability. IsTryOwn is kept only in memory. Level limits and coefficients are looked up from
 * the vehicle's table entry by Id on every access, so that entry must exist whenever an instance
 * is built or read. The preview members turn coefficients into the integers the upgrade screen
 * shows.
 */
using System;

/// <summary>
/// 载具存档
/// </summary>
[Serializable]
public class VehicleInfo
{
    public int Id;
    public bool IsUnlock;
    public bool IsOwn;
    //等级从0开始
    public int PowerLv;
    public int ControlLv;
    public int DurableLv;
    public float CurDurableCoef;    //当前耐久
    public bool IsLowDurableWarn;   //低耐久已警报

    //试驾中 不存档
    [NonSerialized]
    private bool _isTryOwn;
    public bool IsTryOwn { get => _isTryOwn; set => _isTryOwn = value; }

    public VehicleInfo(int id)
    {
        Id = id;
        // A new vehicle starts at DurableLv 0 with that level's full durability. The lookup runs
        // here, so the table entry for id must already be loaded.
        CurDurableCoef = CurVehicleContent.GetTotalDurableCoef(DurableLv);
    }

    public VehicleContent CurVehicleContent => UtilsTools.FindVehicleContent(Id);

    public int MaxLv => CurVehicleContent.MaxLv;

    /// <summary>
    /// 升级 耐久升级时当前耐久同样增加
    /// </summary>
    public void AddPropertyLv(int value, VehiclePropertyType propertyType)
    {
        switch (propertyType)
        {
            case VehiclePropertyType.Power:
                // Levels are capped at MaxLv - 1. With MaxLv 5, PowerLv 3 plus 4 becomes 4. A
                // negative value is not floored at zero.
                PowerLv = Math.Min(PowerLv + value, MaxLv - 1);
                break;
            case VehiclePropertyType.Control:
                ControlLv = Math.Min(ControlLv + value, MaxLv - 1);
                break;
            case VehiclePropertyType.Durable:
                float oldTotal = CurVehicleContent.GetTotalDurableCoef(DurableLv);
                DurableLv = Math.Min(DurableLv + value, MaxLv - 1);
                // Only the gain in the level total is added, so damage already taken is kept. With
                // totals 100 and 120, a CurDurableCoef of 70 becomes 90.
                CurDurableCoef += CurVehicleContent.GetTotalDurableCoef(DurableLv) - oldTotal;
                break;
        }
    }

    #region 升级界面显示 (动力、操控系数×100, 耐久本身即百分数)

    public int CurPowerPreviewValue => ToPreview(CurVehicleContent.GetTotalPowerCoef(PowerLv));
    public int CurControlPreviewValue => ToPreview(CurVehicleContent.GetTotalControlCoef(ControlLv));
    /// <summary>
    /// Durability is rounded as it is, while power and control are first scaled by 100.
    /// </summary>
    public int CurDurablePreviewValue => (int)Math.Round(CurVehicleContent.GetTotalDurableCoef(DurableLv));

    /// <summary>
    /// At the top level NextLv returns the same level, so the addition is 0.
    /// </summary>
    public int NextPowerLvAddition => ToPreview(CurVehicleContent.GetTotalPowerCoef(NextLv(PowerLv))) - CurPowerPreviewValue;
    public int NextControlLvAddition => ToPreview(CurVehicleContent.GetTotalControlCoef(NextLv(ControlLv))) - CurControlPreviewValue;
    public int NextDurableLvAddition => (int)Math.Round(CurVehicleContent.GetTotalDurableCoef(NextLv(DurableLv))) - CurDurablePreviewValue;

    /// <summary>
    /// Reads the cost at the current level. At the top level this still indexes the cost list.
    /// </summary>
    public int NextUpGradePowerLvCost() => CurVehicleContent.GetUpgradeCost(VehiclePropertyType.Power, PowerLv);
    public int NextUpGradeControlLvCost() => CurVehicleContent.GetUpgradeCost(VehiclePropertyType.Control, ControlLv);
    public int NextUpGradeDurableLvCost() => CurVehicleContent.GetUpgradeCost(VehiclePropertyType.Durable, DurableLv);

    private int NextLv(int lv) => Math.Min(lv + 1, MaxLv - 1);

    /// <summary>
    /// Math.Round rounds exact halves to even. For example, 0.125 times 100 gives 12.5, which
    /// becomes 12.
    /// </summary>
    private static int ToPreview(float coef) => (int)Math.Round(coef * 100);

    #endregion
}
