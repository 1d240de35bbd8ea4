/*
 * Holds one vehicle's table row. FormatTxtData fills every field by fixed column position, and
 * later calls index the per-level coefficient and cost lists with a zero-based level. MaxLv, which
 * comes from the power list, sets how many levels the other lists must cover.
 */
using System.Collections.Generic;

/// <summary>
/// 载具配置
/// 系数表按等级(从0开始)列出, 表长即最大等级数; 升级花费表为该等级升到下一级的花费
/// </summary>
public class VehicleContent : BaseContent
{
    public string Name;
    public string NameEn;
    public int Price;
    public UnlockCondition UnlockCondition;
    public int StarDriveAdditionDesId;  //明星车手限定说明 多语言Id
    public string PrefabPath;
    public string TexturePath;
    public int CameraConfigId;
    public int RepairCost;              //耐久归零时的维修费用
    public float AutoCutDownDurableCoef;//行驶中每秒耐久损耗
    public string DamageInfoPath;       //车体损坏记录 (persistentDataPath下)
    private List<float> _powerCoefs;
    private List<float> _controlCoefs;
    private List<float> _durableCoefs;
    private List<int> _powerCosts;
    private List<int> _controlCosts;
    private List<int> _durableCosts;

    /// <summary>
    /// Reads columns 0 to 17 in a fixed order. A row shorter than 18 cells throws on indexing, and
    /// a malformed number cell throws in int.Parse or float.Parse.
    /// </summary>
    public override void FormatTxtData(List<string> rowData)
    {
        Id = int.Parse(rowData[0]);
        Name = rowData[1];
        NameEn = rowData[2];
        Price = int.Parse(rowData[3]);
        // The number is cast to the enum with no range check, so an unlisted value is kept as it
        // is.
        UnlockCondition = (UnlockCondition)int.Parse(rowData[4]);
        StarDriveAdditionDesId = int.Parse(rowData[5]);
        PrefabPath = rowData[6];
        TexturePath = rowData[7];
        CameraConfigId = int.Parse(rowData[8]);
        RepairCost = int.Parse(rowData[9]);
        AutoCutDownDurableCoef = float.Parse(rowData[10]);
        _powerCoefs = ContentTools.FormatStringToFloatList(rowData[11]);
        _controlCoefs = ContentTools.FormatStringToFloatList(rowData[12]);
        _durableCoefs = ContentTools.FormatStringToFloatList(rowData[13]);
        _powerCosts = ContentTools.FormatStringToIntList(rowData[14]);
        _controlCosts = ContentTools.FormatStringToIntList(rowData[15]);
        _durableCosts = ContentTools.FormatStringToIntList(rowData[16]);
        DamageInfoPath = rowData[17];
    }

    /// <summary>
    /// Only the power list is counted. With 5 power entries the levels are 0 to 4, and the control
    /// and durable lists need at least that many entries.
    /// </summary>
    public int MaxLv => _powerCoefs.Count;

    public float GetTotalPowerCoef(int lv) => _powerCoefs[lv];
    public float GetTotalControlCoef(int lv) => _controlCoefs[lv];
    public float GetTotalDurableCoef(int lv) => _durableCoefs[lv];

    /// <summary>
    /// Any type that is not Power or Control, Durable included, reads the durable list. The entry
    /// at lv is the cost of leaving lv, and an lv beyond the list throws.
    /// </summary>
    public int GetUpgradeCost(VehiclePropertyType propertyType, int lv)
    {
        switch (propertyType)
        {
            case VehiclePropertyType.Power:
                return _powerCosts[lv];
            case VehiclePropertyType.Control:
                return _controlCosts[lv];
            default:
                return _durableCosts[lv];
        }
    }
}
