/*
 * Turns sideways device tilt into a steering axis each physics step, once EnableMode has supplied
 * the CarPhoneInput.
 */
using UnityEngine;


/// <summary>
/// 模拟重力感应
/// </summary>
public class ControlModeGravity : MonoBehaviour,IControlMode
{
    private const int ACCELERATION_COFF = 4;
    /// <summary>
    /// Dead zone on acceleration.x; tilt inside ±0.1 gives 0.
    /// </summary>
    private const float DIASTMA_COFF = 0.1f;
    private bool _isVisble;
    private CarPhoneInput _carPhoneInput;
    private float _steerAxis;

    public float SteerAxis => _steerAxis;

    //----------------------------------------------
    //static function.
    public static ControlModeGravity BuildBind(GameObject root)
    {
        ControlModeGravity modeGravity = root.GetComponent<ControlModeGravity>();
        if (modeGravity)
        {
            return modeGravity;
        }
        modeGravity = root.AddComponent<ControlModeGravity>();
        modeGravity.Init();
        return modeGravity;
    }

    //-------------------------------------------------------
    //private function
    private void Init()
    {
        DisEnableMode();
    }

    private void FixedUpdate()
    {
        if (!_isVisble)
        {
            return;
        }
        // Subtracting the dead zone makes the output rise from 0 at its edge: x = 0.3 gives (0.3 -
        // 0.1) × 4 = 0.8, and full lock is reached at |x| = 0.35.
        if (Input.acceleration.x > DIASTMA_COFF)
        {
            _steerAxis = Mathf.Clamp((Input.acceleration.x -DIASTMA_COFF) * ACCELERATION_COFF, -1, 1);
        }
        else if (Input.acceleration.x < -DIASTMA_COFF)
        {
            _steerAxis = Mathf.Clamp((Input.acceleration.x + DIASTMA_COFF) * ACCELERATION_COFF, -1, 1);
        }
        else
        {
            _steerAxis = 0;
        }
        _carPhoneInput.SteerAxis = SteerAxis;
    }


    /// <summary>
    /// FixedUpdate writes to the stored CarPhoneInput, so this must be called before the flag lets
    /// it run.
    /// </summary>
    public void EnableMode(CarPhoneInput carPhoneInput)
    {
        _carPhoneInput = carPhoneInput;


        _isVisble = true;
    }

    public void DisEnableMode()
    {
        _isVisble = false;
    }
}
