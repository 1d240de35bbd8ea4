/*
 * Holds one car's id and links to its parts, and sets the car up either for the player to drive or
 * for showroom display. Init stores the id after spawning. InitSettingVehicle then uses that id to
 * look up the car's content, applies the body texture and starts the lights and audio. Last, it
 * sets the layer, impact, damage and minimap icon by mode. The links are set in the inspector or
 * by the InitSet context menu.
 */
using EVP;
using UnityEngine;


/// <summary>
///	汽车数据类(所有 NPCCar, 玩家操控车辆等都需要挂载这个脚本)
/// </summary>
public class VehicleData : MonoBehaviour
{
    /// <summary>
    /// Read by InitSettingVehicle for the content lookup, so Init must run before it.
    /// </summary>
    private int _vehicleId;

	public VehicleController VehicleController;

    public GearBox GearBox;

	public Collider VehicleTaskCollider;

	public VehicleDamage VehicleDamage;

	public VehicleImpact VehicleImpact;
	
	public VehicleSkin VehicleSkin;

	public VehicleLight VehicleLight;

	public AmbulanceAudioController AudioController;

	public VehicleEffect VehicleEffect;

	[Header("小地图图标")] public GameObject MiniMapIcon;

	[Header("箭头高度")] public Vector3 ArrowOffset = new Vector3(0, 3.5f, 0);

    public VehicleData(int vehicleId)
    {
        _vehicleId = vehicleId;
    }
    
    /// <summary>
    /// 初始化车辆数据 (生成车辆时,赋值id)
    /// </summary>
    /// <param name="vehicleId"></param>
    public void Init(int vehicleId)
    {
        _vehicleId = vehicleId;
    }

    /// <summary>
    /// 展示模式的车辆初始化
    /// </summary>
    public void InitSettingVehicle(VehicleDataType vehicleDataType)
    {
	    VehicleContent vehicleContent = UtilsTools.FindVehicleContent(_vehicleId);
	    VehicleSkin.SetBodySkin(vehicleContent.TexturePath);
	    VehicleLight.InitSetting();
	    AudioController.InitSetting();
	    // Both modes share the steps above. Only the layer, impact, damage and minimap icon
	    // differ, and a value outside these two cases changes none of them.
	    switch (vehicleDataType)
	    {
		    case VehicleDataType.ForDrive:
				UtilsTools.SetLayer(gameObject,LayersName.LayerDriveVehicle,MiniMapIcon);
				VehicleImpact.enabled = true;
				VehicleDamage.enabled = true;
				MiniMapIcon.SetActive(true);
				break;
		    
		    case VehicleDataType.ForExhibition:
			    UtilsTools.SetLayer(gameObject, LayersName.LayerExhibitionVehicle, MiniMapIcon);
			    VehicleImpact.enabled = false;
			    VehicleDamage.enabled = false;
			    MiniMapIcon.SetActive(false);
			    break;
	    }
    }

    public void Init()
    {
    }

    public void SetVisble(bool isVisble)
    {
	    // VehicleObj is this component's own GameObject, so hiding it also disables this script
	    // and every other component on the car.
	    VehicleObj.SetActive(isVisble);
    }


    /// <summary>
    /// Editor helper. transform.Find needs direct children named TaskTrigger and MapIcon_Vehicle,
    /// and if either is missing the chained call throws.
    /// </summary>
    [ContextMenu("自动获取组件")]
    private void InitSet()
    {
	    VehicleController = gameObject.GetComponent<VehicleController>();
	    GearBox = gameObject.GetComponent<GearBox>();
	    VehicleTaskCollider = transform.Find("TaskTrigger").GetComponent<Collider>();
	    VehicleDamage = gameObject.GetComponent<VehicleDamage>();
	    VehicleImpact = gameObject.GetComponent<VehicleImpact>();
	    VehicleSkin = gameObject.GetComponent<VehicleSkin>();
	    VehicleLight = gameObject.GetComponent<VehicleLight>();
	    AudioController = gameObject.GetComponent<AmbulanceAudioController>();
	    MiniMapIcon = transform.Find("MapIcon_Vehicle").gameObject;
	    VehicleEffect = transform.GetComponent<VehicleEffect>();
    }

	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position + ArrowOffset,"GizmosIcon_ArrowPos.png");
	}

	public GameObject VehicleObj => gameObject;
    
    /// <summary>
    /// 车辆id
    /// </summary>
	public int VehicleId => _vehicleId;
	
	/// <summary>
	/// 车辆类型
	/// </summary>
	public enum VehicleDataType
	{
		/// <summary>
		/// 用于玩家控制
		/// </summary>
		ForDrive,
		
		/// <summary>
		/// 用于展示
		/// </summary>
		ForExhibition
	}
}
