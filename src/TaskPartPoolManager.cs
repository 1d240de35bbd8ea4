/*
 * Singleton owning the task-related pools: one for arrows, one for coins, and five cargo pools,
 * one per ShipmentCargoType. Init sets the manager type first, builds each pool from its Resources
 * path, and then registers the cargo pools in DicShipmentCargosPool. ShipmentCargosObj uses that
 * dictionary to get and return objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskPartPoolManager : BasePoolManager<TaskPartPoolManager> {
    
    public ObjPool<TaskArrowObj> TaskArrowObjPool;
    
    public ObjPool<CoinsObj> CoinsObjPool;
    
    public ObjPool<ShipmentCargosObj> ShipmentBigBoxObjPool;
    public ObjPool<ShipmentCargosObj> ShipmentSmallBoxObjPool;
    public ObjPool<ShipmentCargosObj> ShipmentRedOilDrumObjPool;
    public ObjPool<ShipmentCargosObj> ShipmentWhiteOilDrumObjPool;
    public ObjPool<ShipmentCargosObj> ShipmentWoodObjPool;

    /// <summary>
    /// Init fills this with every ShipmentCargoType value; looking up a key that is absent makes
    /// the indexer throw KeyNotFoundException.
    /// </summary>
    public Dictionary<ShipmentCargosObj.ShipmentCargoType, ObjPool<ShipmentCargosObj>> DicShipmentCargosPool = new Dictionary<ShipmentCargosObj.ShipmentCargoType, ObjPool<ShipmentCargosObj>>();

    public override void Init() {

        CurPoolManagerType = PoolManagerType.TaskPart;

        TaskArrowObjPool = ObjPool<TaskArrowObj>.BuildPool(PoolManagerType, "TaskPrefab/Arrow");
        CoinsObjPool = ObjPool<CoinsObj>.BuildPool(PoolManagerType, "CoinPrefab/Money");

        ShipmentBigBoxObjPool = ObjPool<ShipmentCargosObj>.BuildPool(PoolManagerType, "ThrowCargoPrefab/Cargo_BigBox");
        ShipmentSmallBoxObjPool = ObjPool<ShipmentCargosObj>.BuildPool(PoolManagerType, "ThrowCargoPrefab/Cargo_SmallBox");
        ShipmentRedOilDrumObjPool = ObjPool<ShipmentCargosObj>.BuildPool(PoolManagerType, "ThrowCargoPrefab/Cargo_RedOilDrum");
        ShipmentWhiteOilDrumObjPool = ObjPool<ShipmentCargosObj>.BuildPool(PoolManagerType, "ThrowCargoPrefab/Cargo_WhiteOilDrum");
        ShipmentWoodObjPool = ObjPool<ShipmentCargosObj>.BuildPool(PoolManagerType, "ThrowCargoPrefab/Cargo_Wood");

        // Dictionary.Add throws on a duplicate key, so running Init a second time on the same
        // instance throws here.
        DicShipmentCargosPool.Add(ShipmentCargosObj.ShipmentCargoType.BigBox, ShipmentBigBoxObjPool);
        DicShipmentCargosPool.Add(ShipmentCargosObj.ShipmentCargoType.SmallBox, ShipmentSmallBoxObjPool);
        DicShipmentCargosPool.Add(ShipmentCargosObj.ShipmentCargoType.RedOilDrum, ShipmentRedOilDrumObjPool);
        DicShipmentCargosPool.Add(ShipmentCargosObj.ShipmentCargoType.WhiteOilDrum, ShipmentWhiteOilDrumObjPool);
        DicShipmentCargosPool.Add(ShipmentCargosObj.ShipmentCargoType.Wood, ShipmentWoodObjPool);


    }

    /// <summary>
    /// Left empty; it does not call base.Build.
    /// </summary>
    public override void Build() {
        
    }

}
