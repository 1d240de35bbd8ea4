/*
 * Pooled navigator: New draws from TrafficPartPoolMangaer's navigator pool, and the
 * VehicleNavigator bound in Init calls CallPoolRecyle to return the object through the manager's
 * RecyleObj. Reset and Recyle enable and disable that component.
 */
using UnityEngine;

public class VehicleNavigatorObj : BasePoolObj
{
    public VehicleNavigator VehicleNavigator;

    public VehicleNavigatorObj()
    {

    }

    public static VehicleNavigatorObj New()
    {
        return BaseSinglton<TrafficPartPoolMangaer>.Instance.VehicleNavigatorPool.GetPoolObj();
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        base.Init(depPoolManagerType, obj);
            
        this.VehicleNavigator = VehicleNavigator.BuildBind(Obj);
        // Registered once per wrapper, so every later hand-out of this object reports back to the
        // same navigator pool.
        VehicleNavigator.RecyleHandle = new VehicleNavigator.RecycleToPoolHandle(CallPoolRecyle);
    }

    public override void Reset()
    {
        this.VehicleNavigator.enabled = true;

    }

    public override void Recyle()
    {
        this.VehicleNavigator.enabled = false;
    }

    public override void CallPoolRecyle()
    {
        BaseSinglton<TrafficPartPoolMangaer>.Instance.RecyleObj<VehicleNavigatorObj>(this, BaseSinglton<TrafficPartPoolMangaer>.Instance.VehicleNavigatorPool);
    }
}
