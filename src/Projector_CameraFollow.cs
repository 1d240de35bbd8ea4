/*
 * Drives a projector fed by an orthographic child camera. Awake sizes the camera to the projector,
 * renders depth into a screen-sized texture and binds that texture to the projector material's
 * _ShadowTex. ChangeTarget and ChangeTargetOne place the rig at a fixed offset above and behind a
 * vehicle and switch the camera's culling mask between the driven and exhibition vehicle layers.
 * They also store the offset, which LateUpdate reapplies each frame so the rig follows the target
 * without turning.
 */
using EVP;
using UnityEngine;

/// <summary> 
/// 小地图黑框
/// </summary>
public class Projector_CameraFollow : MonoBehaviour
{
    public const string PREFAB_PATH = "Camera/Projector_Camera";

    public Transform Target;
    private Camera _camera;
    public VehicleController VehicleController;
    public Projector _projector;
    public RenderTexture RenderTexture;

    private Vector3 Dir;

    //初始化绑定
    public Transform tr;

    private void Awake()
    {

        _camera = gameObject.GetComponentInChildren<Camera>();
        // The projector must sit on the first child, while the camera may be anywhere below. Both
        // must exist when Awake runs.
        _projector = transform.GetChild(0).GetComponent<Projector>();
        tr = GetComponent<Transform>();

        _camera.orthographic = true;
        _camera.orthographicSize = _projector.orthographicSize;
        _camera.clearFlags = CameraClearFlags.Depth;
        // Matches the projector's aspect ratio to the screen, which is also the size of the render
        // texture.
        _projector.aspectRatio = (float)Screen.width / (float)Screen.height;

        // A texture assigned in the Inspector is kept but not attached here, so _ShadowTex uses
        // whatever targetTexture the camera already has.
        if (RenderTexture == null)
        {
            RenderTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.Depth);
            _camera.targetTexture = RenderTexture;
        }
        _projector.material.SetTexture("_ShadowTex", _camera.targetTexture);  // 设置投影该摄像机渲染出来的画面
    }

    //创建绑定
    public static Projector_CameraFollow BuildBind(GameObject parent)
    {
        Projector_CameraFollow controller = parent.GetComponent<Projector_CameraFollow>();
        if (controller != null)
        {
            Debug.Log(controller);
            return controller;
        }
        else
        {
            // AddComponent runs Awake immediately, so the camera and projector are ready before
            // Init makes the object persistent and enables the camera.
            controller = parent.AddComponent<Projector_CameraFollow>();
            controller.Init();
            return controller;
        }
    }

    private void Init()
    {
        DontDestroyOnLoad(gameObject);

        OpenRender();
    }

    public void OpenRender()
    {
        EnableCamera(true);
    }

    private void EnableCamera(bool isEnable)
    {
        // Writes only when the state actually changes.
        if (_camera.enabled != isEnable)
            _camera.enabled = isEnable;
    }

    private void LateUpdate()
    {
        if (Target == null)
        {
            return;
        }
        // Dir is target minus rig, so subtracting it restores the offset. After ChangeTarget, the
        // rig stays 10 units above and 7 units back along world z.
        tr.position = Target.position - Dir;
    }

    public void SetVisble(bool isVisble)
    {
        if (gameObject.activeSelf != isVisble)
        {
            gameObject.SetActive(isVisble);
        }
    }

    /// <summary>
    /// 改变渲染目标为地图载具
    /// </summary>
    /// <param name="vehicleController"></param>
    public void ChangeTarget(VehicleController vehicleController)
    {
        VehicleController = vehicleController;
        Target = vehicleController.transform;
        tr.position = new Vector3(Target.position.x, Target.position.y + 10f, Target.position.z - 7f);

        // Sets the driven-vehicle layer bit and clears the exhibition-vehicle bit, leaving other
        // layers as they were.
        _camera.cullingMask |= (1 << LayersName.LayerDriveVehicle);
        _camera.cullingMask &= ~(1 << LayersName.LayerExhibitionVehicle);
        Dir = Target.transform.position - tr.position;
    }

    public void ChangeTargetOne(VehicleData vehicleData)
    {
        Target = vehicleData.transform;
        // Uses a height of 5 instead of 10, does not set VehicleController, and flips the two
        // layer bits the other way.
        tr.position = new Vector3(Target.position.x, Target.position.y + 5f, Target.position.z - 7f);

        _camera.cullingMask |= (1 << LayersName.LayerExhibitionVehicle);
        _camera.cullingMask &= ~(1 << LayersName.LayerDriveVehicle);
        Dir = Target.transform.position - tr.position;
    }
}
