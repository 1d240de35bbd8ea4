// Stands in for the missing prefabs: what only a prefab's data held and no placeholder rule gives (a cargo's or a
// car's mass, a trigger's or a body's size, a map icon's kind), by the Resources path the game
// loads, only what a job needs. Run on the blank placeholder when it is first loaded.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public static void Register()
    {
        var list = new Dictionary<string, Action<GameObject>>
        {
            // 任务目标: 触发区大小和地图图标
            ["JobPrefab/DeliverySystemJob"] = go =>
            {
                Trigger(go, "GetPatientsTrigger", MapIconType.Patient);
                Trigger(go, "FinishTrigger", MapIconType.Shipment);
            },
            ["JobPrefab/EndlessPickPatientsJob"] = go =>
            {
                Trigger(go, "GetPatientsTrigger", MapIconType.Patient);
                Trigger(go, "HospitalTrigger", MapIconType.Hospital);
            },
            // 装货小游戏的摄像机: 对着物流站的货车
            [CameraShipment.PREFAB_PATH] = go =>
            {
                go.transform.position = GameConfig.SHIPMENT_CAMERA_ORIGINAL_POS;
                go.transform.eulerAngles = GameConfig.SHIPMENT_CAMERA_ORIGINAL_ANGLES;
            },
            // 商店: 体力列表起初隐藏; 免费按钮上的 LimitButton 在实例化时就醒来
            ["NewUIDialog/RechargeWindowPanel"] = go => go.transform.Find("Window/RechargeScrollRect/Viewport/RechargeEnergyList").gameObject.SetActive(false),
            ["UIComponet/RechargeItem"] = go => go.transform.Find("Free/BtnFreeGet").gameObject.AddComponent<LimitButton>(),
            // 全局地图: 图像占满画布的高
            ["NewUIDialog/GobalMapDialog"] = go => go.transform.Find("MapMask/MiniMapRenderTexGlobal").GetComponent<RawImage>().rectTransform.sizeDelta = new Vector2(600, 600),
            ["Prop/CollectMoney"] = go => Icon(go, MapIconType.Money),
            ["Prop/CollectRepir"] = go => Icon(go, MapIconType.Repair),
            ["Prop/CollectTime"] = go => Icon(go, MapIconType.Time),
        };
        // 玩家车辆: 标签, 车重, 地图图标
        for (int id = 1001; id <= 1004; id++)
        {
            list["Vehicle/Ambulance_" + id] = go =>
            {
                go.tag = "Player";
                go.GetComponent<Rigidbody>().mass = 1500;
                Icon(go.transform.Find("MapIcon_Vehicle").gameObject, MapIconType.Vehicle);
            };
        }
        // 交通车辆: 车重, 车身碰撞体, 红绿灯检测触发器
        for (int i = 0; i <= 12; i++)
        {
            list["Traffic/VehcileTraffic_" + i] = go =>
            {
                go.GetComponent<Rigidbody>().mass = 1500;
                go.transform.Find("TrafficVehicleBodyCollider").gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
                go.GetComponent<VehicleAi>().TrafficLightDetector.gameObject.AddComponent<BoxCollider>();
            };
        }
        // 抛掷的货物: 标签, 质量和碰撞体
        foreach (string cargo in new[] { "Cargo_BigBox", "Cargo_SmallBox", "Cargo_RedOilDrum", "Cargo_WhiteOilDrum", "Cargo_Wood" })
        {
            list["ThrowCargoPrefab/" + cargo] = go =>
            {
                go.tag = "ThrowCargo";
                go.GetComponent<Rigidbody>().mass = 30;
                go.AddComponent(cargo.Contains("OilDrum") ? typeof(MeshCollider) : cargo.Contains("Wood") ? typeof(CapsuleCollider) : typeof(BoxCollider));
            };
        }
        EngineHost.Prefabs = list;
    }

    private static void Trigger(GameObject job, string path, MapIconType icon)
    {
        SphereCollider trigger = job.transform.Find(path).GetComponent<SphereCollider>();
        trigger.radius = 6;
        trigger.isTrigger = true;
        Icon(trigger.transform.Find("MapIcon").gameObject, icon);
    }

    private static void Icon(GameObject go, MapIconType icon)
    {
        go.AddComponent<MapIcon>().IconType = icon;
    }
}
