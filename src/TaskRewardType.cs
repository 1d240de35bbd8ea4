/// <summary>
/// 关卡奖励类型 (与关卡配置表一致)
/// </summary>
public enum TaskRewardType
{
    FixedMoney = 1,         //固定金币
    ScoreConversion = 2,    //分数换算金币 RewardParam/100 每分
    Money = FixedMoney,     //旧名
}
