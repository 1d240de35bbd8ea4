/*
 * Turns touches on an on-screen steering wheel into a steering axis for CarPhoneInput. Pointer
 * down and up events from the wheel image pick the tracked finger and switch between manual
 * turning and automatic centering. FixedUpdate then adds up the finger's angular movement around
 * the wheel centre, clamps it, rotates the image and writes the normalized axis every physics
 * step. EnableMode must run first, since it supplies the CarPhoneInput and sets the flag that
 * FixedUpdate checks.
 */
using EVP;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 模拟手游的UI触控方式
/// </summary>
public class ControlModeEmulation : MonoBehaviour, IControlMode
{
    /// <summary>
    /// Wheel travel limit in degrees each way; it is more than a full turn, so the wheel can spin
    /// past 360.
    /// </summary>
    private const int MAX_STEER_ANGLE = 470;

    /// <summary>
    /// Centering time is BASE + VARIABLE × |SteerAngle| / 470 seconds: 2 s from centre, 7 s from
    /// full lock, 4.5 s from 235.
    /// </summary>
    private const int RECOVERY_STEER_TIME_BASE = 2;
    private const int RECOVERY_STEER_TIME_VARIABLE = 5;
    private PointerHandleEvent _btnSteerHandleEvent;
    private GameObject _steerFather;
    [SerializeField]
    private Transform _steerTran;
    private bool _isVisble;
    public Vector2 SteerCenterPos;
    public Vector2 LastTouchDir;
    [SerializeField]
    private bool _isOn;
    [SerializeField]
    public float SteerAngle;
    public int TouchFingerId;
    private float _steerRecovryLerpTime;
    private CarPhoneInput _carPhoneInput;
    private float _aimRecoverySteerTime;
    private bool _isRecoverSteerWheel = true;


    //----------------------------------------------
    //static function.
    public static ControlModeEmulation BuildBind(GameObject root)
    {
        // An existing component is returned as is, without running Init again.
        ControlModeEmulation modeEmulation = root.GetComponent<ControlModeEmulation>();
        if (modeEmulation)
        {
            return modeEmulation;
        }
        modeEmulation = root.AddComponent<ControlModeEmulation>();
        modeEmulation.Init();
        return modeEmulation;
    }

    /// <summary>
    /// Normalized steering in -1..1; for example, SteerAngle 235 gives 0.5.
    /// </summary>
    private float SteerAxis => SteerAngle / MAX_STEER_ANGLE;
    //-------------------------------------------------------
    //private function
    private void Init()
    {
        _steerFather = transform.Find("Steering1").gameObject;
        _btnSteerHandleEvent = transform.Find("Steering1/ImgSteering").GetComponent<PointerHandleEvent>();
        _steerTran = transform.Find("Steering1/ImgSteering");
        _isOn = false;
        DisEnableMode();
    }


    private void FixedUpdate()
    {
        if (!_isVisble)
        {
            return;
        }
        _steerTran.localEulerAngles = new Vector3(0, 0, -SteerAngle);
        _carPhoneInput.SteerAxis = SteerAxis;
        if (_isOn)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.touches[i].fingerId == TouchFingerId)
                {
                    Vector2 currentDir = Input.touches[i].position - SteerCenterPos;
                    // Vector2.Angle is unsigned, so the sign of the cross product's z decides
                    // direction; clockwise motion (z < 0) adds to SteerAngle.
                    var angle = Vector2.Angle(LastTouchDir, currentDir);
                    Debug.Log($"{LastTouchDir } {currentDir}");
                    angle = Vector3.Cross(LastTouchDir, currentDir).z < 0 ? angle : -angle;
                    SteerAngle = Mathf.Clamp(SteerAngle + angle, -MAX_STEER_ANGLE, MAX_STEER_ANGLE);
                    LastTouchDir = currentDir;
                }
            }
        }
        if (_isRecoverSteerWheel)
        {
            _steerRecovryLerpTime += Time.fixedDeltaTime;
            float lerp = Mathf.Clamp01(_steerRecovryLerpTime / _aimRecoverySteerTime);
            // Lerps from the current angle each step with a factor that grows from 0 to 1, so
            // centering speeds up and lands exactly on 0 once the elapsed time reaches the target.
            SteerAngle = Mathf.Lerp(SteerAngle, 0f, lerp);
        }
    }

    private void OnSteerDown(PointerEventData eventData)
    {
        _isOn = true;
        for (int i = 0; i < Input.touches.Length; i++)
        {
            // The finger is found by an exact position match with the event; if no touch matches,
            // TouchFingerId and LastTouchDir keep their previous values.
            if (Input.touches[i].position == eventData.position)
            {
                TouchFingerId = Input.touches[i].fingerId;
                LastTouchDir = Input.touches[i].position - SteerCenterPos;
            }
        }
        CloseRecoverySteerWheel();
    }
    private void OnSteerUp(PointerEventData eventData)
    {
        _isOn = false;
        OpenRecoverySteerWheel();
    }

    //渐渐回正
    private void OpenRecoverySteerWheel()
    {
        _isRecoverSteerWheel = true;
        var absSter = Mathf.Abs(SteerAngle / MAX_STEER_ANGLE);
        _steerRecovryLerpTime = 0;
        _aimRecoverySteerTime = absSter * RECOVERY_STEER_TIME_VARIABLE + RECOVERY_STEER_TIME_BASE;
    }
    private void CloseRecoverySteerWheel()
    {
        _isRecoverSteerWheel = false;
    }

    public void EnableMode(CarPhoneInput carPhoneInput)
    {
        _carPhoneInput = carPhoneInput;
        // Removing before adding keeps repeated EnableMode calls from attaching the handlers
        // twice.
        _btnSteerHandleEvent.OnDown -= OnSteerDown;
        _btnSteerHandleEvent.OnUp -= OnSteerUp;
        _steerFather.SetActive(true);
        // Screen-space centre of the wheel, computed with the UI camera so that it matches touch
        // positions.
        SteerCenterPos = UIManager.Instance.UiCamera.WorldToScreenPoint(_steerTran.position);
        _btnSteerHandleEvent.OnDown += OnSteerDown;
        _btnSteerHandleEvent.OnUp += OnSteerUp;
        SteerAngle = 0f;
        OpenRecoverySteerWheel();
        _isOn = false;

        _isVisble = true;



    }


    public void DisEnableMode()
    {
        _steerFather.SetActive(false);
        _btnSteerHandleEvent.OnDown -= OnSteerDown;
        _btnSteerHandleEvent.OnUp -= OnSteerUp;
        _isOn = false;
        _isVisble = false;
    }
}
