/// <summary>
/// 引导事件管理 界面完成某个引导相关的动作后发出事件, 由GuideManager接着显示下一步引导
/// </summary>
public class GuideEventManager : BaseSinglton<GuideEventManager>
{
    //控制界面收起, 打开主菜单之后
    public event GuideEventHandle AfterShowMainMenuEvent;
    //打开车库之后
    public event GuideEventHandle AfterShowGarageHandle;

    /// <summary>
    /// Runs every subscribed handler; with no subscriber the null check makes the call do nothing.
    /// </summary>
    public void InvokeAfterShowMainMenuEvent()
    {
        if (AfterShowMainMenuEvent != null)
        {
            AfterShowMainMenuEvent();
        }
    }

    /// <summary>
    /// Same for the garage event, raised after the garage has opened.
    /// </summary>
    public void InvokeAfterShowGarageHandle()
    {
        if (AfterShowGarageHandle != null)
        {
            AfterShowGarageHandle();
        }
    }
}
