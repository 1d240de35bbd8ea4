//引导车库内操作
public class GuideInGarageSubDialog : GuideStepSubDialog
{
    /// <summary>
    /// Highlights BtnInGarage and reports GuideInGarage once it is clicked.
    /// </summary>
    public GuideInGarageSubDialog() : base("BtnInGarage", GuideStage.GuideInGarage) { }
}
