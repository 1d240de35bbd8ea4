/// <summary>
/// 奖励提示类型
/// </summary>
public enum BounsTipsType
{
    None,
    FreeRewardMoney,            //免费金币
    LevelFinishAdDoubleMoney,   //关卡结算看视频双倍
    RepairVehicle,              //看视频修车
}
