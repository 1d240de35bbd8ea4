/*
 * Declares a dialog whose overrides all forward to BaseDialog with nothing added. ShowByAnim and
 * HideByAnim have empty bodies, so it acts as the base dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarDriverDialog : BaseDialog<StarDriverDialog>
{
    private Text _txtTitle;
    private Text _txtTips;
    private Text _txtDes;
    private Text _txtMoneyAdditionInfo;
    private Text _txtUnlockStarCar;
    private Text _txtRemoveAd;
    private MultiImageButton _btnJoin;
    private Text _txtBtnJoin;

    public override void Init()
    {
        base.Init();
    }

    public override void CanvasHideLogic()
    {
        base.CanvasHideLogic();

    }

    public override void AfterShow()
    {
        base.AfterShow();

    }

    public override void AfterHide()
    {
        base.AfterHide();

    }

    public void ShowByAnim()
    {

    }

    public void HideByAnim()
    {

    }

    /// <summary>
    /// No listener is registered in Init, so clicks reach this only through the base class.
    /// </summary>
    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

    }

}
