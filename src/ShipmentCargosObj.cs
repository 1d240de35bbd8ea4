/*
 * Pooled cargo wrapper with one ObjPool per ShipmentCargoType, held in TaskPartPoolManager's
 * dictionary. New records the requested type in a static field that Reset reads to position the
 * cargo. Recycling finds the pool either by the CargoSpot's own cargo type or by a type passed in.
 */
using UnityEngine;

public class ShipmentCargosObj:BasePoolObj {

    private CargoSpot cargoSpot;
    /// <summary>
    /// Static, so it holds the type from the most recent New call for all instances; GetPoolObj
    /// calls Reset before it returns, which is the moment this is read.
    /// </summary>
    private static ShipmentCargoType _shipmentCargoType;
    
    public ShipmentCargosObj() {
        
    }

    public static ShipmentCargosObj New(ShipmentCargoType shipmentCargoType) {
        _shipmentCargoType = shipmentCargoType;
        return BaseSinglton<TaskPartPoolManager>.Instance.DicShipmentCargosPool[shipmentCargoType].GetPoolObj();
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj) {
        base.Init(depPoolManagerType,obj);
        
        this.cargoSpot = CargoSpot.BuildBind(obj);
        cargoSpot.onCargoRecycleHandle = new CargoSpot.OnCargoRecycleDelegate(CallPoolRecyle);
    }

    public override void Reset() {
        if (cargoSpot != null) {
            this.cargoSpot.enabled = true;
            cargoSpot.PosReset(_shipmentCargoType);
        }
    }

    public override void Recyle() {
        if (cargoSpot != null) {
            this.cargoSpot.enabled = false;
        }
    }

    public override void CallPoolRecyle() {
        BaseSinglton<TaskPartPoolManager>.Instance.DicShipmentCargosPool[cargoSpot.cargoType].RecylePoolObj(this);
    }

    public void CallPoolRecycle(ShipmentCargoType shipmentCargoType) {
        BaseSinglton<TaskPartPoolManager>.Instance.DicShipmentCargosPool[shipmentCargoType].RecylePoolObj(this);
    }
    public enum ShipmentCargoType {
        BigBox = 1,
        SmallBox = 2,
        RedOilDrum = 3,
        WhiteOilDrum = 4,
        Wood =5
    }
}
