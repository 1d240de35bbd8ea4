/*
 * Tests city traffic. RoadCenter deploys navigators, each driving a car, on the roads around
 * Scenes.Center: a ring 100 m out on each side, plus a branch at x 0. Navigators reads the
 * navigator pool's used list. OneCarOn stops the city's traffic, places the player's car, and
 * starts one Car3 on a road from CityConfig.RoadSphineList, so each test can watch that single
 * car. Positions are measured from the center with At, and the assertions check state, speed and
 * place after set waits or frame counts.
 */
using System.Collections.Generic;
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using Xunit;

// City traffic: RoadCenter deploys navigators with their cars on the host's ring of roads, a car
// follows its navigator, stops at red lights and behind obstacles, reacts to hits, and the pools.
public class TrafficTests
{
    private static List<VehicleNavigator> Navigators()
    {
        // Covers every navigator object the pool has handed out, whether or not it is currently in
        // use.
        return BaseSinglton<TrafficPartPoolMangaer>.Instance.VehicleNavigatorPool.ListObjUsed.Select(o => o.VehicleNavigator).ToList();
    }

    // A later run: the main menu turns the traffic on.
    private static void StartWithTraffic()
    {
        string data = GameHost.Start(6);
        EngineHost.Quit();
        // The first start only creates the save; the traffic comes with the second start from the
        // same data.
        GameHost.Start(6, data);
    }

    // A point of the host's city, from its center.
    private static Vector3 At(float x, float z)
    {
        return Scenes.Center + new Vector3(x, 0, z);
    }

    // With the city's traffic stopped, one car driven by one navigator on the road from At(-100,-100) to At(100,-100).
    private static VehicleAi DriveOneCar()
    {
        GameHost.Start(6);
        return OneCarOn(0, At(0, -80), 0);
    }

    // With the city's traffic stopped, the player's car put at the given place and heading, one car driven on the given road.
    private static VehicleAi OneCarOn(int roadIndex, Vector3 player, float heading)
    {
        BaseSinglton<RoadCenter>.Instance.StopAllTrafficvehcle();
        BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform.position = player;
        BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform.eulerAngles = new Vector3(0, heading, 0);
        CurvySpline road = PlayerData.Instance.CityConfig.RoadSphineList[roadIndex];
        // The car and its navigator are both activated before StartNavigator gives the car to the
        // navigator for the chosen road.
        VehicleAi ai = TrafficVehicleObj.New(TrafficVehicleType.Car3).AI;
        ai.gameObject.SetActive(true);
        VehicleNavigatorObj navigator = VehicleNavigatorObj.New();
        navigator.Obj.SetActive(true);
        navigator.VehicleNavigator.StartNavigator(ai, road);
        return ai;
    }

    private static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size)
    {
        GameObject go = new GameObject(name);
        // Parented without keeping the world position, then placed at the given world point. The
        // box collider gives sensors and hits something to meet.
        go.transform.SetParent(parent, false);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    [Fact]
    public void MenuDeploysTrafficThatDrivesTheRoadsIsRecycledWhenFarAndRedeployed()
    {
        StartWithTraffic();
        EngineHost.Wait(8);

        List<VehicleNavigator> navigators = Navigators();
        // After 8 s the menu is expected to have between 8 and 18 navigators.
        Assert.InRange(navigators.Count, 8, 18);
        List<VehicleAi> driving = navigators.Where(n => n.VehicleAi != null && n.VehicleAi.AiState == VehicleAiState.Move).Select(n => n.VehicleAi).ToList();
        Assert.True(driving.Count >= navigators.Count / 2);   // 其余的还在等安全位置落车
        Dictionary<VehicleAi, Vector3> before = driving.ToDictionary(a => a, a => a.transform.position);
        EngineHost.Wait(1);
        // 在环形道路上 (|x| 或 |z| 为 100) 或支路上 (x 为 0), 朝导航前进
        Assert.All(driving, a => { Vector3 p = a.transform.position - Scenes.Center; Assert.True(Mathf.Abs(Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.z)) - 100) < 1 || Mathf.Abs(p.x) < 1); });
        // More than half of the moving cars must have gone over 1 m in that second.
        Assert.True(driving.Count(a => Vector3.Distance(before[a], a.transform.position) > 1) > driving.Count / 2);

        // 自动检查 (17.5 s) 回收离玩家 120 米外的车辆, 然后重新生成
        int used = navigators.Count(n => n.IsBeUsed);
        // Waits up to 300 frames until the number of used navigators changes.
        for (int i = 0; i < 30 * 10 && navigators.Count(n => n.IsBeUsed) == used; i++)
        {
            EngineHost.Frame();
        }
        Vector3 player = BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform.position;
        int afterCheck = navigators.Count(n => n.IsBeUsed);
        Assert.True(afterCheck < used);
        // 同一帧里重新生成了一辆
        Assert.True(navigators.Count(n => n.IsBeUsed && Vector3.Distance(n.VehicleAi.transform.position, player) > 120) <= 1);
        // Each used navigator has exactly one active car.
        Assert.Equal(Navigators().Count(n => n.IsBeUsed), GameObject.FindObjectsOfType<VehicleAi>().Count(a => a.gameObject.activeInHierarchy && a.IsActiveAi));
        EngineHost.Wait(10);
        Assert.True(Navigators().Count(n => n.IsBeUsed) > afterCheck);
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void EditorSetupDividesTheMapIntoAreasAndGroupsTheCrossroadsLights()
    {
        GameHost.Start(6);
        CityConfig config = PlayerData.Instance.CityConfig;
        config.SideNodeCount = 3;
        // SendMessage calls the setup method by name. After it, each road must belong to exactly
        // one area.
        config.SendMessage("InitSetRoadArea");   // the editor's "划分地图区域"
        Assert.All(config.RoadSphineList, road => Assert.Single(config.ListRoadAreaData, area => area.ListSpline.Contains(road)));

        TrafficLightSystem cross = GameObject.Find("Cross").GetComponentInChildren<TrafficLightSystem>();
        TrafficLight[] lights = cross.GetComponentsInChildren<TrafficLight>();
        cross.SendMessage("InitSet");   // the editor's "初始化设置": a group for each child
        // After setup each light has a group of its own, in the same order as the children.
        Assert.Equal(lights, cross.TrafficLightsGroups.Select(group => Assert.Single(group.TrafficLights)));
    }

    [Fact]
    public void TrafficFlowSettingAndStopChangeTheTraffic()
    {
        StartWithTraffic();
        EngineHost.Wait(5);
        Device.Tap("TopMenu/BtnOption");
        EngineHost.Wait(1);
        Device.Slide("SliderTrafficFlow", 0);
        Device.Tap("Window/BtnSave");
        EngineHost.Wait(3);

        Assert.Equal(0f, PlayerPrefsTools.TrafficFlow);
        // A traffic flow of 0 brings the traffic down to RoadCenter.MIN_TRAFFIC_NAVIGATOR
        // navigators, and all of them are in use.
        Assert.Equal(RoadCenter.MIN_TRAFFIC_NAVIGATOR, Navigators().Count);
        Assert.Equal(RoadCenter.MIN_TRAFFIC_NAVIGATOR, Navigators().Count(n => n.IsBeUsed));

        BaseSinglton<RoadCenter>.Instance.StopAllTrafficvehcle();
        EngineHost.Wait(30);
        // Thirty seconds after the stop no navigator is in use and no car is driving.
        Assert.DoesNotContain(Navigators(), n => n.IsBeUsed);
        Assert.DoesNotContain(GameObject.FindObjectsOfType<VehicleAi>(), a => a.gameObject.activeInHierarchy && a.IsActiveAi);
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void CarFollowsItsRoadStopsAtTheRedLightGoesOnGreenAndStopsAtTheEnd()
    {
        VehicleAi ai = DriveOneCar();
        // 城市路口的第二组: 环路上 x = -10 处的红绿灯
        TrafficLight light = GameObject.Find("Cross").GetComponentInChildren<TrafficLightSystem>().TrafficLightsGroups[1].TrafficLights[0];

        EngineHost.Wait(5);
        Assert.Equal(VehicleAiState.Move, ai.AiState);
        // After 5 s the car is moving along the z = -100 line past x -97, while this light is red.
        Assert.True(ai.transform.position.x - Scenes.Center.x > -97 && Mathf.Abs(ai.transform.position.z - At(0, -100).z) < 0.5f);
        Assert.Equal(TrafficLight.LightState.RedLight, light.CurState);

        EngineHost.Wait(15);
        Assert.Equal(VehicleAiState.Waiting, ai.AiState);
        Assert.True(ai.VehicleSpeed < 0.5f);
        // It waits stopped between x -14 and -9, just before the light.
        Assert.InRange(ai.transform.position.x - Scenes.Center.x, -14, -9);

        EngineHost.Wait(10);   // 第一组 30 秒后变红, 再过 2 秒第二组变绿
        Assert.Equal(TrafficLight.LightState.GreenLight, light.CurState);
        Assert.Equal(VehicleAiState.Move, ai.AiState);
        EngineHost.Wait(25);
        // On green it goes on and comes to a stop near the end of the road, between x 80 and 100.
        Assert.InRange(ai.transform.position.x - Scenes.Center.x, 80, 100);
        Assert.True(ai.VehicleSpeed < 0.5f);
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void CarStopsBehindAnObstacle()
    {
        VehicleAi ai = DriveOneCar();
        Box("Truck", null, At(-40, -100), new Vector3(2, 2, 2));
        EngineHost.Wait(20);
        // Stopping behind an obstacle keeps the Move state, unlike the Waiting state at a red
        // light.
        Assert.Equal(VehicleAiState.Move, ai.AiState);
        Assert.True(ai.VehicleSpeed < 0.5f);
        // The 2 m box at x -40 stops the car between x -47 and -42.
        Assert.InRange(ai.transform.position.x - Scenes.Center.x, -47, -42);
    }

    [Fact]
    public void CarFollowsThePlayersSlowCarAndTakesABumpFromItAsFromThePlayer()
    {
        GameHost.Start(6);
        Device.Tap("BtnFreeMode");
        EngineHost.Wait(2);
        Device.Tap("BtnStart");
        EngineHost.Wait(3);
        // 玩家车在 x 递减的路上, 挂 D 档不踩油门缓行 (约 10 km/h); 交通车从 50 米后开来
        VehicleAi ai = OneCarOn(2, At(50, 100), 270);
        EVP.VehicleController player = BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleController;
        Device.Tap("GearSelect/GearD");
        EngineHost.Wait(20);
        Assert.Equal(FrontSenorObstacleData.ObstacleType.PlayerVehicle, ai.FrontSenorObstacleData.CurObstacleType);
        // The car keeps 0.9 to 1.3 times the player's speed and stays 3 to 10 m behind.
        Assert.InRange(ai.VehicleSpeed / player.speed, 0.9f, 1.3f);
        Assert.InRange(ai.transform.position.x - player.transform.position.x, 3, 10);

        string hitBy = null;
        ai.BeenImpactEvent += tag => hitBy = tag;
        // Reversing with gas for 1.5 s backs the player into the car. The hit is reported with the
        // tag "Player" and takes durability.
        Device.Tap("GearSelect/GearR");
        Device.Hold("BtnGas");
        EngineHost.Wait(1.5f);
        Device.Release("BtnGas");
        Assert.Equal("Player", hitBy);
        Assert.True(ai.GetComponent<VehicleAiImpact>().SurplusDruable < ai.GetComponent<VehicleAiImpact>().TotalDruable);
    }

    [Fact]
    public void HitCarRecoversToItsRoadAndCrashedCarBrakesAndIsRecycledWhenFar()
    {
        VehicleAi ai = DriveOneCar();
        EngineHost.Wait(6);
        VehicleNavigator navigator = ai.Avigator;
        // 被撞偏离路线 (朝向偏 120 度)
        ai.transform.rotation = Quaternion.Euler(0, 210, 0);
        // The box overlaps the car for one frame and stands in for a hit.
        GameObject hit = Box("Hit", null, ai.transform.position, Vector3.one);
        EngineHost.Frame();
        Object.Destroy(hit);
        Assert.Equal(VehicleAiState.AwaryFromNavigation, ai.AiState);
        // Waits up to 900 frames for the car to leave the off-route state.
        for (int i = 0; i < 30 * 30 && ai.AiState == VehicleAiState.AwaryFromNavigation; i++)
        {
            EngineHost.Frame();
        }
        Assert.Equal(VehicleAiState.Move, ai.AiState);
        EngineHost.Wait(5);
        // Five seconds after recovering, the car is back within 2 m of the road line.
        Assert.True(Mathf.Abs(ai.transform.position.z - At(0, -100).z) < 2);

        // 重撞: 损坏, 刹停
        Rigidbody truck = Box("Truck", null, ai.transform.position, Vector3.one * 10).AddComponent<Rigidbody>();
        // A 1000-mass body at 100 m/s breaks the car in one frame.
        truck.velocity = new Vector3(0, 0, 100);
        truck.mass = 1000;
        EngineHost.Frame();
        Assert.Equal(VehicleAiState.Broken, ai.AiState);
        Object.Destroy(truck.gameObject);
        EngineHost.Wait(5);
        Assert.True(ai.VehicleSpeed < 0.1f);
        // A broken car brakes to a stop but keeps its navigator while the player is near.
        Assert.True(navigator.IsBeUsed);

        // The player is moved to z 300, about 400 m from the car. One frame later the navigator is
        // freed, the car is inactive, and its state is None.
        BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform.position = At(0, 300);
        EngineHost.Frame();
        Assert.False(navigator.IsBeUsed);
        Assert.False(ai.gameObject.activeSelf);
        Assert.Equal(VehicleAiState.None, ai.AiState);
    }

    [Fact]
    public void ReleasingTheTrafficPoolsDisposesTheRecycledCars()
    {
        VehicleAi ai = DriveOneCar();
        EngineHost.Wait(2);
        ai.Avigator.RecyleVehicleNavigatorAndVehicle();
        ObjPool<TrafficVehicleObj> pool = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_3;
        // Recycling puts the car into the Car3 pool's stack.
        Assert.Contains(pool.PrefabStrack, o => o.AI == ai);

        BaseSinglton<TrafficPartPoolMangaer>.Instance.ReleaseTrafficVehiclePool();
        EngineHost.Wait(1);
        Assert.Empty(pool.PrefabStrack);
        // After the release the car is destroyed; Unity's overloaded == makes a destroyed object
        // equal null.
        Assert.True(ai == null);
        // The next New builds a fresh car instead of reusing the old one.
        Assert.NotSame(ai, TrafficVehicleObj.New(TrafficVehicleType.Car3).AI);
    }

    [Fact]
    public void CarClearsALooseBinKnocksAnAdBoxAwayAndTheCityRecoversTheProps()
    {
        VehicleAi ai = DriveOneCar();
        VehicleAiImpact impact = ai.GetComponent<VehicleAiImpact>();
        BaseImpactItem bin = Box("TrashBin", null, At(-60, -100), Vector3.one).AddComponent<TrashBin>();
        BaseImpactItem adBox = Box("AdBox", null, At(-30, -100), Vector3.one).AddComponent<AdBox>();
        foreach (BaseImpactItem item in new[] { bin, adBox })
        {
            item.gameObject.layer = LayersName.LayerProp;
            // Each prop is put on the prop layer, set up, and registered in ImpactItems, so
            // RecoverImpactItem restores it later.
            item.InitSetCom();
            PlayerData.Instance.CityConfig.ImpactItems.Add(item);
        }
        // The ad box stays fixed (kinematic) until it is hit.
        Assert.True(adBox.CurRigidbody.isKinematic);

        bin.CurRigidbody.useGravity = false;   // 替身物理没有地面
        EngineHost.Wait(16);
        Assert.False(bin.gameObject.activeSelf);   // 撞后静止 4 秒清理
        Assert.False(adBox.CurRigidbody.isKinematic);
        Assert.True(Vector3.Distance(adBox.transform.position, At(-30, -100)) > 2);
        // Knocking the ad box away costs at least its BreakageImpluse in durability, and the car
        // keeps at least 1.
        Assert.InRange(impact.SurplusDruable, 1, impact.TotalDruable - adBox.BreakageImpluse);
        Assert.Equal(VehicleAiState.Move, ai.AiState);

        PlayerData.Instance.CityConfig.RecoverImpactItem();
        // Recovery puts the ad box back in its first place and makes it kinematic again.
        Assert.Equal(At(-30, -100), adBox.transform.position);
        Assert.True(adBox.CurRigidbody.isKinematic);
    }
}
