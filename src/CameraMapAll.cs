/*
 * Wraps the first Camera on this object or its children behind ICamera so rendering and GameObject
 * visibility can be switched separately. BuildBind attaches the component once and starts it with
 * rendering off and the object hidden.
 */
using UnityEngine;

public class CameraMapAll : MonoBehaviour, ICamera
{
    private Camera _camera;

    /// <summary>
    /// An existing component is returned untouched, so Init and its hide-and-disable step run only
    /// on first attachment.
    /// </summary>
    public static CameraMapAll BuildBind(GameObject root)
    {
        var com = root.GetComponent<CameraMapAll>();
        if (com != null)
            return com;

        com = root.AddComponent<CameraMapAll>();
        com.Init();
        return com;
    }

    private void Init()
    {
        _camera = transform.GetComponentInChildren<Camera>();
        CloseRender();
        SetVisble(false);
    }

    public Camera Camera
    {
        get
        {
            return _camera;
        }
    }

    private void EnableCamera(bool isEnable)
    {
        if (_camera.enabled != isEnable)
            _camera.enabled = isEnable;
    }

    public void OpenRender()
    {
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
}
