/// <summary>
/// 载具解锁条件 (与载具配置表一致)
/// </summary>
public enum UnlockCondition
{
    None = 0,               //无条件
    Level = 1,              //关卡解锁
    StartDriverLimits = 2,  //明星车手限定
}
