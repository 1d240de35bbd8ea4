/*
 * Turns a drag on the vehicle showcase screen into camera orbiting. The PointerHandleEvent down
 * and up events start and stop tracking. On down, the camera's automatic movement and easing are
 * paused and the finger under the pointer is remembered by its id. While the finger is down,
 * Update feeds that finger's per-frame movement, scaled by screen size, into the camera's angle
 * and easing setters. On up, automatic movement and easing resume.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 展览车辆相机控制 
/// </summary>
public class ExhibitionVehicleCameraControllar : MonoBehaviour
{
    //相机
    public CameraExhibitionVehicle CameraExhibitionVehicle;
    //上下左右滑动事件
    public PointerHandleEvent PointerHandle;
    //竖直空间范围
    public float VerticalSpaceRange;
    //水平空间范围
    public float HorizontalSpaceRange;

    //手指id
    public int TouchFingerId;

    //标识是否按下
    public bool IsDown;

    //创建绑定
    public static ExhibitionVehicleCameraControllar BuildBind(GameObject root)
    {
        // An existing component is returned as it is, without running Init, so its bindings stay
        // unchanged.
        ExhibitionVehicleCameraControllar exhibition = root.GetComponent<ExhibitionVehicleCameraControllar>();
        if (exhibition != null)
        {
            return exhibition;
        }
        else
        {
            exhibition = root.AddComponent<ExhibitionVehicleCameraControllar>();
            exhibition.Init();
            return exhibition;
        }
    }

    private void Init()
    {
        // Needs CameraManager.Instance and a PointerHandleEvent on the same GameObject. The
        // handlers are subscribed only here, so each component subscribes once.
        CameraExhibitionVehicle = CameraManager.Instance.CameraExhibitionVehicle;

        PointerHandle = transform.GetComponent<PointerHandleEvent>();

        //竖直空间范围
        VerticalSpaceRange = Screen.height;
        //水平空间范围
        HorizontalSpaceRange = Screen.width;

        IsDown = false;

        PointerHandle.OnDown += OnTouchDown;
        PointerHandle.OnUp += OnTouchUp;
    }

    private void Update()
    {
        if (CameraExhibitionVehicle == null)
        {
            return;
        }

        if (IsDown)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.touches[i].fingerId == TouchFingerId)
                {
                    // Dividing by screen size turns the move into a fraction of the screen. A 108
                    // px move on a 1080 px-wide screen gives 0.1.
                    float deltaX = Input.touches[i].deltaPosition.x / HorizontalSpaceRange;
                    float deltaY = Input.touches[i].deltaPosition.y / VerticalSpaceRange;
                    CameraExhibitionVehicle.RotaHorzontialAngle(deltaX);
                    CameraExhibitionVehicle.RotaVerticalAngle(deltaY);
                    CameraExhibitionVehicle.SetHorzontialSlowActAngle(deltaX);
                    CameraExhibitionVehicle.SetVercitalSlowActAngle(deltaY);
                }
            }
        }
    }

    private void OnTouchDown(PointerEventData eventData)
    {
        IsDown = true;
        CameraExhibitionVehicle.CloseAutoFreeMove();
        CameraExhibitionVehicle.CloseSlowActing();
        for (int i = 0; i < Input.touches.Length; i++)
        {
            // Matched by exact position. If no touch matches, TouchFingerId keeps its old value.
            if (Input.touches[i].position == eventData.position)
            {
                TouchFingerId = Input.touches[i].fingerId;
            }
        }

    }

    private void OnTouchUp(PointerEventData eventData)
    {
        IsDown = false;
        CameraExhibitionVehicle.OpenAutoFreeMove();
        CameraExhibitionVehicle.OpenSlowActing();
    }

    public void BindCamera(CameraExhibitionVehicle cameraExhibition)
    {
        CameraExhibitionVehicle = cameraExhibition;
    }

    /// <summary>
    /// 开启控制
    /// </summary>
    public void OpenController()
    {
        enabled = true;
    }

    /// <summary>
    /// 关闭控制
    /// </summary>
    public void CloseController()
    {
        // Disabling stops Update only. The pointer handlers stay subscribed.
        enabled = false;
        IsDown = false;
    }
}
