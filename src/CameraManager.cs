/*
 * Creates each camera wrapper once at start-up, loading each prefab from its PREFAB_PATH through
 * UtilsTools.LoadGameObject and binding its component, then exposes them as read-only properties.
 * The manager keeps itself across scene loads. The four wrapper types shown start with rendering
 * off from their own Init. The manager also deactivates their objects and leaves only
 * Projector_CameraFollow active.
 */
using UnityEngine;

/// <summary>
/// 摄像机管理类
/// 管理所有摄像机的初始化和打开
/// </summary>
public class CameraManager : BaseSinglton<CameraManager>
{
    private CameraChooseVehicle _cameraChooseVehicle;
    /// <summary>
    /// 展览场景的选车摄像机
    /// </summary>
    public CameraChooseVehicle CameraChooseVehicle { get { return _cameraChooseVehicle; } }

    private CameraExhibitionVehicle _cameraExhibitionVehicle;
    /// <summary>
    /// 展览场景中关于载具展示的摄像机
    /// </summary>
    public CameraExhibitionVehicle CameraExhibitionVehicle { get { return _cameraExhibitionVehicle; } }

    private CameraFollowDrive _cameraFollowDrive;
    public CameraFollowDrive CameraFollowDrive { get { return _cameraFollowDrive; } }

    private CameraShipment _cameraShipment;
    /// <summary>
    /// 发货摄影机
    /// </summary>
    public CameraShipment CameraShipment { get { return _cameraShipment; } }

    private Projector_CameraFollow _Projector_CameraFollow;

    /// <summary>
    /// 大厅播放器视口crt效果特效摄影机
    /// </summary>
    public Projector_CameraFollow Projector_CameraFollow { get { return _Projector_CameraFollow; } }

    /// <summary>
    /// Creation order is chooser, follow-drive, exhibition, shipment, then Projector_CameraFollow;
    /// the properties stay null until Init has run.
    /// </summary>
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
        CreateChooseVehicleCamera();
        CreateFollowDriveCamera();
        CreateCameraExhibitionVehicle();
        CreateShipmentCamera();
        CreateCameraFollow();

    }
    public override void Build()
    {

    }

    public void CreateChooseVehicleCamera()
    {
        GameObject go = UtilsTools.LoadGameObject(CameraChooseVehicle.PREFAB_PATH);
        _cameraChooseVehicle = CameraChooseVehicle.BuildBind(go);
        // SetVisble deactivates the whole GameObject, on top of the camera that Init has already
        // disabled.
        _cameraChooseVehicle.SetVisble(false);
    }

    public void CreateFollowDriveCamera()
    {
        GameObject go = UtilsTools.LoadGameObject(CameraFollowDrive.PREFAB_PATH);
        _cameraFollowDrive = CameraFollowDrive.BuildBind(go);
        _cameraFollowDrive.SetVisble(false);
    }

    public void CreateCameraExhibitionVehicle()
    {
        GameObject go = UtilsTools.LoadGameObject(CameraExhibitionVehicle.PREFAB_PATH);
        _cameraExhibitionVehicle = CameraExhibitionVehicle.BuildBind(go);
        _cameraExhibitionVehicle.SetVisble(false);
    }

    public void CreateShipmentCamera()
    {
        GameObject go = UtilsTools.LoadGameObject(CameraShipment.PREFAB_PATH);
        _cameraShipment = CameraShipment.BuildBind(go);
        _cameraShipment.SetVisble(false);
    }

    public void CreateCameraFollow()
    {
        GameObject go = UtilsTools.LoadGameObject(Projector_CameraFollow.PREFAB_PATH);
        Debug.Log(go.gameObject.name);
        _Projector_CameraFollow = Projector_CameraFollow.BuildBind(go);
        // This one is set visible at creation, unlike the other four.
        _Projector_CameraFollow.SetVisble(true);
    }
}
