// The build's scene list and what each scene holds: 0 FirstIn (the start), 1 Loading, 2 City,
// 3 GamePlay and 4 Practice (empty). The City scene holds the few objects the game's code needs to
// start and run its jobs, where the game's data places things: a show point, rescue points, the depot
// (the shipment point, the truck's door and bed), a ring of roads with one crossing and its lights,
// and the eight street props.
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // 城市中心: 游戏数据里的病人点, 收集点和物流站都在它周围 (x -420..-150, z 360..616)
    public static readonly Vector3 Center = new Vector3(-285, 0, 488);

    /// <summary>
    /// Scenes are registered under their SceneNames index; GamePlay and Practice build nothing.
    /// </summary>
    public static void Register()
    {
        Prefabs.Register();
        EngineHost.RegisterScene(SceneNames.FirstIn, "FirstIn", () => new GameObject("FirstIn").AddComponent<FirstInStartIn>());
        EngineHost.RegisterScene(SceneNames.Loading, "Loading", BuildLoading);
        EngineHost.RegisterScene(SceneNames.City, "City", BuildCity);
        EngineHost.RegisterScene(SceneNames.GamePlay, "GamePlay", () => { });
        EngineHost.RegisterScene(SceneNames.Practice, "Practice", () => { });
    }

    /// <summary>
    /// The parent is set before the position, and position is the world position, so children such
    /// as the truck's parts take absolute map coordinates whatever their parent's place.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// LoadingScene is added last, so the progress image and the two inactive logos already exist
    /// when the component is added.
    /// </summary>
    private static void BuildLoading()
    {
        GameObject root = new GameObject("LoadingScene");
        root.AddComponent<Canvas>();
        Child(root, "ImgProcess", Vector3.zero).AddComponent<Image>();
        foreach (string logo in new[] { "LogoCN", "LogoEN" })
        {
            GameObject go = Child(root, logo, Vector3.zero);
            go.AddComponent<Image>();
            go.SetActive(false);
        }
        root.AddComponent<LoadingScene>();
    }

    private static void BuildCity()
    {
        GameObject city = new GameObject("CityConfig");
        CityConfig config = city.AddComponent<CityConfig>();
        config.MapCenterPosition = Center;
        // MapSize is copied to the minimap below.
        config.MapSize = 400;

        // The show point sits at Center under a holder object. Its camera point is 2 m up and 6 m
        // toward -z. VehicleShowPos is added only after that child exists.
        GameObject showPos = Child(Child(city, "VehicleShowPos", Vector3.zero), "ShowPos", Center);
        Child(showPos, "CameraVehiclePos", Center + new Vector3(0, 2, -6));
        config.VehicleShowPoss = new[] { showPos.AddComponent<VehicleShowPos>() };
        GameObject rescue = Child(city, "RescuePosFather", Vector3.zero);
        // Both rescue points share one name and are told apart only by their place in
        // RescuePosList.
        config.RescuePosList.Add(Child(rescue, "RescuePos", new Vector3(-300, 0, 440)).transform);
        config.RescuePosList.Add(Child(rescue, "RescuePos", new Vector3(-230, 0, 500)).transform);

        // 物流站: 货车停车点, 车厢门, 车厢 (计数落入的货物) 和它的底板
        Child(city, "ShipmentPos", GameConfig.TRUCK_SHIPMENT_POS);
        GameObject truck = Child(city, "Truck", GameConfig.TRUCK_SHIPMENT_POS);
        Child(truck, "Basketry_Door", new Vector3(-308.9f, 1.5f, 459.3f));
        GameObject bed = Child(truck, "Basketry", new Vector3(-308, 1.2f, 462.1f));
        bed.tag = "Basketry";
        // The trigger is centred 1.2 m up with height 4.4, spanning y -1.0 to 3.4. The floor box
        // below, centred at -1 with height 4, has its top at y 1.
        BoxCollider bedArea = bed.AddComponent<BoxCollider>();
        bedArea.size = new Vector3(7, 4.4f, 5.5f);
        bedArea.isTrigger = true;
        bed.AddComponent<CargoTransport>();
        Child(truck, "BasketryFloor", new Vector3(-308, -1, 462.1f)).AddComponent<BoxCollider>().size = new Vector3(7, 4, 5.5f);

        // 四条道路围成一圈 (距中心 100 米), 一条支路在下边的中点与它相交 (交通在离玩家 70-120 米的区域内生成)
        GameObject road = Child(city, "Road", Vector3.zero);
        // Each corner joins the next, and the modulo closes the ring (3 back to 0). This gives a
        // 200 m square with sides 100 m from Center.
        Vector3[] corners = { new Vector3(-100, 0, -100), new Vector3(100, 0, -100), new Vector3(100, 0, 100), new Vector3(-100, 0, 100) };
        for (int i = 0; i < corners.Length; i++)
        {
            Road(config, Child(road, "Road" + i, Vector3.zero), Center + corners[i], Center + corners[(i + 1) % corners.Length]);
        }
        // Road4 runs along z from -60 to -140, so it crosses the ring's lower side (z -100) at x
        // 0. That is the crossing below.
        Road(config, Child(road, "Road4", Vector3.zero), Center + new Vector3(0, 0, -60), Center + new Vector3(0, 0, -140));

        // 路口: 两组红绿灯, 先绿的一组在支路上, 另一组在环路上
        TrafficLightSystem cross = Child(Child(city, "Cross", Vector3.zero), "TrafficLightSystem", Center + new Vector3(0, 0, -100)).AddComponent<TrafficLightSystem>();
        // Group 0 (30 s) holds the branch-road light 10 m north of the crossing, facing traffic
        // toward -z. Group 1 (10 s) holds the ring light 10 m west, facing traffic toward +x.
        cross.TrafficLightsGroups = new[] { new TrafficLightGroup { ThroughTime = 30 }, new TrafficLightGroup { ThroughTime = 10 } };
        cross.TrafficLightsGroups[0].TrafficLights.Add(Light(cross.gameObject, Center + new Vector3(0, 0, -90), Vector3.back));
        cross.TrafficLightsGroups[1].TrafficLights.Add(Light(cross.gameObject, Center + new Vector3(-10, 0, -100), Vector3.right));

        // 八种冲撞物摆在展示点正前方 (不锁地的各立在一块路面上, 替身物理没有地面; 路面顶比车身底低 1 厘米, 车撞不到它), 如 CityConfig 的编辑器菜单 "加载冲撞物" 所做
        GameObject items = Child(city, "ImpactItem", Vector3.zero);
        // Props stand 8 m apart along +z, from 32 m (i 0) to 88 m (i 7) in front of Center.
        System.Type[] kinds = { typeof(AdBox), typeof(Bench), typeof(FireHydrant), typeof(Garbage), typeof(LightFire), typeof(Mailbox), typeof(MetalBarrier), typeof(TrashBin) };
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject item = Child(items, kinds[i].Name, Center + new Vector3(0, 0, 32 + 8 * i));
            item.layer = LayersName.LayerProp;
            item.AddComponent<BoxCollider>();
            // The BoxCollider and the layer are set before the impact component is added.
            // InitSetCom runs before IslockGround is read.
            BaseImpactItem impact = (BaseImpactItem)item.AddComponent(kinds[i]);
            impact.InitSetCom();
            config.ImpactItems.Add(impact);
            if (!impact.IslockGround)
            {
                // The 0.2 m thick pavement is centred 0.61 m below the item, so its top is 0.51 m
                // below the item's origin.
                Child(items, "Pavement", item.transform.position + 0.61f * Vector3.down).AddComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
            }
        }

        GameObject miniMap = new GameObject("MiniMap");
        miniMap.transform.position = Center + new Vector3(0, 200, 0);
        MiniMap map = miniMap.AddComponent<MiniMap>();
        map.MapSize = config.MapSize;

        // CityStartIn is created last and gets the finished config and minimap.
        CityStartIn startIn = new GameObject("CityStartIn").AddComponent<CityStartIn>();
        startIn.CityConfig = config;
        startIn.MiniMap = map;
    }

    private static void Road(CityConfig config, GameObject splineGo, Vector3 from, Vector3 to)
    {
        for (int p = 0; p <= 4; p++)
        {
            // Five control points sit at 0, 1/4, 1/2, 3/4 and 1 of the road; on a 200 m side that
            // is one every 50 m. They exist before CurvySpline is added.
            Child(splineGo, "CP" + p, Vector3.Lerp(from, to, p / 4f)).AddComponent<CurvySplineSegment>();
        }
        CurvySpline spline = splineGo.AddComponent<CurvySpline>();
        config.RoadSphineList.Add(spline);
        // Each road gets its own RoadAreaData at its midpoint, built with 50 and holding only that
        // spline.
        RoadAreaData area = new RoadAreaData(Vector3.Lerp(from, to, 0.5f), 50);
        area.AddSplineToList(spline);
        config.ListRoadAreaData.Add(area);
    }

    // 一盏红绿灯: 路上的等待区, 其下的检测区, 紧靠其后的限速碰撞体 (dir: 车流方向)
    private static TrafficLight Light(GameObject system, Vector3 at, Vector3 dir)
    {
        GameObject go = Child(system, "TrafficLight", at);
        // dir must be an axis unit vector. For Vector3.back, across = (8,4,8) - (0,0,6) = (8,4,2):
        // 8 m across the road, 2 m along it. The limit box is one metre shallower, (8,4,1), and
        // 1.5 m ahead along dir.
        Vector3 across = new Vector3(8, 4, 8) - 6 * new Vector3(Mathf.Abs(dir.x), 0, Mathf.Abs(dir.z));
        Child(go, "WaitArea", at).AddComponent<BoxCollider>().size = across;
        Child(go, "ProofArea", at + Vector3.down).AddComponent<BoxCollider>().size = new Vector3(8, 1, 8);
        BoxCollider limit = Child(go, "RateLimitCollider", at + 1.5f * dir).AddComponent<BoxCollider>();
        limit.size = across - new Vector3(Mathf.Abs(dir.x), 0, Mathf.Abs(dir.z));
        TrafficLight light = go.AddComponent<TrafficLight>();
        // SendMessage reaches every component on the light's object, so InitSet runs once the
        // wait, proof and limit colliders exist.
        go.SendMessage("InitSet");
        return light;
    }
}
