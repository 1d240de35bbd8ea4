/// <summary>
/// 自动挡位
/// </summary>
public enum TransmissionGearSelector
{
    P,  //驻车
    D,  //前进
    R,  //倒车
}
