/*
 * The old step guide (新手引导一): open the main menu from the driving HUD, choose and enter the
 * guide task from the task list, then pull the gearbox to D in the guide mission. Each step is a
 * sub-panel of GuideDialog; a step reports OnGuideDone and the manager shows the next one, either
 * at once or when the game raises the event the next step waits for.
 */
/// <summary>
/// 引导管理类 （旧的界面步骤引导：主菜单→进入任务→D档）
/// </summary>
public class GuideManager : BaseSinglton<GuideManager>
{
    private bool _isGuiding;
    //最后完成的引导步骤
    private GuideStage _curStage;

    public override void Init()
    {
        base.Init();
        BaseSinglton<GuideEventManager>.Instance.AfterShowMainMenuEvent += OnAfterShowMainMenu;
    }

    /// <summary>
    /// 开始引导
    /// </summary>
    public void StartGuide()
    {
        _isGuiding = true;
        BaseDialog<GuideDialog>.Instance.Show(true);
        BaseDialog<GuideDialog>.Instance.GuideOpenMainmenu.Show();
    }

    /// <summary>
    /// 某一步引导完成
    /// </summary>
    public void OnGuideDone(GuideStage guideStage)
    {
        _curStage = guideStage;
        switch (guideStage)
        {
            case GuideStage.GuideOpenMainmenu:
                //等控制界面收起后的主菜单事件
                break;
            case GuideStage.GuideOpenEnterTask:
                //引导任务开始后控制界面再次显示时引导挂D档
                BaseDialog<ControlDialog>.Instance.SubscibeOnShowOrHideEvent(OnControlDialogShowOrHide);
                break;
            case GuideStage.GuideSelectGearToD:
                FinishGuide();
                break;
        }
    }

    /// <summary>
    /// 跳过引导
    /// </summary>
    public void SkipGuide()
    {
        FinishGuide();
    }

    private void OnAfterShowMainMenu()
    {
        if (!_isGuiding || _curStage != GuideStage.GuideOpenMainmenu)
        {
            return;
        }
        //主菜单里的任务列表, 引导界面在它之上
        BaseDialog<TaskDialog>.Instance.ShowByAnim();
        BaseDialog<GuideDialog>.Instance.Show(true);
        BaseDialog<GuideDialog>.Instance.GuideOpenEnterTask.Show();
    }

    private void OnControlDialogShowOrHide(bool isVisble)
    {
        if (!isVisble)
        {
            return;
        }
        BaseDialog<ControlDialog>.Instance.UnsubscribeOnShowOrHideEvent(OnControlDialogShowOrHide);
        if (!_isGuiding)
        {
            return;
        }
        BaseDialog<GuideDialog>.Instance.Show(true);
        BaseDialog<GuideDialog>.Instance.GuideSelectGearToD.Show();
    }

    private void FinishGuide()
    {
        _isGuiding = false;
        BaseDialog<ControlDialog>.Instance.UnsubscribeOnShowOrHideEvent(OnControlDialogShowOrHide);
        PlayerPrefsTools.SetIsCompleteGuide(true);
        //跳过时引导步骤打开的剧情可能还在显示, 先关掉它(其回调还要用到步骤的组件)
        if (BaseDialog<PlotDialog>.Instance.IsVisble)
        {
            BaseDialog<PlotDialog>.Instance.Hide();
        }
        BaseDialog<GuideDialog>.Instance.HideAllGuide();
        BaseDialog<GuideDialog>.Instance.Hide();
    }
}
