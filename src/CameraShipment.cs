/*
 * Wraps the shipment-screen camera. BuildBind adds the component once, and Init keeps the object
 * across scene loads and turns rendering off. SetOriginalPos moves the camera to the pose stored
 * in GameConfig; OpenRender records the current position, enables the camera and links the audio
 * listener through SoundManager, which CloseRender undoes.
 */
using UnityEngine;

/// <summary>
/// 发货屏幕摄像机
/// </summary>
public class CameraShipment : MonoBehaviour, ICamera
{
    public const string PREFAB_PATH = "Camera/CameraShipment";
    private float AUTO_MOVE_RANGE = 1;
    private float AUTO_MOVE_SPEED = 0.25f;

    private Camera _camera;
    private Vector3 _originalPosition;

    public static CameraShipment BuildBind(GameObject root)
    {
        CameraShipment shipment = root.GetComponent<CameraShipment>();
        if (shipment != null)
        {
            return shipment;
        }
        shipment = root.AddComponent<CameraShipment>();
        shipment.Init();
        return shipment;
    }

    private void Init()
    {
        DontDestroyOnLoad(gameObject);
        // The Camera must sit on this same object, because Init's CloseRender reads _camera
        // straight away.
        _camera = gameObject.GetComponent<Camera>();
        CloseRender();
    }

    public void SetOriginalPos()
    {
        transform.position = GameConfig.SHIPMENT_CAMERA_ORIGINAL_POS;
        transform.eulerAngles = GameConfig.SHIPMENT_CAMERA_ORIGINAL_ANGLES;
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
        // Captured on every open, so it reflects wherever the camera stands at that moment, for
        // example just after SetOriginalPos.
        _originalPosition = transform.position;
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
