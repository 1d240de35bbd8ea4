/*
 * Swipe-to-throw test. Pointer down records the start point. Drag follows an upward swipe until
 * the pointer turns downward or the drag count reaches its limit, and a release ends any swipe
 * still rising. Update then turns the horizontal travel into a sideways direction and the vertical
 * travel into a clamped power, throws the Cube with an impulse and resets the state. The reset
 * button puts the cube back where it started.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestTouch : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    enum SweepState
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 按下
        /// </summary>
        PutDown,

        /// <summary>
        /// 到达30次极限
        /// </summary>
        CountMax,

        /// <summary>
        /// 方向变化，滑动
        /// </summary>
        SweepDown,

        /// <summary>
        /// 弹起
        /// </summary>
        PutUp,
    }

    /// <summary>
    /// Power bounds in screen pixels of vertical travel. A downward or short swipe still throws
    /// with 40.
    /// </summary>
    private const float MIN_POWER = 40f;
    private const float MAX_POWER = 300f;

    private int putCount = 0;

    private bool isSweepEnd = false;

    private SweepState sweepState = SweepState.None;

    private float ThrowPower = 0f;
    private float ThrowDirect = 0f;

    [SerializeField] private GameObject Cube;

    [SerializeField] private Button ResetBtn;

    private Vector3 CubePos;

    private float BeginX, BeginY, CurrentX, CurrentY, EndX, EndY;

    private void Start()
    {
        ResetBtn.onClick.AddListener(ResetCube);

        CubePos = Cube.transform.position;
    }

    private void ResetCube()
    {
        Cube.transform.position = CubePos;
    }

    void Update()
    {
        // Any of these three end states triggers one throw on this frame.
        if (sweepState == SweepState.CountMax || sweepState == SweepState.SweepDown || sweepState == SweepState.PutUp)
        {
            isSweepEnd = true;
        }

        if (isSweepEnd)
        {
            //方向为负=>左
            Debug.Log("BeginX:" + BeginX + "EndX:" + EndX);
            Debug.Log("BeginY:" + BeginY + "EndY:" + EndY);

            // Example: 200 px right gives 0.2. With 500 px up clamped to 300, the impulse is
            // (0.2,5,1.5)×300 = (60,1500,450).
            ThrowDirect = (EndX - BeginX) / 1000;
            
            ThrowPower = Mathf.Clamp((EndY - BeginY), MIN_POWER, MAX_POWER);

            // The state is reset before the throw, so the next press starts a fresh swipe.
            putCount = 0;
            sweepState = SweepState.None;
            isSweepEnd = false;

            Cube.GetComponent<Rigidbody>().AddForce(new Vector3(ThrowDirect, 5, 1.5f) * ThrowPower, ForceMode.Impulse);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only drags during the rising phase raise the count, so the drag after 30 rising drags
        // ends the swipe.
        if (putCount >= 30)
        {
            sweepState = SweepState.CountMax;

            EndX = Input.mousePosition.x;
            EndY = Input.mousePosition.y;
        }

        //上升模式
        if (sweepState == SweepState.PutDown)
        {
            putCount++;

            // Compared with the previous drag position, so any downward step ends the rising
            // phase.
            if (Input.mousePosition.y < CurrentY)
            {
                //检测方向已经往下，上滑结束
                sweepState = SweepState.SweepDown;

                EndX = Input.mousePosition.x;
                EndY = Input.mousePosition.y;
            }

            CurrentX = Input.mousePosition.x;
            CurrentY = Input.mousePosition.y;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        sweepState = SweepState.PutDown;

        BeginX = Input.mousePosition.x;
        BeginY = Input.mousePosition.y;

        CurrentX = Input.mousePosition.x;
        CurrentY = Input.mousePosition.y;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Only a release during an unfinished rising swipe counts as its end. In every other state
        // it just clears to None.
        if (sweepState == SweepState.PutDown)
        {
            sweepState = SweepState.PutUp;

            EndX = Input.mousePosition.x;
            EndY = Input.mousePosition.y;
        }
        else
        {
            sweepState = SweepState.None;
        }
    }
}
