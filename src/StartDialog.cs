/*
 * Drives the title screen. Init finds the start button, the logos and a RawImage, and creates a
 * screen-sized render texture. AfterShow points the vehicle-choosing camera at that texture, so
 * its view shows inside the UI, and AfterHide turns the camera off again. AfterShow also picks the
 * logo for the current language. Pressing start sets free driving, then waits on a loading point
 * before swapping to the control dialog. HideByAnim only plays the out clip, and an event on that
 * clip performs the actual Hide.
 */
using CitySimulation;
using UnityEngine;
using UnityEngine.UI;

public class StartDialog : BaseDialog<StartDialog>
{
    private const string ANIM_NAME_IN = "UI_Start_In";
    private const string ANIM_NAME_OUT = "UI_Start_Out";

    private MultiImageButton _btnStart;
    private Text _txtBtnStart;
    private GameObject _goLogoEN;
    private GameObject _goLogoCN;
    private Animation _anim;

    private RenderTexture _textureCameraShowRender;
    private RawImage _rawImageCameraShowRender;

    public override void Init()
    {
        base.Init();
        _btnStart = PanelTran.Find("BtnStart").GetBtnWithMultiImage();
        _txtBtnStart = PanelTran.Find("BtnStart/TxtBtn").GetTxt();
        _goLogoCN = PanelTran.Find("ImgLogoCN").gameObject;
        _goLogoEN = PanelTran.Find("ImgLogoEN").gameObject;
        _anim = PanelTran.GetComponent<Animation>();

        _rawImageCameraShowRender = PanelTran.Find("CameraShowTexture").GetComponent<RawImage>();

        _btnStart.onClick.AddListener(()=>  OnBtnClick(_btnStart));
        var loader = AnimationEventLoader.BuildBind(_anim, false);
        // Fires OnAnimOutEnd at time 1.0 of the out clip, so the panel hides only when the clip
        // reaches that point.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1.0f, OnAnimOutEnd);

        // Sized from the screen as it is at Init; a later resolution change does not resize it.
        _textureCameraShowRender = new RenderTexture(Screen.width, Screen.height, 32);
        _rawImageCameraShowRender.texture = _textureCameraShowRender;
    }

    public override void CanvasHideLogic()
    {
        if(_anim != null)
        {
            _anim.Stop();
        }
        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _goLogoCN.SetActive(false);
        _goLogoEN.SetActive(false);
        // Both logos were cleared first, so languages other than these two show no logo.
        if(LanguageManager.Instance.CurLanguageType == LanguageType.Chinese)
        {
            _goLogoCN.SetActive(true);
        }
        else if(LanguageManager.Instance.CurLanguageType == LanguageType.English)
        {
            _goLogoEN.SetActive(true);
        }
        _txtBtnStart.text = LanguageManager.Instance.GetValue(1010001);

        // The target texture is set before rendering is opened, so the camera draws into the
        // RawImage and not the screen.
        CameraManager.Instance.CameraChooseVehicle.SetTargetTexture(_textureCameraShowRender);
        CameraManager.Instance.CameraChooseVehicle.SetVisble(true);
        CameraManager.Instance.CameraChooseVehicle.OpenRender();

    }

    public override void AfterHide()
    {
        base.AfterHide();
        CameraManager.Instance.CameraChooseVehicle.SetVisble(false);
    }

    public void ShowByAnim()
    {
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    public void HideByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
    }

    private void OnAnimOutEnd()
    {
        Hide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if(btn == _btnStart)
        {
            VehicleManager.Instance.SetDriveState(DriveState.Free);
            VehicleManager.Instance.DriveCurVehicle();
            LoadingPoint point = LoadingResDialog.Instance.PaddingLodingPoint();
            // The dialog stays visible until the loading point completes; only then does it hide
            // and show controls.
            point.CompeletePoint(delegate {
                Hide();
                ControlDialog.Instance.Show(true);
                // The guide starts only while the saved flag says it has not been completed.
                if (PlayerPrefsTools.IsCompleteGuide == false)
                {
                    GuideManager.Instance.StartGuide();
                }
            });
        }

    }
}
