/*
 * Wraps a camera that, once its render is opened, slowly orbits a fixed world point while looking
 * at the point directly beneath it. BuildBind attaches the component once and runs Init, which
 * keeps the object across scene loads and starts with rendering off. OpenRender resets the pose
 * and turns the camera on, and LateUpdate moves it only while the camera is enabled.
 */
using UnityEngine;


public class CameraChooseVehicle : MonoBehaviour, ICamera
{
    public const string PREFAB_PATH = "Camera/Camera_ChooseVehicle";
    private Camera _camera;
    private Vector3 _originalPosition;
    private float AUTO_MOVE_RANGE = 1f;
    private float AUTO_MOVE_SPEED = 0.25f;
    private bool _isOpenAutoMove;
    private Vector3 _nextMovePos;
    private Vector3 _autoMoveVelocity;

    /// <summary>
    /// Returns the existing component if the object already has one, so Init and its CloseRender
    /// run only on the first bind.
    /// </summary>
    public static CameraChooseVehicle BuildBind(GameObject root)
    {
        CameraChooseVehicle chooseVehicle = root.GetComponent<CameraChooseVehicle>();
        if (chooseVehicle != null)
        {
            return chooseVehicle;
        }
        chooseVehicle = root.AddComponent<CameraChooseVehicle>();
        chooseVehicle.Init();
        return chooseVehicle;

    }

    private void Init()
    {
        DontDestroyOnLoad(gameObject);
        // The Camera must sit on this same object, not a child, because Init's CloseRender and
        // every other method read _camera.
        _camera = gameObject.GetComponent<Camera>();
        CloseRender();
    }




    void LateUpdate()
    {
        if (Camera.enabled)
        {
            // Turns 0.05 degrees about world up per frame, so the speed follows the frame rate: at
            // 60 frames per second that is 3 degrees per second, a full circle in 120 seconds.
            transform.RotateAround(new Vector3(-315, 15, 457), Vector3.up, 0.05f);
            transform.LookAt(new Vector3(-315, 0, 457));
        }
    }


    public void SetTargetTexture(RenderTexture targetTexture)
    {
        _camera.targetTexture = targetTexture;
    }

    public Camera Camera
    {
        get { return _camera; }
    }

    public void OpenRender()
    {
        // Starts the camera 28 units along z from the orbit centre at the same height of 15, so
        // the orbit radius is 28.
        transform.position = new Vector3(-315, 15, 485);
        transform.eulerAngles = new Vector3(0, 0, 0);
        EnableCamera(true);
    }

    public void CloseRender()
    {
        EnableCamera(false);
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

    /// <summary>
    /// 随机下一段游动位置
    /// </summary>
    private void RandomNextMovePos()
    {
        _nextMovePos = _originalPosition + new Vector3(Random.Range(-AUTO_MOVE_RANGE, AUTO_MOVE_RANGE), 0, Random.Range(-AUTO_MOVE_RANGE, AUTO_MOVE_RANGE));
    }

    /// <summary>
    /// 开启自动的自由游动
    /// </summary>
    public void OpenAutoFreeMove()
    {
        _isOpenAutoMove = true;
    }
    /// <summary>
    /// 关闭自动的自由游动
    /// </summary>
    public void CloseAutoFreeMove()
    {
        _isOpenAutoMove = false;
    }




}
