/*
 * A trigger volume that counts cargo tagged "ThrowCargo" as it enters and leaves, passing each
 * change to the shipment dialog's cargo display; while ShipmentState is false, both events are
 * ignored. In an elite level, cargo leaving while IsShipmenting is false reports failure to the
 * current mission. The static helpers reparent every cargo in transPortCargos under the driven
 * vehicle for the move, then later return each one to its earlier parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class CargoTransport : MonoBehaviour
{
    public static List<GameObject> transPortCargos = new List<GameObject>();
    //每次落下的时候，开启，结束换完车之后值为false;
    public static bool ShipmentState = true;

    /// <summary>
    /// Keyed by cargo object, holding the parent it had before the first BeginMoveCargo.
    /// </summary>
    private static Dictionary<GameObject, Transform> dicCargoOriginal = new Dictionary<GameObject, Transform>();
    private ShipmentCargosShowItem _cargoShowItem;
    public static bool IsShipmenting=false;

    public void OnTriggerEnter(Collider collider)
    {
        if (!ShipmentState) return;
        if (collider.tag == "ThrowCargo")
        {
            CountCargo(collider, true);
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (!ShipmentState) return;
        if (collider.tag == "ThrowCargo")
        {
            // Only outside a move does leaving count as an elite-level failure. The mission
            // callback runs only when both the current mission and its handler are set.
            if (BaseSinglton<MissionManager>.Instance.IsEliteLevel && !IsShipmenting)
            {
                if (BaseSinglton<MissionManager>.Instance.CurMission != null && BaseSinglton<MissionManager>.Instance.CurMission.OnEliteLevelFail != null)
                {
                    BaseSinglton<MissionManager>.Instance.CurMission.OnEliteLevelFail();
                }
            }
            CountCargo(collider, false);
        }
    }

    /// <summary>
    /// When carrying, cargo box hierarchy linted to Car. Reverbation car at last.
    /// </summary>
    public static void BeginMoveCargo()
    {
        foreach (GameObject cargo in transPortCargos)
        {
            // A key that is already present keeps its first recorded parent, so calling
            // BeginMoveCargo again does not overwrite it with the vehicle.
            if (!dicCargoOriginal.ContainsKey(cargo))
                dicCargoOriginal.Add(cargo, cargo.transform.parent);
            // This needs the vehicle manager to have a current driven vehicle. Cargo then follows
            // that vehicle's transform until EndMoveCargo.
            cargo.transform.SetParent(BaseSinglton<CitySimulation.VehicleManager>.Instance.CurDriveVehicleObj.transform);
        }
    }

    /// <summary>
    /// After carrying, cargo box recover the original hierarchy.
    /// </summary>
    public static void EndMoveCargo()
    {
        // Every recorded parent is restored, including cargo since removed from transPortCargos.
        // The map is then cleared so the next BeginMoveCargo records fresh parents.
        foreach (KeyValuePair<GameObject, Transform> keyValue in dicCargoOriginal)
        {
            keyValue.Key.transform.SetParent(keyValue.Value);
        }
        dicCargoOriginal.Clear();
    }

    /// <summary>
    /// The cargo type is matched by substring of the collider's GameObject name. For example, a
    /// name containing "Cargo_SmallBox" starts one coroutine for that type; a name matching none
    /// starts nothing, and one matching several starts one per match. IncOrDec is passed through as
    /// true from enter and false from exit. Nothing happens while the dialog has no cargo display.
    /// The coroutines run on this component.
    /// </summary>
    private void CountCargo(Collider collider, bool IncOrDec)
    {
        if (BaseDialog<ShipmentDialog>.Instance._cargoShowItem == null) return;
        if (collider.name.Contains(ShipmentCargosShowItem.CargoType.Cargo_BigBox.ToString()))
        {
            StartCoroutine(BaseDialog<ShipmentDialog>.Instance._cargoShowItem.IncOrDecCurrentCargoShow(collider.transform, ShipmentCargosShowItem.CargoType.Cargo_BigBox, IncOrDec));
        }
        if (collider.name.Contains(ShipmentCargosShowItem.CargoType.Cargo_SmallBox.ToString()))
        {
            StartCoroutine(BaseDialog<ShipmentDialog>.Instance._cargoShowItem.IncOrDecCurrentCargoShow(collider.transform, ShipmentCargosShowItem.CargoType.Cargo_SmallBox, IncOrDec));
        }
        if (collider.name.Contains(ShipmentCargosShowItem.CargoType.Cargo_RedOilDrum.ToString()))
        {
            StartCoroutine(BaseDialog<ShipmentDialog>.Instance._cargoShowItem.IncOrDecCurrentCargoShow(collider.transform, ShipmentCargosShowItem.CargoType.Cargo_RedOilDrum, IncOrDec));
        }
        if (collider.name.Contains(ShipmentCargosShowItem.CargoType.Cargo_WhiteOilDrum.ToString()))
        {
            StartCoroutine(BaseDialog<ShipmentDialog>.Instance._cargoShowItem.IncOrDecCurrentCargoShow(collider.transform, ShipmentCargosShowItem.CargoType.Cargo_WhiteOilDrum, IncOrDec));
        }
        if (collider.name.Contains(ShipmentCargosShowItem.CargoType.Cargo_Wood.ToString()))
        {
            StartCoroutine(BaseDialog<ShipmentDialog>.Instance._cargoShowItem.IncOrDecCurrentCargoShow(collider.transform, ShipmentCargosShowItem.CargoType.Cargo_Wood, IncOrDec));
        }
    }
}
