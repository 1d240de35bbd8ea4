/*
 * Runs the lifecycle of a cargo piece. PosReset places it at the next of eight fixed slots. Update
 * then checks once a second whether the body has gone to sleep; if so, the piece is either
 * recycled through onCargoRecycleHandle or, if it rests inside a "Basketry" trigger, the component
 * disables itself. Setting SetIsSettle starts a settle sequence: the piece drifts up and shakes,
 * then after half a second SettleFinish turns physics and the matching collider back on, recycles
 * the piece and spawns a coin. OnEnable clears the flags so a reused instance starts fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CargoSpot : MonoBehaviour
{
    private float _intervalTime;
    private bool _isIntoBasketry;        

    public ShipmentCargosObj.ShipmentCargoType cargoType;

    public delegate void OnCargoRecycleDelegate();
    /// <summary>
    /// This is invoked both from the sleep check in Update and from SettleFinish, so the owner
    /// supplies it before the piece can come to rest.
    /// </summary>
    public OnCargoRecycleDelegate onCargoRecycleHandle;
    public bool _isSettle;
    private bool _isSettling;
    private Vector3 originalAngles;
    public float shakeAmount = 0.7f;
    //运货箱1的坐标
    public Vector3[] Ver = { new Vector3(-307.773f, 4, 460.134f),
     new Vector3(-307.029f, 4, 461.023f),    
     new Vector3(-307.941f, 4, 462.027f),
     new Vector3(-308.791f, 4, 461.242f),
     
     new Vector3(-309.078f, 4, 463.143f),
     new Vector3(-307.5094f, 4, 461.1913f),
     new Vector3(-310.728f, 4, 463.228f),
     new Vector3(-310.005f, 4, 464.128f)};

    /// <summary>
    /// The counter is shared by all instances, so consecutive PosReset calls on any cargo cycle
    /// through Ver: the first uses slot 0 and the ninth uses slot 0 again (8 % 8).
    /// </summary>
    static int _placedCount = 0;

    public static CargoSpot BuildBind(GameObject root)
	{
		var com = root.GetComponent<CargoSpot>();
		if (com == null)
		{
			com = root.AddComponent<CargoSpot>();
			com.Init();
		}
		return com;
	}
	private void Init()
    {

    }
    /// <summary>
    /// Clears the timer, basket contact and settle flags so that an instance disabled and enabled
    /// again does not carry on a previous settle or recycle decision.
    /// </summary>
    private void OnEnable()
    {
        _intervalTime = 0;
        _isIntoBasketry = false;
        _isSettle = false;
        _isSettling = false;
    }
    /// <summary>
    /// Every cargo type takes the same next slot from Ver. The type is stored only so SettleFinish
    /// can pick which collider to enable.
    /// </summary>
    public void PosReset(ShipmentCargosObj.ShipmentCargoType _cargoType)
    {
        cargoType = _cargoType;
        switch (_cargoType)
        {
            case ShipmentCargosObj.ShipmentCargoType.BigBox:
                transform.position = Ver[_placedCount % 8];
                Debug.Log("dadasdasds" + _placedCount);
                _placedCount++;
                break;
            case ShipmentCargosObj.ShipmentCargoType.SmallBox:
                transform.position = Ver[_placedCount%8]; _placedCount++;
                break;
            case ShipmentCargosObj.ShipmentCargoType.RedOilDrum:
                transform.position = Ver[_placedCount % 8]; _placedCount++;
                break;
            case ShipmentCargosObj.ShipmentCargoType.WhiteOilDrum:
                transform.position = Ver[_placedCount % 8]; _placedCount++;
                break;
            case ShipmentCargosObj.ShipmentCargoType.Wood:
                transform.position = Ver[_placedCount % 8]; _placedCount++;
                break;
        }
    }
    /// <summary>
    /// Contact with a collider tagged "Basketry" decides, in Update, whether a resting piece is
    /// recycled or kept.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Basketry"))
        {
            _isIntoBasketry = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Basketry"))
        {
            _isIntoBasketry = false;
        }
    }
    /// <summary>
    /// While _isSettle is set, the piece rises 1 unit per second. Every 0.03 s it re-rolls an
    /// integer offset per axis, from -10 to 9 degrees (Range with ints excludes the max). The
    /// offset is scaled by shakeAmount (-7 to 6.3 at 0.7) and applied around the angles captured on
    /// the first settle frame.
    /// </summary>
    private void Update()
    {
        if (_isSettle)
        {
            transform.position += new Vector3(0, 1, 0) * Time.deltaTime;
            // _isSettling is still false only on the first settle frame, so the base angles are
            // captured once and the shake stays centred on them instead of drifting.
            if (!_isSettling)
                originalAngles = transform.eulerAngles;
            _intervalTime += Time.deltaTime;
            if (_intervalTime > 0.03f)
            {
                transform.eulerAngles = originalAngles + new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10)) * shakeAmount;
                _intervalTime = 0;
            }
            // SettleFinish starts only once per settle; it clears both flags itself when done.
            if (!_isSettling)
            {
                _isSettling = true;
                StartCoroutine(SettleFinish());
            }
        }
        else
        {
            // Outside settling, the rigidbody is checked once per second rather than every frame,
            // and nothing happens until it is asleep.
            _intervalTime += Time.deltaTime;
            if (_intervalTime > 1f)
            {
                _intervalTime = 0;
                if (GetComponent<Rigidbody>().IsSleeping())
                {
                    if (!_isIntoBasketry)
                    {
                        onCargoRecycleHandle();
                    }
                    else
                    {
                        // Disabling this component stops its Update, so a piece resting inside the
                        // basket stays where it is and is not recycled from here.
                        this.enabled = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Physics and the collider for the cargo's type come back on before the recycle callback runs;
    /// a type with no case enables no collider. A coin is then spawned at the piece's position and
    /// rotation and added to CoinsObj.coinsObjsList. Finally both settle flags are cleared, so
    /// Update stops lifting and shaking the piece.
    /// </summary>
    IEnumerator SettleFinish()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<Rigidbody>().isKinematic = false;
        if (cargoType == ShipmentCargosObj.ShipmentCargoType.BigBox || cargoType == ShipmentCargosObj.ShipmentCargoType.SmallBox)
        {
            GetComponent<BoxCollider>().enabled = true;
        }
        else if (cargoType == ShipmentCargosObj.ShipmentCargoType.RedOilDrum || cargoType == ShipmentCargosObj.ShipmentCargoType.WhiteOilDrum)
        {
            GetComponent<MeshCollider>().enabled = true;
        }

        else if (cargoType == ShipmentCargosObj.ShipmentCargoType.Wood)
        {
            GetComponent<CapsuleCollider>().enabled = true;
        }

        onCargoRecycleHandle();

        CoinsObj coin = CoinsObj.New();
        Vector3 screenPos = BaseSinglton<CameraManager>.Instance.CameraFollowDrive.Camera.WorldToScreenPoint(transform.position);//目标物体坐标转屏幕坐标
        coin.Obj.transform.position = transform.position;
        coin.Obj.transform.rotation = transform.rotation;
        coin.Obj.SetActive(true);
        CoinsObj.coinsObjsList.Add(coin);
        _isSettling = false;
        gameObject.GetComponent<CargoSpot>().SetIsSettle = false;
    }

    public bool SetIsSettle {
        set
        {
            _isSettle = value;
        }
        get
        {
            return _isSettle;
        }
    }
}
