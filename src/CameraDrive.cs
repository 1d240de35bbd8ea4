/*
 * Binds a driving camera prefab that carries an EVP VehicleCameraController and a Camera in its
 * hierarchy, keeps it across scene loads and starts it with rendering off. Callers point the
 * controller at a vehicle with SetTragetVehicle and switch the camera on and off with OpenRender
 * and CloseRender.
 */
using UnityEngine;
using EVP;

public class CameraDrive : MonoBehaviour
{
    public const string PREFAB_PATH = "Camera/CameraContoller";
    public VehicleCameraController VehicleCameraController;
    public Camera CameraCom;
    public static CameraDrive BuildBind(GameObject root)
    {
        CameraDrive cameraDrive = root.GetComponent<CameraDrive>();
        if (cameraDrive != null)
        {
            return cameraDrive;
        }
        cameraDrive = root.AddComponent<CameraDrive>();
        cameraDrive.Init();
        return cameraDrive;

    }

    private void Init()
    {
        DontDestroyOnLoad(gameObject);
        VehicleCameraController = gameObject.GetComponent<VehicleCameraController>();
        // GetComponentInChildren also checks this object itself, so the Camera may sit on the root
        // or on a child.
        CameraCom = gameObject.GetComponentInChildren<Camera>();
        CloseRender();
    }

    public void SetVisble(bool isVisble)
    {
        if (gameObject.activeSelf != isVisble)
        {
            gameObject.SetActive(isVisble);
        }
    }

    void EnableCamera(bool isEnable)
    {
        // Unlike the other camera wrappers, this writes enabled directly without comparing it
        // first.
        CameraCom.enabled = isEnable;
    }

    public void SetTragetVehicle(Transform target)
    {
        VehicleCameraController.target = target;
    }

    public void SetPos(Vector3 position, Quaternion rotation) {
        transform.position = position;
        transform.rotation = rotation;
    }

    public void SetPos(Vector3 position)
    {
        transform.position = position;
    }

    public void OpenRender()
    {
        EnableCamera(true);
    }

    public void CloseRender()
    {
        EnableCamera(false);
    }
}
