//引导回医院
public class GuideBackHospitalSubDialog : GuideStepSubDialog
{
    /// <summary>
    /// Highlights BtnBackHospital and reports GuideBackHospital once it is clicked.
    /// </summary>
    public GuideBackHospitalSubDialog() : base("BtnBackHospital", GuideStage.GuideBackHospital) { }
}
