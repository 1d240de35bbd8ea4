/*
 * Holds the gear selector chosen for a vehicle; each enable looks up a VehicleController on the
 * same object if none is assigned and resets the selector to P.
 */
using EVP;
using UnityEngine;

/// <summary>
/// 档位管理器
/// </summary>
public class GearBox : MonoBehaviour
{
    public VehicleController Target;

    public TransmissionGearSelector TransmissionGearSelector;

    private void OnEnable()
    {
        if(Target == null)
        {
            Target = GetComponent<VehicleController>();
        }

        TransmissionGearSelector = TransmissionGearSelector.P;
    }

    public void ChangeGearSelector(TransmissionGearSelector _targetGearSelector)
    {
        TransmissionGearSelector = _targetGearSelector;
    }
}
