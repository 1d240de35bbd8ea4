//引导去车库
public class GuideGoGarageSubDialog : GuideStepSubDialog
{
    /// <summary>
    /// Highlights BtnGoGarage and reports GuideGoGarage once it is clicked.
    /// </summary>
    public GuideGoGarageSubDialog() : base("BtnGoGarage", GuideStage.GuideGoGarage) { }
}
