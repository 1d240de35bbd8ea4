/// <summary>
/// 关卡主动解锁条件 (与关卡配置表一致)
/// </summary>
public enum TaskInitiativeUnlockCondition
{
    None = 0,
    CostMoney = 1,  //花费金币
}
