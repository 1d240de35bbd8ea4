/*
 * A drag-to-throw mini game. InstantiateCargo takes a cargo from the pool and holds it under the
 * pointer at a fixed screen depth, while CargoDrag and OnCargosPointerUp advance sweepState. When
 * a drag ends in CountMax, SweepDown or PutUp, Update turns the recorded start and end screen
 * points into an impulse and torque relative to the vehicle, then lets gravity take over. Each
 * cargo handed out stays in _dicSpotObjs until RecyleSpotObj returns them all to the pool. Init
 * caches the shipment camera, so it must exist before BuildBind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;



public class ShipmentMiniGame : MonoBehaviour
{ 
    public enum SweepState
    {
        None,
        PutDown,
        Throw,
        CountMax,       //次数达到上限
        SweepDown,      //滑出画面，继续投掷
        PutUp,          //手放开，落下
        Recycle,
    }


    //货物对象
    private ShipmentCargosObj _throwCargo;
    public GameObject ThrowCargo
    {
        get { return _throwCargo.Obj; }
    }

    private Camera _miniCamera;

    public bool isShipmentFinish=false;

    private Transform _vehiclePos;
    public Transform VehiclePos
    {
        set { _vehiclePos = value; }
    }

    [SerializeField]
    private Dictionary<ShipmentCargosObj.ShipmentCargoType, List<ShipmentCargosObj>> _dicSpotObjs = new Dictionary<ShipmentCargosObj.ShipmentCargoType, List<ShipmentCargosObj>>();

    /// <summary>
    /// The screen-space depth comes from each type's first spawn position. Later cargos of that
    /// type reuse it, so dragging keeps them on the same depth plane.
    /// </summary>
    private Dictionary<ShipmentCargosObj.ShipmentCargoType, float>  _dicCargosDepth = new Dictionary<ShipmentCargosObj.ShipmentCargoType, float>();

    private Dictionary<ShipmentCargosObj.ShipmentCargoType, ShipmentCargosObj> _shipmentCargoObjs = new Dictionary<ShipmentCargosObj.ShipmentCargoType, ShipmentCargosObj>();

    private ShipmentCargosObj.ShipmentCargoType CurCargoType;

    /// <summary>
    /// Init must have run first: only enum values 1 to 5 have keys, so any other type throws at the
    /// _dicSpotObjs lookup. The method ends in PutDown via CargoPointDown.
    /// </summary>
    public void InstantiateCargo(ShipmentCargosObj.ShipmentCargoType cargoType)
    {
        CurCargoType = cargoType;

            _shipmentCargoObjs[cargoType] = ShipmentCargosObj.New(cargoType);
        _throwCargo = _shipmentCargoObjs[cargoType];
        _throwCargo.Obj.GetComponent<Rigidbody>().Sleep();
        _throwCargo.Obj.GetComponent<Rigidbody>().WakeUp();
        if (!_dicSpotObjs[cargoType].Contains(_shipmentCargoObjs[cargoType]))
        {
            _dicSpotObjs[cargoType].Add(_shipmentCargoObjs[cargoType]);
        }
        if (!_dicCargosDepth.ContainsKey(cargoType))
        {
            _dicCargosDepth.Add(cargoType, _miniCamera.WorldToScreenPoint(_throwCargo.Obj.transform.position).z);
        }
        _cargoDepth = _dicCargosDepth[cargoType];

        CargoPointDown();
    }

    public static ShipmentMiniGame BuildBind(GameObject root)
    {
        var com = root.GetComponent<ShipmentMiniGame>();
        if (com != null) return com;
        com = root.AddComponent<ShipmentMiniGame>();
        com.Init();
        return com;
    }

    /// <summary>
    /// Gravity stays off while the cargo is held, so it remains where CargoDrag places it; Update
    /// turns gravity back on at release.
    /// </summary>
    public void CargoPointDown()   //投资源的点
    {
        sweepState = SweepState.PutDown;
        _throwCargo.Obj.SetActive(true);

        _throwCargo.Obj.GetComponent<Rigidbody>().useGravity = false;
        CurrentX = Input.mousePosition.x;
        CurrentY = Input.mousePosition.y;
    }

    private const float MIN_POWER = 150f;     //货物投掷最小值
    private const float MAX_POWER = 350f;     //货物投掷最大值
    public SweepState sweepState = SweepState.None;
    private float BeginX;
    private float BeginY;
    private float CurrentX;
    private float CurrentY;
    private float EndX;
    private float EndY;
    private float _cargoDepth = 0;                  //货物在屏幕坐标系的深度
    private int _putCount = 0;
    /// <summary>
    /// While in PutDown or Throw, the cargo follows the pointer. A single drag event moving up more
    /// than 30 pixels switches to Throw and records the start point. In Throw, an event moving down
    /// more than 15 pixels ends the sweep as SweepDown at the current pointer.
    /// </summary>
    public void CargoDrag(PointerEventData eventData)
    {

        if (sweepState == SweepState.PutDown || sweepState == SweepState.Throw)  //拖着走，跟着屏幕视轴移动，初始和投出
        {
            ThrowCargo.transform.position = _miniCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cargoDepth));  //右上角为（1920,1080）
        }

        if (sweepState == SweepState.PutDown)   //如果是初始化的时候，并且移动的y坐标大于30，则进入扔出模式
        {
            if (eventData.delta.y > 30)
            {
                sweepState = SweepState.Throw;
                //初始化投掷初始点
                BeginX = Input.mousePosition.x;
                BeginY = Input.mousePosition.y;
            }          
        }

        // This is checked before the Throw branch counts the event. So once 20 events have been
        // counted, the 21st ends the sweep as CountMax at the current pointer position.
        if (_putCount >= 20)
        {
            sweepState = SweepState.CountMax;
            EndX = Input.mousePosition.x;
            EndY = Input.mousePosition.y;
        }

        if (sweepState == SweepState.Throw)
        {
            _putCount++;
            if (eventData.delta.y < -15)
            {
                sweepState = SweepState.SweepDown;
                EndX = Input.mousePosition.x;
                EndY = Input.mousePosition.y;
            }

            CurrentX = Input.mousePosition.x;
            CurrentY = Input.mousePosition.y;
        }
    }


    /// <summary>
    /// A release mid-Throw ends the sweep as PutUp at the release point. A release before any
    /// upward flick drops the cargo from the tracking list and returns it to the pool, so no throw
    /// happens.
    /// </summary>
    public void OnCargosPointerUp(PointerEventData eventData)   //关闭投掷资源
    {
        if (sweepState == SweepState.Throw)
        {
            sweepState = SweepState.PutUp;
            EndX = Input.mousePosition.x;
            EndY = Input.mousePosition.y;
        }
        else if (sweepState == SweepState.PutDown)
        {
            sweepState = SweepState.None;

            if (_throwCargo != null)
            {
                _dicSpotObjs[CurCargoType].Remove(_throwCargo);
                _throwCargo.CallPoolRecycle(CurCargoType);
            }
        }
        else
        {
            sweepState = SweepState.None;
        }
    }

    /// <summary>
    /// Creates an empty slot and list for enum values 1 through 5 only. It also registers
    /// CompleteShipment as the basket door close handler.
    /// </summary>
    private void Init()
    {
        for (int i = 0; i < 5; i++)
        {
            _shipmentCargoObjs.Add((ShipmentCargosObj.ShipmentCargoType)(i + 1), new ShipmentCargosObj());
             _dicSpotObjs.Add((ShipmentCargosObj.ShipmentCargoType)(i + 1), new List<ShipmentCargosObj>());
        }

        _miniCamera = BaseSinglton<CameraManager>.Instance.CameraShipment.Camera;


        BaseSinglton<BasketryManager>.Instance.SetCloseBasketryDoorHandle = CompleteShipment;
    }

    public void RecyleSpotObj()
    {
        foreach (KeyValuePair<ShipmentCargosObj.ShipmentCargoType, List<ShipmentCargosObj>> keyValue in _dicSpotObjs)
        {
            for (int i = 0; i < keyValue.Value.Count; i++)
            {
                keyValue.Value[i].CallPoolRecycle(keyValue.Key);
            }
            keyValue.Value.Clear();
        }
    }

    private float ThrowPower;   //抛出的力度
    private float ThrowDirect;   //角度
    private bool isSweepEnd;



    void Update()
    {
        // The three ending states are consumed on the next frame. sweepState goes back to None
        // below, so each ended drag produces one throw.
        if (sweepState == SweepState.CountMax || sweepState == SweepState.SweepDown || sweepState == SweepState.PutUp)
            isSweepEnd = true;

        if (isSweepEnd)              //投掷结束，根据坐标差修正力度，改变物体状态，货物到落点前显示，并施加力
        {
            // Example: a start of (900, 300) and an end of (1100, 700) give a direction of 200 /
            // 400 = 0.5. The power is clamp(400, 150, 350) / 2 = 175. The impulse is then the
            // vehicle-space vector (0.5, 1, 1.5) × 175, and the torque is minus the vehicle-space
            // vector (-2, 0.5, 0.5) × 1.75.
            isSweepEnd = false;
            //相对于屏幕坐标系的投掷角度
            ThrowDirect = (EndX - BeginX) / 400;
            //相对于屏幕坐标系的投掷力度
            ThrowPower = Mathf.Clamp(EndY - BeginY, MIN_POWER, MAX_POWER) / 2;
            _putCount = 0;
            sweepState = SweepState.None;
            ThrowCargo.GetComponent<Rigidbody>().useGravity = true;

            //角度归一化
            Vector3 XY = _vehiclePos.transform.TransformDirection(new Vector3(ThrowDirect, 1, 1.5f));
            Vector3 XZ = _vehiclePos.transform.TransformDirection(new Vector3(-2f, ThrowDirect, ThrowDirect));


            ThrowCargo.GetComponent<Rigidbody>().AddForce(XY * ThrowPower, ForceMode.Impulse);
            ThrowCargo.GetComponent<Rigidbody>().AddTorque(-XZ * ThrowPower / 100, ForceMode.Acceleration);
        }

        // While isShipmentFinish is set, the shipment camera orbits the driven vehicle at 10
        // degrees per second about the axis (0, 0.5, -1). It also moves toward the vehicle at 2
        // units per second.
        if (isShipmentFinish)
        {
            _miniCamera.transform.RotateAround(BaseSinglton<CitySimulation.VehicleManager>.Instance.CurDriveVehicleObj.transform.position, new Vector3(0,0.5f,-1), -Time.deltaTime * 10f);
            _miniCamera.transform.position=Vector3.MoveTowards(_miniCamera.transform.position, BaseSinglton<CitySimulation.VehicleManager>.Instance.CurDriveVehicleObj.transform.position, Time.deltaTime * 2f);
        }
    }

    /// <summary>
    /// Passes the basket door closing on to the dialog's completion handler, if one is set.
    /// </summary>
    public void CompleteShipment()
	{
        ShipmentDialog dialog = BaseDialog<ShipmentDialog>.Instance;
        if (dialog._miniGameCompleteHandle != null)
        {
            dialog._miniGameCompleteHandle();
        }
    }

    private void FixedUpdate()
    {
    }
}
