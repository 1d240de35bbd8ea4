/*
 * Singleton owning the navigator pool and thirteen traffic-vehicle pools, one per vehicle prefab,
 * numbered 0 to 12. ReleaseTrafficVehiclePool starts a coroutine on this manager that releases the
 * vehicle pools strictly in order. Each pool's release starts only after the previous pool stops
 * reporting IsDoingRelease, so this sequence drains one pool at a time. The navigator pool is not
 * part of that release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficPartPoolMangaer : BasePoolManager<TrafficPartPoolMangaer> {
    public ObjPool<VehicleNavigatorObj> VehicleNavigatorPool;
    /// <summary>
    /// Pool n serves TrafficVehicleType.CarN in TrafficVehicleObj's switches, and Init loads it
    /// from the prefab path ending in _n.
    /// </summary>
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_0;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_1;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_2;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_3;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_4;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_5;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_6;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_7;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_8;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_9;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_10;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_11;
    public ObjPool<TrafficVehicleObj> TrafficVehiclePool_12;

    /// <summary>
    /// Handle of the running release sequence, or null when none is running; it lets a new request
    /// stop the old sequence.
    /// </summary>
    private Coroutine _releaseTrafficVehiclePoolCoroutine;
    public override void Init()
    {
        base.Init();
        // Set before the BuildPool calls, because each of them reads it through the
        // PoolManagerType property.
        CurPoolManagerType = PoolManagerType.Traffic;      
        VehicleNavigatorPool = ObjPool<VehicleNavigatorObj>.BuildPool(PoolManagerType, "Traffic/VehicleNavigtor");
        TrafficVehiclePool_0 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_0");
        TrafficVehiclePool_1 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_1");
        TrafficVehiclePool_2 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_2");
        TrafficVehiclePool_3 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_3");
        TrafficVehiclePool_4 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_4");
        TrafficVehiclePool_5 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_5");
        TrafficVehiclePool_6 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_6");
        TrafficVehiclePool_7 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_7");
        TrafficVehiclePool_8 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_8");
        TrafficVehiclePool_9 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_9");
        TrafficVehiclePool_10 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_10");
        TrafficVehiclePool_11 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_11");
        TrafficVehiclePool_12 = ObjPool<TrafficVehicleObj>.BuildPool(PoolManagerType, "Traffic/VehcileTraffic_12");


    }

    public override void Build()
    {
        base.Build();
    }

    public void ReleaseTrafficVehiclePool() {
        // Calling this again stops the current sequence and restarts from pool 0; pools that are
        // already drained have empty stacks, so their release loops finish without yielding.
        if (_releaseTrafficVehiclePoolCoroutine != null) {
            StopCoroutine(_releaseTrafficVehiclePoolCoroutine);
        }
        _releaseTrafficVehiclePoolCoroutine = StartCoroutine(IeReleaseTrafficVehiclePool());
    }

    /// <summary>
    /// Each wait yields until end of frame and then rechecks the flag. A pool disposes one idle
    /// object per frame, so a pool with k idle objects holds the sequence for about k frames before
    /// the next pool starts.
    /// </summary>
    private IEnumerator IeReleaseTrafficVehiclePool() {
        TrafficVehiclePool_0.ReleasePool();        
        while (TrafficVehiclePool_0.IsDoingRelease)
        {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_1.ReleasePool();
        while (TrafficVehiclePool_1.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_2.ReleasePool();
        while (TrafficVehiclePool_2.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_3.ReleasePool();
        while (TrafficVehiclePool_3.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_4.ReleasePool();
        while (TrafficVehiclePool_4.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_5.ReleasePool();
        while (TrafficVehiclePool_5.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_6.ReleasePool();
        while (TrafficVehiclePool_6.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_7.ReleasePool();
        while (TrafficVehiclePool_7.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_8.ReleasePool();
        while (TrafficVehiclePool_8.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_9.ReleasePool();
        while (TrafficVehiclePool_9.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_10.ReleasePool();
        while (TrafficVehiclePool_10.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        TrafficVehiclePool_11.ReleasePool();
        while (TrafficVehiclePool_11.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }
        // The last pool ends the sequence; vehicles still in use in any pool stay alive.
        TrafficVehiclePool_12.ReleasePool();
        while (TrafficVehiclePool_12.IsDoingRelease) {
            yield return new WaitForEndOfFrame();
        }

        // Cleared on normal completion, so the next call does not try to stop a coroutine that has
        // already finished.
        _releaseTrafficVehiclePoolCoroutine = null;
    }
}
