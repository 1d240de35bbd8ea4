/// <summary>
/// 操控模式接口
/// </summary>
public interface IControlMode
{
    void EnableMode(CarPhoneInput carPhoneInput);
    void DisEnableMode();
}
