//引导开始迷你游戏(装货)
public class GuideMiniGameSubDialog : GuideStepSubDialog
{
    /// <summary>
    /// Highlights BtnMiniGame and reports GuideMiniGame once it is clicked.
    /// </summary>
    public GuideMiniGameSubDialog() : base("BtnMiniGame", GuideStage.GuideMiniGame) { }
}
