/*
 * Wraps a child camera as a map rig that tracks a target's position on the ground plane. Turning
 * to match the target's heading is optional; with FollowRota off, the rig keeps zero rotation. As
 * with the other ICamera wrappers, BuildBind attaches it once with rendering off and the object
 * hidden.
 */
using UnityEngine;

public class CameraMapLookDown : MonoBehaviour, ICamera
{
    public Transform Target;
    private Camera _camera;
    public bool FollowRota;

    public static CameraMapLookDown BuildBind(GameObject root)
    {
        var com = root.GetComponent<CameraMapLookDown>();
        if (com != null)
            return com;

        com = root.AddComponent<CameraMapLookDown>();
        com.Init();
        return com;
    }

    private void Init()
    {
        _camera = transform.GetComponentInChildren<Camera>();
        // It starts unrotated and not following heading, the same state that SetFollowRota(false)
        // restores.
        FollowRota = false;
        transform.eulerAngles = Vector3.zero;
        CloseRender();
        SetVisble(false);
    }

    void LateUpdate()
    {
        if (Target != null)
        {
            transform.position = Vector3.ProjectOnPlane(Target.position, Vector3.up);
            // With FollowRota off, the rotation is left as last set.
            if (FollowRota)
            {
                Vector3 euler = Vector3.ProjectOnPlane(Target.forward, Vector3.up);
                transform.rotation = Quaternion.LookRotation(euler);
            }
        }
    }

    public void SetFollowTarget(Transform target)
    {
        Target = target;
    }

    /// <summary>
    /// Turning rotation off snaps the rig back to zero Euler angles at once. Turning it on takes
    /// effect from the next LateUpdate that has a target.
    /// </summary>
    public void SetFollowRota(bool followRota)
    {
        FollowRota = followRota;
        if (!followRota)
        {
            transform.eulerAngles = Vector3.zero;
        }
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
