/*
 * Default state: it keeps the owning VehicleAi and its state tag, and its enter, exit and
 * per-frame hooks are empty so subclasses can override them.
 */
using UnityEngine;


public class VehicleAiStateBase : IVehicleAiState {

    public VehicleAi Ai;
    protected VehicleAiState _belongAiState = VehicleAiState.None;
    public VehicleAiStateBase(VehicleAi vehicleAi)
    {
        Ai = vehicleAi;
        _belongAiState = VehicleAiState.None;
    }

    public VehicleAiState BelongAiState
    {
        get { return _belongAiState; }
    }

    public virtual void OnStateEnter()
    {

    }

    public virtual void OnStateExit()
    {

    }

    public virtual void UpdateLogic()
    {

    }
}
