/// <summary>
/// 交通车辆AI状态接口
/// </summary>
public interface IVehicleAiState
{
    /// <summary>
    /// Tells which VehicleAiState value this implementation handles, so callers can match a state
    /// to it.
    /// </summary>
    VehicleAiState BelongAiState { get; }
    void OnStateEnter();
    void OnStateExit();
    void UpdateLogic();
}
