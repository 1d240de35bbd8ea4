/*
 * Red-light waiting state for a vehicle AI. Every logic tick it holds full brake with the steering
 * reset. It listens to the AI's events only between enter and exit: a green light switches to Move
 * and a crash switches to Broken.
 */
using UnityEngine;

public class VehicleAiStateWait : VehicleAiStateBase
{
    public VehicleAiStateWait(VehicleAi vehicleAi) : base(vehicleAi)
    {
        Ai = vehicleAi;
        _belongAiState = VehicleAiState.Waiting;
    }

    #region 切换状态生命周期

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        Ai.GreenLightMoveEvent += OnGreenLightMoveEvent;
        Ai.ImpactCrashEvent += OnImpactCrashEvent;
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
        // Removing the handlers on exit stops each re-entry from adding a second copy, which would
        // make one event call ChangeState twice.
        Ai.GreenLightMoveEvent -= OnGreenLightMoveEvent;
        Ai.ImpactCrashEvent -= OnImpactCrashEvent;
    }

    #endregion

    //红灯等待：刹车
    public override void UpdateLogic()
    {
        base.UpdateLogic();
        Ai.VehicleAiInput.ResetTurn();
        Ai.VehicleAiInput.Brake(1f);
    }

    #region 事件
    void OnGreenLightMoveEvent()
    {
        Ai.ChangeState(VehicleAiState.Move);
    }

    void OnImpactCrashEvent()
    {
        Ai.ChangeState(VehicleAiState.Broken);
    }
    #endregion
}
