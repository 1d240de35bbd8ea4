/*
 * Two on-screen buttons for steering. While one is held, its amount grows by fixedDeltaTime on
 * each physics step. Right minus left, clamped to -1..1, is written to CarPhoneInput.SteerAxis.
 * Pressing one button cancels the other, and releasing resets its amount, so steering snaps back
 * to zero. BuidBind adds and initialises the component once per root. EnableMode attaches the
 * input and subscribes to the button events, and DisEnableMode hides the buttons and unsubscribes.
 */
using UnityEngine;

public class ControlModeButton : MonoBehaviour ,IControlMode
{
    /// <summary>
    /// Seconds a button must be held to reach full lock.
    /// </summary>
    const float LERP_ADD_AXIS_TIME_FULL = 1f;

    private float _steerAxis = 0;
    public float SteerAxis { get { return _steerAxis; } }

    GameObject _steerFather;
    PointerHandleEvent _btnLeftEvent;
    PointerHandleEvent _btnRightEvent;

    bool _isVisble;

    CarPhoneInput _carPhoneInput;

    bool _leftBtnIsDown;
    bool _rightBtnIsDown;
    float _leftSteerAxisAddition;
    float _rightSteerAxisAddition;

	public static ControlModeButton BuidBind(GameObject root)
    {
		ControlModeButton steerUI = root.GetComponent<ControlModeButton>();
        // An existing component is returned as it is, without running Init again.
        if (steerUI)
            return steerUI;

		steerUI = root.AddComponent<ControlModeButton>();
		steerUI.Init();

		return steerUI;
    }

	void Init()
    {
        _btnLeftEvent = transform.Find("Steering3/BtnLeft").GetComponent<PointerHandleEvent>();
        _btnRightEvent = transform.Find("Steering3/BtnRight").GetComponent<PointerHandleEvent>();
        _steerFather = transform.Find("Steering3").gameObject;
        _isVisble = false;

        _leftBtnIsDown = false;
        _rightBtnIsDown = false;

        DisEnableMode();
    }

    void FixedUpdate()
    {
        // Nothing is written to CarPhoneInput while the mode is off, so it keeps the last steer
        // value.
        if (!_isVisble)
            return;

        if (_leftBtnIsDown)
        {
            _leftSteerAxisAddition += Time.fixedDeltaTime / LERP_ADD_AXIS_TIME_FULL;
        }

        if (_rightBtnIsDown)
        {
            _rightSteerAxisAddition += Time.fixedDeltaTime / LERP_ADD_AXIS_TIME_FULL;
        }

        // For example, holding right for 0.5 s gives 0.5 - 0 = 0.5. After 1.5 s the raw 1.5 is
        // clamped to 1. The addition itself keeps growing without a limit.
        _steerAxis = _rightSteerAxisAddition - _leftSteerAxisAddition;
        _steerAxis = Mathf.Clamp(_steerAxis, -1, 1);

        _carPhoneInput.SteerAxis = SteerAxis;
    }

	/// <summary>
	/// 启动该模式
	/// </summary>
	/// <param name="carPhoneInput"></param>
	public void EnableMode(CarPhoneInput carPhoneInput)
    {
        _carPhoneInput = carPhoneInput;

        _steerFather.SetActive(true);
        // Removing the handlers before adding them keeps one subscription per handler, even if
        // EnableMode is called repeatedly. Removing a handler that was never added does nothing.
        _btnLeftEvent.OnDown -= OnBtnLeftDown;
        _btnLeftEvent.OnUp -= OnBtnLeftUp;
        _btnRightEvent.OnDown -= OnBtnRightDown;
        _btnRightEvent.OnUp -= OnBtnRightUp;

        _btnLeftEvent.OnDown += OnBtnLeftDown;
        _btnLeftEvent.OnUp += OnBtnLeftUp;
        _btnRightEvent.OnDown += OnBtnRightDown;
        _btnRightEvent.OnUp += OnBtnRightUp;

        _steerAxis = 0;

        _leftBtnIsDown = false;
        _rightBtnIsDown = false;
        _leftSteerAxisAddition = 0;
        _rightSteerAxisAddition = 0;
        _isVisble = true;

    }

	/// <summary>
	/// 关闭该模式
	/// </summary>
    public void DisEnableMode()
    {
        // SteerAxis is not reset here, so CarPhoneInput keeps whatever steer value was last
        // written.
        _steerFather.SetActive(false);
        _btnLeftEvent.OnDown -= OnBtnLeftDown;
        _btnLeftEvent.OnUp -= OnBtnLeftUp;
        _btnRightEvent.OnDown -= OnBtnRightDown;
        _btnRightEvent.OnUp -= OnBtnRightUp;
        _isVisble = false;
    }

    void OnBtnLeftDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Pressing left clears the right state, so only one direction accumulates at a time. Each
        // press also triggers a vibration.
        _rightBtnIsDown = false;
        _rightSteerAxisAddition = 0;

        _leftBtnIsDown = true;
        _steerAxis = 0;
        _leftSteerAxisAddition = 0;

        LorroFenAdManager.Instance.Vibrate();

    }

    void OnBtnLeftUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        _leftBtnIsDown = false;
        _leftSteerAxisAddition = 0;
    }

    void OnBtnRightDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        _leftBtnIsDown = false;
        _leftSteerAxisAddition = 0;

        _rightBtnIsDown = true;
        _steerAxis = 0;
        _rightSteerAxisAddition = 0;

        LorroFenAdManager.Instance.Vibrate();

    }

    void OnBtnRightUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Resetting the addition makes steering return to 0 on the next physics step.
        _rightBtnIsDown = false;
        _rightSteerAxisAddition = 0;
    }

}
