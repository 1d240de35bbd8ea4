/*
 * Keeps a broken vehicle on full brake every frame, and once it is far from the player, recycles
 * it through its navigator and switches to None.
 */
using CitySimulation;
using UnityEngine;

public class VehicleAiStateBroken : VehicleAiStateBase
{


    public VehicleAiStateBroken(VehicleAi vehicleAi) :base(vehicleAi)
    {
        Ai = vehicleAi;
        _belongAiState = VehicleAiState.Broken;
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
    }

    public override void UpdateLogic()
    {
        base.UpdateLogic();
        // The brake is applied before the distance check, so it is set even on the frame the
        // vehicle is recycled.
        Ai.VehicleAiInput.Brake(1f);

        if(Ai.IsFarFromPlayer())
        {
            Ai.Avigator.RecyleVehicleNavigatorAndVehicle();
            Ai.ChangeState(VehicleAiState.None);
            return;
        }
    }
}
