/*
 * Drives a showcase camera that circles a target, renders it into a texture and drifts slowly
 * while idle. SetTarget must come after BuildBind, because it uses the camera found in Init. Each
 * LateUpdate aims the camera at the target, then plays the easing rotation started by the slow-act
 * setters and OpenSlowActing, or lets the rig drift toward random points near its original
 * position. Vertical turns orbit the camera and are clamped by a pitch measure; horizontal turns
 * spin the rig about world y.
 */
using UnityEngine;

/// <summary>
/// 展览场景的载具摄像机
/// </summary>
public class CameraExhibitionVehicle : MonoBehaviour, ICamera
{
    //摄影机的俯仰比例、方向比例的系数
    private const float CAMERA_PROJECT_ANGLE_COFF = 90f;
    private const float CAMERA__PROJECT_ANGLE_MAX = 80F;
    private const float CAMERA__PROJECT_ANGLE_MIN = 20f;

    private const float VERTICAL_ROTA_COFF = 90f;
    private const float HORIZONTAL_ROTA_COFF = 360;
    private const float SLOW_ACT_TO_FREE_MOVE = 0.1f;


    public const string PREFAB_PATH = "Camera/CameraExhibitionVehicle";

    private float FREE_MOVE_RANGE = 1f;
    private float FREE_MOVE_SPEED = 0.25f;
    private float SLOW_ACT_TIME = 3f;
    private float SLOW_ACT_PERCENT_COFF = 2f;
    private float VIEW_DIS = 8f;


    private Camera _camera;
    public Transform Target;
    public float ViewDis;
    public RenderTexture RenderTexture;
    private Vector3 OriginalPosition;
    public Vector3 NextMovePos;
    private Vector3 _freeMoveVelocity;
    public bool IsOpenFreeMove;
    private float _slowActVerticalAnglePercent;
    private float _slowActHorzontialAnglePercent;
    public bool IsOpenShowAct;
    private float _slowActLerpTime;

    public Vector3 InitDir = new Vector3(-0.7f, 0.6f, 0.4f);

    public static CameraExhibitionVehicle BuildBind(GameObject parent)
    {
        CameraExhibitionVehicle exhibition = parent.GetComponent<CameraExhibitionVehicle>();
        if (exhibition != null)
        {
            return exhibition;
        }
        exhibition = parent.AddComponent<CameraExhibitionVehicle>();
        exhibition.Init();
        return exhibition;
    }

    //摄影机的俯仰角度
    float CameraProjectAngle
    {
        // Not a true angle: it is the upward share of the reversed view direction scaled by 90, so
        // looking straight down gives 90, looking level gives 0, and looking 30 degrees down gives
        // 0.5 × 90 = 45.
        get { return Vector3.Project(-_camera.transform.forward, Vector3.up).y * CAMERA_PROJECT_ANGLE_COFF; }
    }

    private void Init()
    {
        _camera = transform.GetComponentInChildren<Camera>();
        CloseRender();
    }

    void LateUpdate()
    {
        if (Target == null)
        {
            return;
        }

        _camera.transform.LookAt(Target);
        //正常摄像头展示的动画
        if (IsOpenShowAct)
        {
            // Each frame lerps the stored percents toward zero by a fraction that grows from 0 to
            // 1 over three seconds, so the decay speeds up and both reach exactly zero once three
            // seconds have passed. The decayed value is applied every frame as a fresh rotation.
            _slowActLerpTime += Time.deltaTime;
            float lerpPercent = _slowActLerpTime / SLOW_ACT_TIME;
            _slowActVerticalAnglePercent = Mathf.Lerp(_slowActVerticalAnglePercent, 0, lerpPercent);
            _slowActHorzontialAnglePercent = Mathf.Lerp(_slowActHorzontialAnglePercent, 0, lerpPercent);
            RotaVerticalAngle(_slowActVerticalAnglePercent);
            RotaHorzontialAngle(_slowActHorzontialAnglePercent);

            if (_slowActLerpTime > SLOW_ACT_TIME)
            {
                CloseSlowActing();
            }
            //特殊情况随机游动取消
            if (Mathf.Abs(_slowActVerticalAnglePercent) >= SLOW_ACT_TO_FREE_MOVE || Mathf.Abs(_slowActHorzontialAnglePercent) >= SLOW_ACT_TO_FREE_MOVE)
            {
                // While either percent is still at least 0.1, drifting is skipped for this frame;
                // a percent of 0.5, for example, holds the rig still until it decays below 0.1.
                return;
            }

        }
        //随机游动
        if (IsOpenFreeMove)
        {

            float distacne = Vector3.Distance(transform.position, NextMovePos);
            // The smooth time is the distance divided by 0.25, so a point 1 unit away gets 4
            // seconds and the motion slows as it closes in; within 0.1 units a new random point is
            // chosen.
            float smoothTime = distacne / FREE_MOVE_SPEED;
            transform.position = Vector3.SmoothDamp(transform.position, NextMovePos, ref _freeMoveVelocity, smoothTime);
            if (distacne < SLOW_ACT_TO_FREE_MOVE)
            {
                RandomNextMovePos();
            }


        }


    }


    public void SetTarget(Transform target, bool resetOriginalPos = true)
    {
        Target = target;
        ViewDis = VIEW_DIS;
        if (resetOriginalPos)
        {
            OriginalPosition = Target.position + new Vector3(0, ViewDis, 0);

            transform.position = OriginalPosition;
            // InitDir is not normalized (its length is about 1.005), so the camera starts about
            // 8.04 units from the target, while the rig root sits 8 units straight above it.
            _camera.transform.position = Target.position + this.InitDir * this.ViewDis;
        }
        _camera.transform.LookAt(Target);
        // The texture is created only on the first call, sized to the screen at that moment with a
        // 32-bit depth buffer, and reused for later targets.
        if (RenderTexture == null)
        {
            RenderTexture = new RenderTexture(Screen.width, Screen.height, 32);
            _camera.targetTexture = RenderTexture;
        }
        RandomNextMovePos();
        IsOpenFreeMove = true;
    }

    /// <summary>
    /// 上下旋转
    /// </summary>
    /// <param name="rotaPercent"></param>
    public void RotaVerticalAngle(float rotaPercent)
    {
        // A percent of 1 becomes -90, which pushes the pitch measure down toward the clamp minimum
        // of 20.
        var changeAngle = -rotaPercent * VERTICAL_ROTA_COFF;
        ChangeVerticalRotaAroundAngle(changeAngle);
    }

    /// <summary>
    /// 左右旋转
    /// </summary>
    /// <param name="rotaPercent"></param>
    public void RotaHorzontialAngle(float rotaPercent)
    {
        var changeAngle = rotaPercent * HORIZONTAL_ROTA_COFF;
        ChangeHorizontalRotaAngle(changeAngle);

    }


    private void ChangeVerticalRotaAroundAngle(float rotaAngle)
    {
        // Clamps by shrinking the turn: with the measure at 70 and a request of 15, the sum of 85
        // exceeds 80, so the turn becomes 10. The turn is applied as degrees around the target,
        // while the limits are checked on the scaled measure.
        float projectAngle = CameraProjectAngle + rotaAngle;
        if (projectAngle > CAMERA__PROJECT_ANGLE_MAX)
        {
            rotaAngle = CAMERA__PROJECT_ANGLE_MAX - CameraProjectAngle;
        }
        else if (projectAngle < CAMERA__PROJECT_ANGLE_MIN)
        {
            rotaAngle = CAMERA__PROJECT_ANGLE_MIN - CameraProjectAngle;
        }

        _camera.transform.RotateAround(Target.position, _camera.transform.right, rotaAngle);
    }

    private void ChangeHorizontalRotaAngle(float rotaAngle)
    {
        transform.eulerAngles += new Vector3(0, rotaAngle, 0);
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
    #region ICamera
    public Camera Camera { get { return _camera; } }

    public void OpenRender()
    {
        EnableCamera(true);

    }

    public void CloseRender()
    {
        EnableCamera(false);

    }
    #endregion

    /// <summary>
    /// 随机下一段游动位置
    /// </summary>
    private void RandomNextMovePos()
    {
        // Picks x and z within ±1 of OriginalPosition and keeps its height, so drifting never
        // changes the rig's height.
        NextMovePos = OriginalPosition + new Vector3(Random.Range(-FREE_MOVE_RANGE, FREE_MOVE_RANGE), 0, Random.Range(-FREE_MOVE_RANGE, FREE_MOVE_RANGE));
    }

    /// <summary>
    /// 开启自动的自由游动
    /// </summary>
    public void OpenAutoFreeMove()
    {
        IsOpenFreeMove = true;
    }
    /// <summary>
    /// 关闭自动的自由游动
    /// </summary>
    public void CloseAutoFreeMove()
    {
        IsOpenFreeMove = false;
    }

    /// <summary>
    /// 设置上下旋转的平滑动画位置比例
    /// </summary>
    /// <param name="rotaPercent"></param>
    public void SetVercitalSlowActAngle(float rotaPercent)
    {
        // Doubles the input, so 0.5 gives a starting percent of 1, which RotaVerticalAngle turns
        // into roughly -90 before clamping.
        _slowActVerticalAnglePercent = rotaPercent * SLOW_ACT_PERCENT_COFF;
    }

    /// <summary>
    /// 设置左右旋转的平滑动画位置比例
    /// </summary>
    /// <param name="rotaPercent"></param>
    public void SetHorzontialSlowActAngle(float rotaPercent)
    {
        _slowActHorzontialAnglePercent = rotaPercent * SLOW_ACT_PERCENT_COFF;

    }

    /// <summary>
    /// 开启平滑动画
    /// </summary>
    public void OpenSlowActing()
    {
        // Restarts only the easing clock; set the percents before calling this, because after a
        // finished run they stay at zero.
        IsOpenShowAct = true;
        _slowActLerpTime = 0;
    }

    /// <summary>
    /// 关闭平滑动画
    /// </summary>
    public void CloseSlowActing()
    {
        IsOpenShowAct = false;
    }
}
