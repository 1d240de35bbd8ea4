//引导回到自由驾驶
public class GuideBackToFreeSubDialog : GuideStepSubDialog
{
    /// <summary>
    /// Highlights BtnBackToFree and reports GuideBackToFree once it is clicked.
    /// </summary>
    public GuideBackToFreeSubDialog() : base("BtnBackToFree", GuideStage.GuideBackToFree) { }
}
