//引导系安全带
public class GuideBeltUpSubDialog : GuideStepSubDialog
{
    /// <summary>
    /// Highlights BtnBeltUp and reports GuideBeltUp once it is clicked.
    /// </summary>
    public GuideBeltUpSubDialog() : base("BtnBeltUp", GuideStage.GuideBeltUp) { }
}
