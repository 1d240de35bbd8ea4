/*
 * What UIManager needs of a registered panel (BaseDialog<T>): its type, whether it shows, Show and Hide.
 */

/// <summary>
/// 面板接口
/// </summary>
public interface IBaseDialog
{
    UIDialogType DialogType { get; }
    bool IsVisble { get; }
    void Show();
    void Hide();
}
