/*
 * Pooled traffic vehicle wrapping a prefab with VehicleAi, VehicleAiImpact and VehicleAiInput
 * components. New maps a TrafficVehicleType to one of the thirteen pools in TrafficPartPoolMangaer
 * and stamps that type on the object. CallPoolRecyle uses the stamped type to pick the pool on
 * return. VehicleAi starts the return through the handler bound in Init, and Reset and Recyle
 * switch the three components on and off.
 */
using UnityEngine;

public class TrafficVehicleObj : BasePoolObj
{
    /// <summary>
    /// New writes this on every hand-out, so a reused object carries the type of its latest
    /// request.
    /// </summary>
    public TrafficVehicleType CurTrafficVehicleType;
    public VehicleAi AI;
    public VehicleAiImpact AiImpact;
    public VehicleAiInput AiInput;

    public TrafficVehicleObj()
    {

    }

    public static TrafficVehicleObj New(TrafficVehicleType trafficVehicleType)
    {
        TrafficVehicleObj trafficVehicleObj = null;

        // Each CarN case reads pool N; for example, Car7 pops from TrafficVehiclePool_7, or
        // instantiates into it when the pool is empty.
        switch (trafficVehicleType)
        {
            case TrafficVehicleType.Car0:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_0.GetPoolObj();
                break;
            case TrafficVehicleType.Car1:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_1.GetPoolObj();
                break;
            case TrafficVehicleType.Car2:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_2.GetPoolObj();
                break;
            case TrafficVehicleType.Car3:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_3.GetPoolObj();
                break;
            case TrafficVehicleType.Car4:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_4.GetPoolObj();
                break;
            case TrafficVehicleType.Car5:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_5.GetPoolObj();
                break;
            case TrafficVehicleType.Car6:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_6.GetPoolObj();
                break;
            case TrafficVehicleType.Car7:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_7.GetPoolObj();
                break;
            case TrafficVehicleType.Car8:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_8.GetPoolObj();
                break;
            case TrafficVehicleType.Car9:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_9.GetPoolObj();
                break;
            case TrafficVehicleType.Car10:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_10.GetPoolObj();
                break;
            case TrafficVehicleType.Car11:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_11.GetPoolObj();
                break;
            case TrafficVehicleType.Car12:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_12.GetPoolObj();
                break;
            // Any other value falls back to pool 0, yet the original value is still stored on the
            // object below.
            default:
                trafficVehicleObj = BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_0.GetPoolObj();
                break;
        }
        // This type, not the pool the object came from, decides where CallPoolRecyle sends the
        // object back.
        trafficVehicleObj.CurTrafficVehicleType = trafficVehicleType;
        return trafficVehicleObj;
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        base.Init(depPoolManagerType, obj);
        // GetComponent yields null for a missing component. AI is dereferenced on the next line,
        // and the other two components in the Reset call that ObjPool.New makes right after Init.
        AI = Obj.GetComponent<VehicleAi>();
        // Bound once per wrapper; because the wrapper and its GameObject stay paired across reuse,
        // later hand-outs keep the same handler.
        AI.RecyleHandle = new VehicleAi.RecycleToPoolHandle(CallPoolRecyle);//bind
        AiImpact = Obj.GetComponent<VehicleAiImpact>();
        AiInput = Obj.GetComponent<VehicleAiInput>();
    }

    /// <summary>
    /// Runs on every hand-out and re-enables the components that Recyle switched off.
    /// </summary>
    public override void Reset()
    {
        this.AI.enabled = true;
        this.AiImpact.enabled = true;
        this.AiInput.enabled = true;
    }

    /// <summary>
    /// RecylePoolObj calls this first, before it deactivates the GameObject and reparents it under
    /// the pool holder.
    /// </summary>
    public override void Recyle()
    {
        this.AI.enabled = false;
        this.AiImpact.enabled = false;
        this.AiInput.enabled = false;
    }

    public override void CallPoolRecyle()
    {
        // This mirrors the switch in New, but it has no default: a value outside Car0 to Car12
        // matches no case, so the object is not returned to any pool.
        switch (CurTrafficVehicleType)
        {
            case TrafficVehicleType.Car0:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_0.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car1:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_1.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car2:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_2.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car3:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_3.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car4:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_4.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car5:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_5.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car6:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_6.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car7:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_7.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car8:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_8.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car9:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_9.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car10:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_10.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car11:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_11.RecylePoolObj(this);
                break;
            case TrafficVehicleType.Car12:
                BaseSinglton<TrafficPartPoolMangaer>.Instance.TrafficVehiclePool_12.RecylePoolObj(this);
                break;
        }
    }
}
