// The build's scene list and what each scene holds: 0 FirstIn (the start), 1 Loading, 2 City,
// 3 GamePlay and 4 Practice (empty). The City scene holds the few objects the game's code needs to
// start and run its jobs: a show point, a rescue point, the shipment point and the
// truck door, and a ring of roads.
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(SceneNames.FirstIn, "FirstIn", () => new GameObject("FirstIn").AddComponent<FirstInStartIn>());
        EngineHost.RegisterScene(SceneNames.Loading, "Loading", BuildLoading);
        EngineHost.RegisterScene(SceneNames.City, "City", BuildCity);
        EngineHost.RegisterScene(SceneNames.GamePlay, "GamePlay", () => { });
        EngineHost.RegisterScene(SceneNames.Practice, "Practice", () => { });
    }

    private static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }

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
        config.MapSize = 400;

        GameObject showPos = Child(Child(city, "VehicleShowPos", Vector3.zero), "ShowPos", Vector3.zero);
        Child(showPos, "CameraVehiclePos", new Vector3(0, 2, -6));
        config.VehicleShowPoss = new[] { showPos.AddComponent<VehicleShowPos>() };
        config.RescuePosList.Add(Child(Child(city, "RescuePosFather", Vector3.zero), "RescuePos", new Vector3(0, 0, 40)).transform);
        Child(city, "ShipmentPos", new Vector3(20, 0, 0));
        Child(city, "Basketry_Door", new Vector3(20, 1, -2));
        Child(city, "Cross", Vector3.zero);
        Child(city, "ImpactItem", Vector3.zero);

        // 四条道路围成一圈, 距展示点约 100 米 (交通在 70-120 米的区域内生成)
        GameObject road = Child(city, "Road", Vector3.zero);
        Vector3[] corners = { new Vector3(-100, 0, -100), new Vector3(100, 0, -100), new Vector3(100, 0, 100), new Vector3(-100, 0, 100) };
        for (int i = 0; i < corners.Length; i++)
        {
            GameObject splineGo = Child(road, "Road" + i, Vector3.zero);
            Vector3 from = corners[i], to = corners[(i + 1) % corners.Length];
            for (int p = 0; p <= 4; p++)
            {
                Child(splineGo, "CP" + p, Vector3.Lerp(from, to, p / 4f)).AddComponent<CurvySplineSegment>();
            }
            CurvySpline spline = splineGo.AddComponent<CurvySpline>();
            config.RoadSphineList.Add(spline);
            RoadAreaData area = new RoadAreaData(Vector3.Lerp(from, to, 0.5f), 50);
            area.AddSplineToList(spline);
            config.ListRoadAreaData.Add(area);
        }

        GameObject miniMap = new GameObject("MiniMap");
        miniMap.transform.position = new Vector3(0, 200, 0);
        MiniMap map = miniMap.AddComponent<MiniMap>();
        map.MapSize = config.MapSize;

        CityStartIn startIn = new GameObject("CityStartIn").AddComponent<CityStartIn>();
        startIn.CityConfig = config;
        startIn.MiniMap = map;
    }
}
