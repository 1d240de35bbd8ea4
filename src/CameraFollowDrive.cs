/*
 * Makes a chase camera follow a vehicle: the rig turns toward the vehicle's flattened velocity and
 * moves to a point behind and above it, and the camera inside pitches to keep the vehicle in view.
 * ChangeTarget supplies the vehicle, its rigidbody and a view config, and snaps the rig into
 * place; LateUpdate does nothing until then. When buildings or vehicles block the line to the
 * target, LateUpdate tries higher and closer positions in turn. OpenRender and CloseRender also
 * move the audio listener through SoundManager.
 */
using EVP;
using UnityEngine;

public class CameraFollowDrive : MonoBehaviour,ICamera
{
    private float MIN_CHECK_FOLLOW_SPEED = 0.2f;

    public const string PREFAB_PATH = "Camera/CameraDriveFollow";
    public float MinDistance = 1;
    public float DefaultDistance = 8;
    public float MaxHeight = 15;
    public float DefaultHeight = 8;
    public float ViewPointRotaOffset = -0.2f;
    public float FollowRotaLerpSpeed = 1;
    public float ViewVerticalRotaLerpSpeed = 2;
    public float FollowMoveLerpSpeed = 1;

    [Header("极端视角参数")]
    public float ExtremeDistance = 1;
    //极端情况的高度
    public float ExtremeHeight = 4;

    public float ExtremeViewPointRotaOffset = -0.7f;




    [SerializeField]
    private Camera _camera;

    public Transform Target;
    public Rigidbody VehicleRigidbody;
    public VehicleController VehicleController;
    public static CameraFollowDrive BuildBind(GameObject root)
    {
        CameraFollowDrive cameraDrive = root.GetComponent<CameraFollowDrive>();
        if (cameraDrive != null)
        {
            return cameraDrive;
        }
        cameraDrive = root.AddComponent<CameraFollowDrive>();
        cameraDrive.Init();
        return cameraDrive;

    }

    private void Init()
    {
        DontDestroyOnLoad(gameObject);
        _camera = gameObject.GetComponentInChildren<Camera>();
        CloseRender();
    }

    private void LateUpdate()
    {
        if (Target == null || VehicleController == null)
        {
            return;
        }

        var projectDir = Vector3.ProjectOnPlane(VehicleRigidbody.velocity.normalized, Vector3.up);
        // At a speed of 0.2 or below, the heading is left unchanged. Above it, the rig turns
        // toward the velocity rather than the vehicle's facing, so reversing swings it round.
        if(Mathf.Abs(VehicleController.speed) > MIN_CHECK_FOLLOW_SPEED)
        {
            transform.rotation = Quaternion.Slerp(Quaternion.LookRotation(transform.forward), Quaternion.LookRotation(projectDir), FollowRotaLerpSpeed * Time.deltaTime);
        }

        Vector3 nextPos = Target.position - transform.forward * DefaultDistance + Vector3.up * DefaultHeight;
        Vector3 checkRayDir = (Target.position - nextPos).normalized;
        float viewPointRotaOffset = ViewPointRotaOffset;


        RaycastHit hit;


        // Candidates are tried in this order: DefaultDistance back at DefaultHeight, the same
        // distance at MaxHeight, MinDistance at MaxHeight, then the extreme pose. A candidate is
        // kept as soon as its ray hits the target or hits nothing on the vehicle and building
        // layers; the extreme pose is used without a check. With the defaults the candidates are
        // (8 back, 8 up), (8, 15), (1, 15) and (1, 4).
        if (Physics.Raycast(nextPos, checkRayDir, out hit, 9999, 1 << LayersName.LayerDriveVehicle | 1 << LayersName.LayerBuilding))
        {
            if (hit.transform != Target)
            {
                nextPos = Target.position - transform.forward * DefaultDistance + Vector3.up * MaxHeight;//X 相同 Y方向 最大化高度
                checkRayDir = (Target.position - nextPos).normalized;
                if (Physics.Raycast(nextPos, checkRayDir, out hit, 9999, 1 << LayersName.LayerDriveVehicle | 1 << LayersName.LayerBuilding))
                {
                    if (hit.transform != Target)
                    {
                        nextPos = Target.position - transform.forward * MinDistance + Vector3.up * MaxHeight;//X方向 最小化 Y方向 最大化高度
                        checkRayDir = (Target.position - nextPos).normalized;
                        if(Physics.Raycast(nextPos,checkRayDir,out hit,9999,1 << LayersName.LayerDriveVehicle | 1 << LayersName.LayerBuilding))
                        {
                             if (hit.transform != Target)
                             {
                                 nextPos = Target.position - transform.forward * ExtremeDistance + Vector3.up * ExtremeHeight;
                                 viewPointRotaOffset = ExtremeViewPointRotaOffset;
                             }
                        }
                        


                    }
                }
            }

        }

        // Vector3.Slerp treats both positions as vectors from the world origin, moving a fraction
        // deltaTime × FollowMoveLerpSpeed of the way each frame.
        transform.position = Vector3.Slerp(transform.position, nextPos, Time.deltaTime * FollowMoveLerpSpeed);



        Vector3 vewiPointDir = (Target.position - _camera.transform.position).normalized;
        Vector3 viewPointProject = Vector3.ProjectOnPlane(vewiPointDir, Vector3.up);
        // This is the angle between the aim and its horizontal projection, meaning how steeply the
        // camera looks at the target; from 8 back and 8 up it is 45 degrees.
        float viewPointProjectAngle = Vector3.Angle(vewiPointDir, viewPointProject);
        Vector3 viewPointLeft = (Quaternion.AngleAxis(90, Vector3.up) * viewPointProject).normalized;

        // Tilts the aim by the pitch times the offset: 45 degrees with -0.2 turns it by 9 degrees,
        // and a camera 1 back and 4 up (about 76 degrees) with -0.7 turns it by about 53.
        vewiPointDir = Quaternion.AngleAxis(viewPointProjectAngle * viewPointRotaOffset, viewPointLeft) * vewiPointDir;

        // The camera's rotation eases toward that aim at ViewVerticalRotaLerpSpeed per second
        // rather than snapping to it.
        _camera.transform.rotation = Quaternion.Slerp(Quaternion.LookRotation(_camera.transform.forward), Quaternion.LookRotation(vewiPointDir), Time.deltaTime * ViewVerticalRotaLerpSpeed);


    }

    public void SetViewConfig(CameraViewConfigContent config)
    {
        DefaultDistance = config.DefaultDistance;
        DefaultHeight = config.DefaultHeight;
        ViewPointRotaOffset = config.DefaultViewPointRotaOffset;
        FollowRotaLerpSpeed = config.FollowRotaLerpSpeed;
        ViewVerticalRotaLerpSpeed = config.ViewVerticalRotaLerpSpeed;
        FollowMoveLerpSpeed = config.FollowMoveLerpSpeed;
        MaxHeight = config.MaxHeight;
        MinDistance = config.MinDistance;
        ExtremeHeight = config.ExtremeHeight;
        ExtremeDistance = config.ExtremeDistance;
        ExtremeViewPointRotaOffset = config.ExtremeViewPointRotaOffset;
    }


    public void ChangeTarget(VehicleController vehicleController, CameraViewConfigContent configContent)
    {
        // All three references are set together because LateUpdate checks only Target and
        // VehicleController, then reads the rigidbody.
        VehicleRigidbody = vehicleController.cachedRigidbody;
        VehicleController = vehicleController;
        Target = vehicleController.transform;
        SetViewConfig(configContent);
        InitCameraPosition();
    }



    private void InitCameraPosition()
    {

        var dir = Vector3.ProjectOnPlane(Target.forward, Vector3.up);
        transform.rotation = Quaternion.LookRotation(dir);
        // Snaps the rig straight to the default pose with no obstruction check; LateUpdate adjusts
        // it from the next frame on.
        transform.position = Target.position - transform.forward * DefaultDistance + Vector3.up * DefaultHeight;
        _camera.transform.LookAt(Target);
    }
    /// <summary>
    /// 调用这个接口可以重置镜头的旋转，保持看向载具
    /// </summary>
    public void ResetCameraPosToLookVehicle()
    {
        if (Target == null)
        {
            return;
        }
        InitCameraPosition();
    }




    public Camera Camera { get { return _camera; } }

    public void OpenRender()
    {
        EnableCamera(true);
        SoundManager.Instance.LinkAudioListenerToCamera(_camera);
    }

    public void CloseRender()
    {
        EnableCamera(false);
        SoundManager.Instance.BrokenLinkAudioListenerFormCamrea(_camera);
    }

    public void SetVisble(bool isVisble)
    {
        if (gameObject.activeSelf != isVisble)
        {
            gameObject.SetActive(isVisble);
        }
    }

    private void EnableCamera(bool isEnable)
    {
        if (_camera.enabled != isEnable)
        {
            _camera.enabled = isEnable;
        }
    }





}
