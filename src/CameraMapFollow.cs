/*
 * Wraps a child camera behind ICamera like the other map cameras. It also moves the rig each frame
 * to follow a target's ground-plane position and heading. BuildBind attaches the component once,
 * with rendering off and the object hidden.
 */
using UnityEngine;

public class CameraMapFollow : MonoBehaviour, ICamera
{
    public Transform Target;
    private Camera _camera;

    public static CameraMapFollow BuildBind(GameObject root)
    {
        var com = root.GetComponent<CameraMapFollow>();
        if (com != null)
            return com;

        com = root.AddComponent<CameraMapFollow>();
        com.Init();
        return com;
    }

    private void Init()
    {
        _camera = transform.GetComponentInChildren<Camera>();
        CloseRender();
        SetVisble(false);
    }

    /// <summary>
    /// This runs after Update, so the target's movement for the frame is already applied.
    /// Projecting onto the up plane drops height and pitch: a target at (5, 3, 8) puts the rig at
    /// (5, 0, 8), and a tilted forward vector keeps only its horizontal heading.
    /// </summary>
    void LateUpdate()
    {
        if (Target != null)
        {
            transform.position = Vector3.ProjectOnPlane(Target.position, Vector3.up);
            Vector3 euler = Vector3.ProjectOnPlane(Target.forward, Vector3.up);
            transform.rotation = Quaternion.LookRotation(euler);
        }
    }

    public void SetFollowTarget(Transform target)
    {
        Target = target;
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
