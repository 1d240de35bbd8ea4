/*
 * Lets the player steer by dragging a finger around a UI wheel. Pressing the wheel starts tracking
 * that finger, and each frame the signed angle between the finger's previous and current direction
 * from the wheel centre is added to SteerAngle, which then rotates the wheel. Releasing clears the
 * angle. Every frame it also logs the device accelerometer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EmulationSteerTest : MonoBehaviour
{
    const int MAX_STEER_ANGLE = 900;

    public PointerHandleEvent SteerHandleEvent;

    public bool IsOn;
    public int TouchFingerId;//跟随手指的ID
    public Vector2 SteerCenterPos;
    public Vector2 LastTouchDir;
    public float SteerAngle;

    private void Start()
    {
        SteerHandleEvent = transform.Find("SteerFather/Steer").GetComponent<PointerHandleEvent>();

        IsOn = false;

        SteerHandleEvent.OnDown += OnSteerDown;
        SteerHandleEvent.OnUp += OnSteerUp;

        // The centre is read once, so every drag direction is measured from where the wheel sat at
        // start.
        SteerCenterPos = SteerHandleEvent.transform.position;
    }

    private void Update()
    {
        Debug.Log(string.Format("X:{0}   Y:{1}   Z:{2}", Input.acceleration.x, Input.acceleration.y, Input.acceleration.z));

        if (IsOn == true)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.touches[i].fingerId == TouchFingerId)
                {
                    // Direction from the wheel centre to the finger, in the same space as the
                    // touch positions.
                    Vector2 currentDir = Input.touches[i].position - SteerCenterPos;
                    float angle = Vector2.Angle(LastTouchDir, currentDir);
                    // Vector2.Angle is unsigned, so the z of the 2D cross product sets the sign.
                    // For example, last (1,0) to current (0,-1) gives 90 with cross z = -1, so +90
                    // is added: clockwise drags raise SteerAngle.
                    angle = Vector3.Cross(LastTouchDir, currentDir).z < 0 ? angle : -angle;
                    Debug.Log("角度变化：" + angle);

                    SteerAngle += angle;

                    // Negated so that a positive SteerAngle turns the wheel clockwise on screen.
                    SteerHandleEvent.transform.localEulerAngles = new Vector3(0, 0, -SteerAngle);

                    LastTouchDir = currentDir;
                }
            }
        }
    }

    private void OnSteerDown(PointerEventData eventData)
    {
        IsOn = true;

        Debug.Log("IsOn:" + IsOn);

        Debug.Log(Input.touches.Length);

        // Each press starts a new turn from zero and snaps the wheel upright.
        SteerAngle = 0;
        SteerHandleEvent.transform.localEulerAngles = new Vector3(0, 0, SteerAngle);

        if (Input.touches.Length > 0)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                // The finger is found only by an exact match of its position with the press
                // position. Its direction becomes the base for the first Update delta.
                if (Input.touches[i].position == eventData.position)
                {
                    TouchFingerId = Input.touches[i].fingerId;
                    Debug.Log("手指ID" + Input.touches[i].fingerId);
                    LastTouchDir = Input.touches[i].position - SteerCenterPos;
                }
            }
        }
    }

    private void OnSteerUp(PointerEventData eventData)
    {
        IsOn = false;

        Debug.Log("IsOn:" + IsOn);

        SteerAngle = 0;
    }
}
