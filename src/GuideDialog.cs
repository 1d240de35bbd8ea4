/*
 * Hosts the step-by-step guide overlays as ten sub-dialogs bound to named children of the panel.
 * Init creates each sub-dialog and binds it to its child object, and the read-only properties hand
 * them out so other code can show and hide individual steps. AfterShow hides every step except the
 * exit one, which it shows. The two raycast methods let the guide panel either catch touches or
 * let them pass to the UI beneath.
 */
using DragonBones;
using EZFramework;
using UnityEngine;
using UnityEngine.UI;

//引导界面
public class GuideDialog : BaseDialog<GuideDialog>
{
    #region 成员变量

    //打开主菜单引导
    private GuideOpenMainmenuSubDialog _guideOpenMainmenu;
    private GuideOpenEnterTaskSubDialog _guideOpenEnterTask;
    //系安全带
    private GuideBeltUpSubDialog _guideBeltUp;
    //将变速器拉到D档
    private GuideSelectGearToDSubDialog _guideSelectGearToD;
    //开始迷你游戏
    private GuideMiniGameSubDialog _guideMiniGame;
    private GuideBackHospitalSubDialog _guideBackHospital;
    private GuideGoGarageSubDialog _guideGoGarage;
    private GuideInGarageSubDialog _guideInGarage;
    private GuideBackToFreeSubDialog _guideBackToFree;
    private GuideExitSubDialog _guideExit;

    #endregion

    /// <summary>
    /// The instances exist only after Init; before that, each property returns null.
    /// </summary>
    public GuideOpenMainmenuSubDialog GuideOpenMainmenu { get { return _guideOpenMainmenu; } }
    public GuideOpenEnterTaskSubDialog GuideOpenEnterTask { get { return _guideOpenEnterTask; } }
    public GuideBeltUpSubDialog GuideBeltUp { get { return _guideBeltUp; } }
    public GuideSelectGearToDSubDialog GuideSelectGearToD { get { return _guideSelectGearToD; } }
    public GuideMiniGameSubDialog GuideMiniGame { get { return _guideMiniGame; } }
    public GuideBackHospitalSubDialog GuideBackHospital { get { return _guideBackHospital; } }
    public GuideGoGarageSubDialog GuideGoGarage { get { return _guideGoGarage; } }
    public GuideInGarageSubDialog GuideInGarage { get { return _guideInGarage; } }
    public GuideBackToFreeSubDialog GuideBackToFree { get { return _guideBackToFree; } }
    public GuideExitSubDialog GuideExit { get { return _guideExit; } }

    public override void Init()
    {
        base.Init();

        // Each child name must match the prefab exactly: Transform.Find returns null for a missing
        // name, and reading .gameObject on it would then throw.
        _guideOpenMainmenu = new GuideOpenMainmenuSubDialog();
        _guideOpenMainmenu.BindSubDialog(PanelTran.Find("GuideOpenMainmenu").gameObject);

        _guideOpenEnterTask = new GuideOpenEnterTaskSubDialog();
        _guideOpenEnterTask.BindSubDialog(PanelTran.Find("GuideOpenEnterTask").gameObject);

        _guideBeltUp = new GuideBeltUpSubDialog();
        _guideBeltUp.BindSubDialog(PanelTran.Find("GuideBeltUp").gameObject);

        _guideSelectGearToD = new GuideSelectGearToDSubDialog();
        _guideSelectGearToD.BindSubDialog(PanelTran.Find("GuideSelectGearToD").gameObject);

        _guideMiniGame = new GuideMiniGameSubDialog();
        _guideMiniGame.BindSubDialog(PanelTran.Find("GuideMiniGame").gameObject);

        _guideBackHospital = new GuideBackHospitalSubDialog();
        _guideBackHospital.BindSubDialog(PanelTran.Find("GuideBackHospital").gameObject);

        _guideGoGarage = new GuideGoGarageSubDialog();
        _guideGoGarage.BindSubDialog(PanelTran.Find("GuideGoGarage").gameObject);

        _guideInGarage = new GuideInGarageSubDialog();
        _guideInGarage.BindSubDialog(PanelTran.Find("GuideInGarage").gameObject);

        _guideBackToFree = new GuideBackToFreeSubDialog();
        _guideBackToFree.BindSubDialog(PanelTran.Find("GuideBackToFree").gameObject);

        _guideExit = new GuideExitSubDialog();
        _guideExit.BindSubDialog(PanelTran.Find("GuideExit").gameObject);
    }

    /// <summary>
    /// Starts every opening from the same state, with only the exit step visible.
    /// </summary>
    public override void AfterShow()
    {
        base.AfterShow();
        HideAllGuide();
    }

    public override void AfterHide()
    {
        base.AfterHide();
        // Only the main-menu step is hidden here; the other steps keep their visibility until
        // HideAllGuide runs on the next show.
        _guideOpenMainmenu.Hide();
    }

    /// <summary>
    /// Hides the nine step sub-dialogs and shows the exit one.
    /// </summary>
    public void HideAllGuide()
    {
        _guideOpenMainmenu.Hide();
        _guideOpenEnterTask.Hide();
        _guideBeltUp.Hide();
        _guideSelectGearToD.Hide();
        _guideMiniGame.Hide();
        _guideBackHospital.Hide();
        _guideGoGarage.Hide();
        _guideInGarage.Hide();
        _guideBackToFree.Hide();
        _guideExit.Show();
    }

    /// <summary>
    /// Turns off raycast blocking on the panel's CanvasGroup so touches reach UI behind the guide
    /// while it stays visible; OpenBlockRaycast turns it back on.
    /// </summary>
    public void CloseBlockRaycast()
    {
        _canvasGroup.blocksRaycasts = false;
    }

    public void OpenBlockRaycast()
    {
        _canvasGroup.blocksRaycasts = true;
    }
}
