/*
 * Scene entry point. Awake binds the city config to PlayerData and builds the camera, vehicle,
 * minimap and collectible managers. Start plays menu music, starts the novice guide if it has not
 * been completed, places the current vehicle and the vehicle-selection camera at the show point,
 * and makes the vehicle visible. The main menu, collectibles and traffic open through StartIn,
 * which Start calls only once the guide is complete.
 */
using UnityEngine;

//城市开始入口脚本类
public class CityStartIn : MonoBehaviour
{

    public CityConfig CityConfig;

    public MiniMap MiniMap;

	void Awake()
	{
		//绑定城市配置
		PlayerData.Instance.BindCityConfig(CityConfig);

		// The city config is bound before Start, because Start reads
		// PlayerData.Instance.CityConfig.
		BaseSinglton<CameraManager>.Instance.Build();
        BaseSinglton<CitySimulation.VehicleManager>.Instance.Build();
		BaseSinglton<MiniMapManager>.Instance.Build();
		BaseSinglton<CollectPropManager>.Instance.Build();
    }

    void Start () 
    {
        BaseSinglton<BgmSounds>.Instance.PlayMainMenuBgm();
        if (!PlayerPrefsTools.IsCompleteGuide)
        {
            BaseSinglton<NoviceGuideManager>.Instance.BeginGuide();
        }

		BaseSinglton<MiniMapManager>.Instance.BindMiniMap(MiniMap);

        //改变车辆位置，与外观模型
        PlayerData.Instance.CityConfig.RandomVehiclePos();
		// RandomVehiclePos runs before CurVehicleShowPos is read, the same order
		// ChangeDriveVehicle uses.
		PlayerData.Instance.CityConfig.CurVehicleShowPos.SetVehiclePos(BaseSinglton<CitySimulation.VehicleManager>.Instance.CurDriveVehicleObj.transform);
		PlayerData.Instance.CityConfig.CurVehicleShowPos.SetCameraPos(BaseSinglton<CameraManager>.Instance.CameraChooseVehicle.transform);

		//打开车辆外观
        BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.SetVisble(true);

        if (PlayerPrefsTools.IsCompleteGuide) //新手引导完成
        {
            StartIn();
        }
		
	}

    //正常入口
    public static void StartIn()
    {
        // Public and static, so code outside this scene object can open the normal start-up, for
        // example after the guide.
        BaseDialog<NewMainMenuDialog>.Instance.ShowByAnim();

		BaseSinglton<CollectPropManager>.Instance.OpenCollectProp(CollectPropType.Money);
        BaseSinglton<CollectPropManager>.Instance.OpenCollectProp(CollectPropType.Repair);
        BaseSinglton<RoadCenter>.Instance.ActiveTraffic();
    }
}
