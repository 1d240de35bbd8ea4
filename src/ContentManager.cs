/*
 * Builds all tables eagerly in the private constructor on the first read of Instance. Each table
 * goes through ReadTable, which turns the text asset into header and rows. Load then makes one
 * content object per row, lets it parse itself through FormatTxtData and keys it by the Id it set.
 * Afterwards the dictionaries are public fields shared by every caller.
 */
using System.Collections.Generic;
using TelleVan;
using UnityEngine;

/// <summary>
/// 配置表管理 首次使用时从 Resources/Config 读入全部配置
/// 表格式: 制表符分隔的文本, 第一行为列名, 之后每行一条配置
/// </summary>
public class ContentManager
{
    private const string CONFIG_PATH = "Config/";

    private static ContentManager _instance;

    public static ContentManager Instance
    {
        get
        {
            // Lazy creation without a lock. If the constructor throws, _instance stays null and
            // the next read tries again.
            if (_instance == null)
            {
                _instance = new ContentManager();
            }
            return _instance;
        }
    }

    public Dictionary<int, VehicleContent> DicVehicleContents;
    public Dictionary<int, TaskContent> DicTaskConents;
    public Dictionary<int, ItemContent> DicItemContents;
    public Dictionary<int, MissionContent> DicMissionContents;
    public Dictionary<int, JobPickPatientContent> DicJobPickPatientContents;
    public Dictionary<int, JobEndlessPickPatientContent> DicJobEndlessPickPatientContents;
    public Dictionary<int, PatientPosContent> DicPatientPosContents;
    public Dictionary<int, ShipmentConfigContent> DicShipmentConfigContents;
    public Dictionary<int, PlotContent> DicPlotContents;
    public Dictionary<int, DayInfoConfigContent> DicDayInfoConfigContent;
    public Dictionary<int, RechargeContent> DicRechargeContents;
    public Dictionary<int, AlneNorProduct> DicAlneNorRechargeContents;
    public Dictionary<int, CameraViewConfigContent> DicCameraViewConfigContents;
    public Dictionary<int, CollectPropConfigContent> DicCollectPropConfigContents;
    public Dictionary<int, MapIconContent> DicMapIconContents;
    public Dictionary<int, SoundContent> DicSoundContents;
    public Dictionary<int, GuideExplainContent> DicGuideExplainContents;
    public Dictionary<int, FxContent> DicFxContents;

    private ContentManager()
    {
        // One bad or missing table stops the whole constructor, so no table is available until all
        // of them load.
        DicVehicleContents = Load<VehicleContent>("Vehicle");
        DicTaskConents = Load<TaskContent>("Task");
        DicItemContents = Load<ItemContent>("Item");
        DicMissionContents = Load<MissionContent>("Mission");
        DicJobPickPatientContents = Load<JobPickPatientContent>("JobPickPatient");
        DicJobEndlessPickPatientContents = Load<JobEndlessPickPatientContent>("JobEndlessPickPatient");
        DicPatientPosContents = Load<PatientPosContent>("PatientPos");
        DicShipmentConfigContents = Load<ShipmentConfigContent>("ShipmentConfig");
        DicPlotContents = Load<PlotContent>("Plot");
        DicDayInfoConfigContent = Load<DayInfoConfigContent>("DayInfoConfig");
        DicRechargeContents = Load<RechargeContent>("Recharge");
        DicAlneNorRechargeContents = Load<AlneNorProduct>("AlneNorProduct");
        DicCameraViewConfigContents = Load<CameraViewConfigContent>("CameraViewConfig");
        DicCollectPropConfigContents = Load<CollectPropConfigContent>("CollectPropConfig");
        DicMapIconContents = Load<MapIconContent>("MapIcon");
        DicSoundContents = Load<SoundContent>("Sound");
        DicGuideExplainContents = Load<GuideExplainContent>("GuideExplain");
        DicFxContents = Load<FxContent>("Fx");
    }

    public List<T> DataToList<T>(Dictionary<int, T> dic)
    {
        // Returns a new list of the values, so changing it leaves the dictionary untouched.
        return new List<T>(dic.Values);
    }

    private static Dictionary<int, T> Load<T>(string tableName) where T : BaseContent, new()
    {
        Dictionary<int, T> dic = new Dictionary<int, T>();
        foreach (List<string> row in ReadTable(tableName).rows)
        {
            T content = new T();
            content.FormatTxtData(row);
            // Add throws when two rows parse to the same Id.
            dic.Add(content.Id, content);
        }
        return dic;
    }

    private static DataTable ReadTable(string tableName)
    {
        // Resources.Load returns null for a missing asset, so the next line then throws.
        TextAsset asset = Resources.Load<TextAsset>(CONFIG_PATH + tableName);
        // Lines split on '\n' and each drops a trailing '\r', so LF and CRLF files read the same.
        string[] lines = asset.text.Split('\n');
        DataTable table = new DataTable { rows = new List<List<string>>() };
        // Row 0 is the header; data starts at index 1.
        table.columnNames = new List<string>(lines[0].TrimEnd('\r').Split('\t'));
        table.columnNumber = table.columnNames.Count;
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            // Empty lines, such as the one after a final newline, are skipped. Rows shorter than
            // the header are kept as they are, without padding.
            if (line.Length > 0)
            {
                table.rows.Add(new List<string>(line.Split('\t')));
            }
        }
        return table;
    }
}
