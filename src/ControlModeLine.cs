/*
 * Turns a scrollbar slider into a steering axis for CarPhoneInput. While the bar is pressed, the
 * player drags it freely; on release it eases back to the middle over a time that grows with how
 * far it was pushed. FixedUpdate writes the axis every physics step once EnableMode has supplied
 * the CarPhoneInput and reset the bar.
 */
using EVP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 模拟手游的滑动方式
/// </summary>
public class ControlModeLine : MonoBehaviour, IControlMode
{
    private const float STEER_MID_VALUE = 0.5f;

    /// <summary>
    /// Maps scrollbar value 0..1 to axis -1..1: a value of 0.75 gives (0.75 - 0.5) × 2 = 0.5.
    /// </summary>
    private const float STEER_AXIS_COFF = 2f;

    /// <summary>
    /// Centering time is 1 + 3 × |axis| seconds, so 4 s from either end and 2.5 s from axis 0.5.
    /// </summary>
    private const int RECOVERY_STEER_TIME_BASE = 1;
    private const float RECOVERY_STEER_TIME_VARIABLE = 3;

    private Scrollbar _steerScollbar;
    private GameObject _steerFather;

    private PointerHandleEvent _steerScrollBarEvent;
    private float _steerRecovryLerpTime;
    private CarPhoneInput _carPhoneInput;
    private bool _isVisble;

    private float _aimRecoverySteerTime;
    private bool _isRecoverSteerWheel = true;
    //----------------------------------------------
    //static function.
    public static ControlModeLine BuidBind(GameObject root)
    {
        ControlModeLine modeLine = root.GetComponent<ControlModeLine>();
        if (modeLine)
        {
            return modeLine;
        }
        modeLine = root.AddComponent<ControlModeLine>();
        modeLine.Init();
        return modeLine;
    }

    private float SteerAxis => (_steerScollbar.value - STEER_MID_VALUE) * STEER_AXIS_COFF;
    //-------------------------------------------------------
    //private function
    private void Init()
    {
        _steerScollbar = transform.Find("Steering2/SteerScrollBar").GetComponent<Scrollbar>();
        _steerScrollBarEvent = transform.Find("Steering2/SteerScrollBar").GetComponent<PointerHandleEvent>();
        _steerFather = transform.Find("Steering2").gameObject;
        DisEnableMode();
    }


    public void EnableMode(CarPhoneInput carPhoneInput)
    {
        _carPhoneInput = carPhoneInput;
        // Removing before adding keeps repeated calls from attaching the handlers twice.
        _steerScrollBarEvent.OnUp -= OnSteerUp;
        _steerScrollBarEvent.OnDown -= OnSteerDown;
        _steerFather.SetActive(true);
        _steerScrollBarEvent.OnDown += OnSteerDown;
        _steerScrollBarEvent.OnUp += OnSteerUp;
        // Starting at the middle gives axis 0, so the recovery started next gets the base time of
        // 1 s.
        _steerScollbar.value = STEER_MID_VALUE;
        OpenRecoverySteerWheel();

        _isVisble = true;

    }


    public void DisEnableMode()
    {
        _steerFather.SetActive(false);
        _steerScrollBarEvent.OnDown -= OnSteerDown;
        _steerScrollBarEvent.OnUp -= OnSteerUp;


        _isVisble = false;
    }

    private void FixedUpdate()
    {
        if (!_isVisble)
        {
            return;
        }

        // The axis is written before this step's centering, so the car receives the bar value from
        // the previous step.
        _carPhoneInput.SteerAxis = SteerAxis;
        if (_isRecoverSteerWheel)
        {
            _steerRecovryLerpTime += Time.fixedDeltaTime;
            float lerp = Mathf.Clamp01(_steerRecovryLerpTime / _aimRecoverySteerTime);
            // The factor grows to 1 over the target time, so the bar lands exactly on the middle
            // when that time runs out.
            _steerScollbar.value = Mathf.Lerp(_steerScollbar.value, STEER_MID_VALUE, lerp);
        }
    }

    //渐渐回正
    private void OpenRecoverySteerWheel()
    {
        _isRecoverSteerWheel = true;
        var absSteer = Mathf.Abs(SteerAxis);
        _steerRecovryLerpTime = 0;
        _aimRecoverySteerTime = RECOVERY_STEER_TIME_BASE + RECOVERY_STEER_TIME_VARIABLE * absSteer;
    }
    private void CloseRecoverySteerWheel()
    {
        _isRecoverSteerWheel = false;
    }

    private void OnSteerDown(PointerEventData eventData)
    {
        CloseRecoverySteerWheel();
    }
    private void OnSteerUp(PointerEventData eventData)
    {
        OpenRecoverySteerWheel();
    }
}
