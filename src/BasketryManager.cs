/*
 * Animates a cargo door from a per-frame state. Update reads _basketryState, which callers set
 * through SetTruckState. BeginShipment swings the door open to 130 degrees and FinishShipment
 * rotates it back; each then switches the state to Stop and invokes its optional callback. The
 * door transform is found by name in Init or SetBasketry, so one of them must run before any
 * opening or closing.
 */
using UnityEngine;

public class BasketryManager : BaseSinglton<BasketryManager>
{
    public enum BasketryState
    {
        None = 0,
        BeginShipment = 1, FinishShipment = 2,//开始，结束装车，
        Stop = 3,//停止
    }

    public delegate void OpenBasketryDoorHandle();

    public delegate void CloseBasketryDoorHandle();

    public BasketryState _basketryState;//车厢状态节点

    private Transform _basketryDoor;

    private OpenBasketryDoorHandle _openBasketryDoorHandle;
    private CloseBasketryDoorHandle _closeBasketryDoorHandle;

    /// <summary>
    /// Degrees opened so far. Only the None state resets it, so opening again without passing
    /// through None (for example via SetDefault) finds it already past 130 and snaps open within
    /// one frame.
    /// </summary>
    private float _totalAngle = 0;//车厢从开始到停止转动的角度

    public override void Init()
    {
        base.Init();
        _basketryState = BasketryState.None;

        _basketryDoor = GameObject.Find("Basketry_Door").transform;
    }

    void Update()
    {

        if (_basketryState == BasketryState.BeginShipment)
        {
            OpenBasketryDoor();

        }
        else if (_basketryState == BasketryState.FinishShipment)
        {
            CloseBasketryDoor();
        }
        else if (_basketryState == BasketryState.None)
        {
            _totalAngle = 0;
        }
        else if (_basketryState == BasketryState.Stop)
        {

        }
    }
    private void OpenBasketryDoor()
    {
        // 80 degrees per second; at 60 fps that is about 1.33 per frame, so the door passes 130
        // after roughly 98 frames and is left at -130 on x.
        float roY = Time.deltaTime * 80f;
        _totalAngle += roY;
        if (_totalAngle > 130)
        {
            roY -= (_totalAngle - 130);
        }
        _basketryDoor.localEulerAngles = new Vector3(-Mathf.Min(_totalAngle, 130), 0, 0);
        if (_totalAngle > 130)
        {
            _basketryState = BasketryState.Stop;

            if (_openBasketryDoorHandle != null)
            {
                _openBasketryDoorHandle();

            }
        }
    }


    private void CloseBasketryDoor()
    {
        // While the reported local x angle exceeds 90, the door rotates about its own right axis
        // at 60 degrees per second; once it does not, the state becomes Stop and the callback
        // fires.
        if (_basketryDoor.localEulerAngles.x > 90f)
            _basketryDoor.RotateAround(_basketryDoor.position, _basketryDoor.right, Time.deltaTime * 60f);
        else
        {
            _basketryState = BasketryState.Stop;
            if (_closeBasketryDoorHandle != null)
            {
                _closeBasketryDoorHandle();
            }
        }

    }


    public BasketryState SetTruckState
    {
        set
        {
            _basketryState = value;
        }
    }

    public OpenBasketryDoorHandle SetOpenBasketryDoorHandle
    {
        set
        {
            _openBasketryDoorHandle = value;
        }
    }

    public CloseBasketryDoorHandle SetCloseBasketryDoorHandle
    {
        set
        {
            _closeBasketryDoorHandle = value;
        }
    }

    public void SetDefault()
    {
        _basketryState = BasketryState.None;
        _basketryDoor.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void SetBasketry()
    {
        _basketryDoor = GameObject.Find("Basketry_Door").transform;
    }
}
