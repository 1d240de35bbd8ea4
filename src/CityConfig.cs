/*
 * Set-up data for one city scene. Context-menu commands collect vehicle show points, impact items,
 * rescue points and road splines from named child objects. InitSetRoadArea then divides the square
 * map into an N×N grid and keeps only the cells that contain the start of some road spline. It
 * reads RoadSphineList, so InitSet must run first. At runtime the class picks random show points,
 * resets every impact item, finds the rescue point nearest a vehicle, and exposes grid cells from
 * which a random road can be drawn.
 */
using EVP;
using FluffyUnderware.Curvy;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城市配置表
/// </summary>
public class CityConfig : MonoBehaviour
{
    /// <summary>
    /// 车辆展示点
    /// </summary>
    [Header("选车展示点")]
    public VehicleShowPos[] VehicleShowPoss;

    /// <summary>
    /// Set only by RandomVehiclePos, and null until that method first runs.
    /// </summary>
    private VehicleShowPos _curVehicleShowPos;

    /// <summary>
    /// 地图中心点
    /// </summary>
    [Tooltip("地图中心点")]
    public Vector3 MapCenterPosition;

    [Header("冲撞物")]
    /// <summary>
    /// 冲撞物集合
    /// </summary>
    public List<BaseImpactItem> ImpactItems = new List<BaseImpactItem>();


    #region RecoverImpact
    private Coroutine _recoverImpactItemCoroutine;
    #endregion

    /// <summary>
    /// 救援停车点集合
    /// </summary>
    [Header("救援停车点")]
    public List<Transform> RescuePosList = new List<Transform>();


    /// <summary>
    /// 道路曲线列表
    /// </summary>

    [Header("道路曲线")]
    public List<CurvySpline> RoadSphineList = new List<CurvySpline>();

    [Header("区域划分")]
    /// <summary>
    /// 每边的节点数量，相当于把整个地图范围切成NxN的块
    /// </summary>
    [Tooltip("边节点数量，把整个地图划分为N*N的块")]
    [Range(2, 16)] public int SideNodeCount = 8;

    /// <summary>
    /// 地图大小边长，单位米
    /// </summary>
    [Tooltip("地图大小")]
    public int MapSize = 200;


    /// <summary>
    /// 当前地图下持有道路点的小区域数据
    /// </summary>
    public List<RoadAreaData> ListRoadAreaData = new List<RoadAreaData>();


    #region LoadVehicleShowPorce 载入车辆展示点

    [ContextMenu("加载车辆展示点")]
    void LoadVehicleShowPos()
    {
        Debug.Log("加载车量展示点...");
        // GetComponentsInChildren also includes a VehicleShowPos on the found child itself.
        VehicleShowPoss = transform.Find("VehicleShowPos").GetComponentsInChildren<VehicleShowPos>();
        Debug.Log("加载车量展示点-完成");
    }
    /// <summary>
    /// 随机展示点
    /// </summary>
    /// <returns></returns>
    public VehicleShowPos RandomVehiclePos()
    {
        // Throws when the array is empty. Integer Random.Range excludes its upper bound, so ind is
        // between 0 and Length-1.
        if (VehicleShowPoss.Length == 0)
        {
            throw new System.Exception("VehicleShowPoss 为空");
        }
        int ind = Random.Range(0, VehicleShowPoss.Length);
        _curVehicleShowPos = VehicleShowPoss[ind];
        return _curVehicleShowPos;
    }

    /// <summary>
    /// 当前展示点
    /// </summary>
    public VehicleShowPos CurVehicleShowPos { get { return _curVehicleShowPos; } }

    /// <summary>
    /// 发货点
    /// </summary>
    /// <returns></returns>
    public Vector3 ShipmentPos()
    {
        // Looked up by name on every call. If there is no ShipmentPos child, Find returns null and
        // reading position throws.
        return transform.Find("ShipmentPos").position;
    }

    #endregion



    #region Impact 冲撞物

    /// <summary>
    /// 加载冲撞物
    /// </summary>
    [ContextMenu("加载冲撞物")]
    private void LoadImpactItem()
    {
        Debug.Log("加载并初始化冲撞物...");
        // Cleared first so that running the command again does not add items twice.
        ImpactItems.Clear();
        SeachImpactItemInitSet(transform.Find("ImpactItem"));
        Debug.Log("加载并初始化冲撞物-完成");
    }

    /// <summary>
    /// 拿取初始化设置冲撞物
    /// </summary>
    private void SeachImpactItemInitSet(Transform root)
    {
        // Depth-first walk. Each item is set up and added before its children are searched, so
        // nested items are found too.
        foreach (Transform tr in root)
        {
            BaseImpactItem item = tr.GetComponent<BaseImpactItem>();
            if (item != null)
            {
                // InitSetCom makes the item's current pose its recovery pose.
                item.InitSetCom();
                ImpactItems.Add(item);
            }
            SeachImpactItemInitSet(tr);
        }
    }

    /// <summary>
    /// 恢复冲撞物
    /// </summary>
    public void RecoverImpactItem()
    {
        for (int i = 0; i < ImpactItems.Count; i++)
        {
            ImpactItems[i].RecoverItem();
        }
    }

    /// <summary>
    /// Resets one item per frame to spread the cost, then clears the stored handle.
    /// </summary>
    System.Collections.IEnumerator IeRecoverImpactItem()
    {
        for (int i = 0; i < ImpactItems.Count; i++)
        {
            ImpactItems[i].RecoverItem();
            yield return new WaitForEndOfFrame();
        }
        _recoverImpactItemCoroutine = null;
    }

    #endregion

    #region FindRescue 寻找救援
    /// <summary>
    /// 查找最近救援停车点
    /// </summary>
    /// <returns></returns>
    public Transform FindNearlyRescuePos(Transform vehiclePos)
    {

        if (RescuePosList.Count <= 0)
        {
            // With no rescue points, the vehicle is turned to face its heading flattened onto the
            // horizontal plane, and the vehicle's own transform is returned.
            Vector3 forward = Vector3.ProjectOnPlane(vehiclePos.forward, Vector3.up).normalized;
            vehiclePos.rotation = Quaternion.LookRotation(forward);
            Debug.Log("救援点为空!取当前车辆位置");

            return vehiclePos;
        }

        Transform retTr = RescuePosList[0];
        float minDis = Vector3.Distance(retTr.position, vehiclePos.position);
        // Strict less-than means that, on a tie, the earlier point in the list is kept.
        for (int i = 0; i < RescuePosList.Count; i++)
        {
            float dis = Vector3.Distance(RescuePosList[i].position, vehiclePos.position);
            if (dis < minDis)
            {
                retTr = RescuePosList[i];
                minDis = dis;
            }
        }
        return retTr;
    }

    /// <summary>
    /// 加载救援停车点
    /// </summary>
    [ContextMenu("加载救援停车点")]
    private void InitSetRescuePos()
    {
        Debug.Log("加载并初始化救援停车点...");
        RescuePosList.Clear();
        Transform rescuePosFather = transform.Find("RescuePosFather");
        // Only direct children are added, in hierarchy order. Enumerating a Transform yields its
        // children as object, hence the cast.
        foreach (var item in rescuePosFather)
        {
            RescuePosList.Add((Transform)item);
        }
        Debug.Log("加载并初始化救援停车点-完成");
    }

    #endregion
    #region LoadCurRoad 加载道路
    /// <summary>
    /// 初始化道路
    /// </summary>
    [ContextMenu("初始化道路曲线")]
    private void InitSet()
    {
        RoadSphineList.Clear();
        // Road splines are collected and their GameObjects deactivated, while the Road and Cross
        // parents are activated. Cross splines are also deactivated but are not added to the list.
        RoadSphineList.AddRange(transform.Find("Road").GetComponentsInChildren<CurvySpline>());

        for (int i = 0; i < RoadSphineList.Count; i++)
        {
            RoadSphineList[i].gameObject.SetActive(false);
        }

        transform.Find("Road").gameObject.SetActive(true);
        transform.Find("Cross").gameObject.SetActive(true);
        CurvySpline[] tempCrossSplineList = transform.Find("Cross").GetComponentsInChildren<CurvySpline>();
        for (int i = 0; i < tempCrossSplineList.Length; i++)
        {
            tempCrossSplineList[i].gameObject.SetActive(false);
        }

        Debug.Log("初始化完成！");
    }

    /// <summary>
    /// 划分区域
    /// </summary>
    [ContextMenu("划分地图区域")]
    private void InitSetRoadArea()
    {
        // Example: with MapSize 200 and SideNodeCount 8, each cell is 25 m wide. With the centre
        // at x=0, z=0, the grid starts at (-100, -100).
        float areaSize = (float)MapSize / SideNodeCount; // 每个区域的边长
        float originLeft = MapCenterPosition.x - MapSize * 0.5f; // 地图原点（左下角），计算原点以切割地图点
        float originBottom = MapCenterPosition.z - MapSize * 0.5f; // 地图原点（左下角），计算原点以切割地图点
        ListRoadAreaData.Clear();

        // 把道路点都提取出来
        List<CurvySplineSegment> ControlPointList = new List<CurvySplineSegment>();
        for (int i = 0; i < RoadSphineList.Count; i++)
        {
            // Only each spline's first visible control point is used. A spline is therefore placed
            // in the cell containing its start, not in every cell it crosses.
            ControlPointList.Add(RoadSphineList[i].FirstVisibleControlPoint);
        }
        Debug.Log("获取到道路点数目为：" + ControlPointList.Count);

        Debug.Log("开始划分生成区域....");
        // 先创建各个区域
        int areaCount = SideNodeCount * SideNodeCount;
        for (int i = 0; i < areaCount; ++i)
        {
            // Cell i sits in column i / N along z and row i % N along x. With N=8, i=10 gives row
            // 2 and column 1, so its centre is at x = -100 + 25*2.5 = -37.5 and z = -100 + 25*1.5
            // = -62.5 in the example above.
            int idxColumn = i / SideNodeCount;
            int idxRow = (i % SideNodeCount);
            Vector3 center = new Vector3(originLeft + areaSize * (idxRow + 0.5f), MapCenterPosition.y, originBottom + areaSize * (idxColumn + 0.5f));
            RoadAreaData areaData = new RoadAreaData(center, areaSize);
            ListRoadAreaData.Add(areaData);
        }

        Debug.Log("开始分配点到区域中");
        // 分配RoadPoint到对应的区域中
        for (int i = 0; i < ControlPointList.Count; i++)
        {
            for (int j = 0; j < ListRoadAreaData.Count; j++)
            {
                // Cells are half-open. A point on a shared border belongs to exactly one cell. A
                // point on the map's right or top edge, or outside the map, belongs to none.
                if (ListRoadAreaData[j].IsInArea(ControlPointList[i].position))
                {
                    ListRoadAreaData[j].AddSplineToList(ControlPointList[i].Spline);
                }
            }
        }

        // 把区域内没有点的都先移除去
        for (int i = ListRoadAreaData.Count - 1; i >= 0; --i)
        {
            if (!ListRoadAreaData[i].HaveSpline)
            {
                ListRoadAreaData.RemoveAt(i);
            }
        }
    }
    #endregion
}


/// <summary>
/// 道路分区
/// </summary>
[System.Serializable]
public class RoadAreaData
{
    /// <summary>
    /// A square cell on the XZ plane, given by its centre and side length. It also holds the
    /// distinct splines whose first control point falls inside it.
    /// </summary>
    public Vector3 AreaCenter;
    public float AreaSize;
    public List<CurvySpline> ListSpline;

    public RoadAreaData(Vector3 center, float size)
    {
        AreaCenter = center;
        AreaSize = size;
        ListSpline = new List<CurvySpline>();
    }

    private float BorderLeft { get { return AreaCenter.x - AreaSize * 0.5f; } }
    private float BorderRight { get { return AreaCenter.x + AreaSize * 0.5f; } }
    private float BorderTop { get { return AreaCenter.z + AreaSize * 0.5f; } }
    private float BorderBottom { get { return AreaCenter.z - AreaSize * 0.5f; } }

    /// <summary>
    /// 是否含有道路
    /// </summary>
    public bool HaveSpline
    {
        get { return ListSpline.Count > 0 ? true : false; }
    }

    /// <summary>
    /// 是否在该区域中
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsInArea(Vector3 pos)
    {
        //x为水平方向，z为垂直方向
        if (pos.x >= BorderLeft && pos.x < BorderRight &&
            pos.z >= BorderBottom && pos.z < BorderTop)
            return true;
        return false;
    }

    /// <summary>
    /// 增加道路
    /// </summary>
    public void AddSplineToList(CurvySpline spline)
    {
        // Contains is a linear search, and it keeps each spline at most once per cell.
        if (!ListSpline.Contains(spline))
        {
            ListSpline.Add(spline);
        }
    }

    /// <summary>
    /// 尝试获取随机道路路线
    /// </summary>
    /// <param name="spline"></param>
    /// <returns></returns>
    public bool TryGetRandomSpline(out CurvySpline spline)
    {
        // An empty cell returns false and a null spline. Otherwise the spline is picked uniformly
        // at random from the stored list.
        if (ListSpline.Count > 0)
        {
            spline = ListSpline[Random.Range(0, ListSpline.Count)];
            return true;
        }
        spline = null;
        return false;
    }
}
