/*
 * Marks a point where a vehicle is displayed, with a child named CameraVehiclePos marking the
 * camera spot. The setters copy position and rotation from these transforms onto the transform
 * passed in.
 */
using UnityEngine;

[SerializeField]
public class VehicleShowPos : MonoBehaviour 
{
    private const string CAMERA_SHOW_POS = "CameraVehiclePos";

    private Transform _cameraPos;

    void Awake()
    {
        // The child is found once in Awake. If it is missing, the camera getters and SetCameraPos
        // fail.
        _cameraPos = transform.Find ( CAMERA_SHOW_POS );
    }

    //车辆显示点
    public Vector3 ShowPosition { get { return transform.position; } }

    public Quaternion ShowRotation { get { return transform.rotation; } }

    //将车辆设置到展示点
    public void SetVehiclePos(Transform vehicle)
    {
        vehicle.position = ShowPosition;
        vehicle.rotation = ShowRotation;
    }

    //相机显示点
    public Vector3 CameraPosition { get { return _cameraPos.position; } }

    public Quaternion CameraRotation { get { return _cameraPos.rotation; } }

    //将相机设置到展示点
    public void SetCameraPos(Transform camera)
    {
        camera.position = CameraPosition;
		camera.rotation = CameraRotation;
	}

    void OnDrawGizmos()
    {
        // Draws an editor-only icon at the show point. Unity looks up the image by this name in
        // the project's Gizmos folder.
        Gizmos.DrawIcon(transform.position, "汽车展示点.png", true);
    }
}
