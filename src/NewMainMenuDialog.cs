/*
 * Drives the main menu screen. It wires the mode, store, reward-video and guide buttons, and plays
 * an intro clip whose end opens at most one follow-up popup. Each AfterShow puts the current
 * vehicle into free driving, switches rendering to the choose-vehicle camera, turns off fog,
 * relabels the buttons from the language table and picks the logo by language. Mode buttons open
 * ChooseVehicleDialog with a play mode, the store button opens RechargeDialog, and the reward
 * button plays a video that grants money. HideByAnim stores a callback that OnAnimOutEnd runs
 * after Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using CitySimulation;

public class NewMainMenuDialog : BaseDialog<NewMainMenuDialog>
{
    private const string ANIM_NAME_IN = "UI_Start_In";
    private const string ANIM_NAME_OUT = "UI_Start_Out";

    private const string ICON_NAME_CN = "Icon/Image_GameLogo_CN";
    private const string ICON_NAME_EN = "Icon/Image_GameLogo_EN";

    public delegate void OnAnimEventHandle();

    /// <summary>
    /// Stored by HideByAnim and invoked by OnAnimOutEnd; null means nothing extra runs.
    /// </summary>
    private OnAnimEventHandle _hideAnimEndHandle;

    private MultiImageButton _btnStore;

    private MultiImageButton _btnFreeMode;
    private MultiImageButton _btnEndlessMode;
    private MultiImageButton _btnLevelMode;

    private Text _txtBtnStore;

    private Text _txtBtnFreeMode;
    private Text _txtBtnEndlessMode;
    private Text _txtBtnLevelMode;

    private LimitButton _btnAd;
    private Text _txtAd;

    private Animation _anim;

    private TopMenuItem _topMenuItem;
    private GameObject _topMenu;

    private MultiImageButton _test;

    private RawImage _rawImageRender;
    private RenderTexture _renderTexture;

    private Image _imgLogoIcon;

    private Camera _testCamera;

    private GameObject _guidePanel;
    private MultiImageButton _guidePanelButton;
    private Text _txtGuidePanelBtn;

    /// <summary>
    /// Becomes false once the reward button's limit count reaches zero; AfterShow then stops
    /// sending the tracking event.
    /// </summary>
    private bool isAdBtnShow = true;

    public override void Init()
    {
        base.Init();

        _btnStore = PanelTran.Find("MenuPart/BtnStore").GetComponent<MultiImageButton>();
        _txtBtnStore = PanelTran.Find("MenuPart/BtnStore/TxtBtn").GetComponent<Text>();

        _btnFreeMode = PanelTran.Find("MenuPart/BtnFreeMode").GetComponent<MultiImageButton>();
        _txtBtnFreeMode = PanelTran.Find("MenuPart/BtnFreeMode/TxtBtn").GetComponent<Text>();

        _btnEndlessMode = PanelTran.Find("MenuPart/BtnEndlessMode").GetComponent<MultiImageButton>();
        _txtBtnEndlessMode = PanelTran.Find("MenuPart/BtnEndlessMode/TxtBtn").GetComponent<Text>();

        _btnLevelMode = PanelTran.Find("MenuPart/BtnLevelMode").GetComponent<MultiImageButton>();
        _txtBtnLevelMode = PanelTran.Find("MenuPart/BtnLevelMode/TxtBtn").GetComponent<Text>();

        _btnAd = PanelTran.Find("BtnFreeMoney").GetComponent<LimitButton>();
        // When the reward button's limit count hits zero, AdOnCountZero deactivates it and clears
        // isAdBtnShow.
        _btnAd.OnCountZeroEvent += AdOnCountZero;
        _btnAd.SetButtonType(LimitButton.LimitButtonType.HomePageMoney);

        _anim = PanelTran.GetComponent<Animation>();

        _topMenu = PanelTran.Find("TopMenu").gameObject;

        _rawImageRender = PanelTran.Find("CameraShowTexture").GetComponent<RawImage>();
        // The render texture is sized to the screen at Init time and displayed through the
        // RawImage; nothing here resizes it later.
        _renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
        _rawImageRender.texture = _renderTexture;

        _imgLogoIcon = PanelTran.Find("ImgLogo").GetComponent<Image>();

        _guidePanel = PanelTran.Find("GuidePanel").gameObject;
        _guidePanelButton = PanelTran.Find("GuidePanel/Button").GetComponent<MultiImageButton>();
        _txtGuidePanelBtn = PanelTran.Find("GuidePanel/Button/TxtBtn").GetComponent<Text>();

        _btnStore.onClick.AddListener(() =>
        {
            OnBtnClick(_btnStore);
        });

        _btnFreeMode.onClick.AddListener(() =>
        {
            OnBtnClick(_btnFreeMode);
        });

        _btnEndlessMode.onClick.AddListener(() =>
        {
            OnBtnClick(_btnEndlessMode);
        });

        _btnLevelMode.onClick.AddListener(() =>
        {
            OnBtnClick(_btnLevelMode);
        });

        // The reward button is registered through LimitButton.LimitClick instead of onClick.
        _btnAd.LimitClick(() =>
        {
            OnBtnClick(_btnAd);
        });

        _guidePanelButton.onClick.AddListener(() =>
        {
            OnBtnClick(_guidePanelButton);
        });

        AnimationEventLoader animEvent = AnimationEventLoader.BuildBind(_anim);
        // OnAnimInEnd runs at the 1f point of the intro clip.
        animEvent.AddAnimationEvent(_anim.GetClip(ANIM_NAME_IN), 1f, OnAnimInEnd);

        _topMenuItem = new TopMenuItem();
        // TopMenuItem wraps the TopMenu object in main-menu mode; AfterShow and AfterHide show and
        // hide it together with this dialog.
        _topMenuItem.BindSubDialog(_topMenu, TopMenuItem.PanelType.MainMenu);
    }

    public TopMenuItem TopMenu
    {
        get
        {
            return _topMenuItem;
        }
    }

    /// <summary>
    /// Checks in priority order and opens at most one thing. While the mission guide is unfinished
    /// it shows the guide panel. Otherwise it shows the sign-in dialog if that has not been offered
    /// and the player has not signed in, setting IsFirstSignIn so it is offered once. Otherwise it
    /// shows the offline award once all guides are done and clears that flag. Example: mission
    /// guide done, sign-in already offered, award pending but other guides unfinished, so nothing
    /// opens.
    /// </summary>
    private void OnAnimInEnd() {
        if (!GameConfig.IsCompleteMissionGuide)
        {
            _guidePanel.SetActive(true);
        }
        else if (GameConfig.IsFirstSignIn == false && PlayerDataManager.Instance.IsSigned == false) {
            GameConfig.IsFirstSignIn = true;
            BaseDialog<SignInDialog>.Instance.Show(true);
        }
        else if (GameConfig.IsNeedOfflineAwardShow && GameConfig.IsCompleteAllGuide) {
            BaseDialog<OfflineAwardDialog>.Instance.Show(true);
            GameConfig.IsNeedOfflineAwardShow = false;
        }
    }

    private void AdOnCountZero() {
        _btnAd.gameObject.SetActive(false);
        isAdBtnShow = false;
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
    }

    public override void CanvasHideLogic()
    {
        if (_anim != null)
        {
            _anim.Stop();
        }

        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _topMenuItem.Show();
        VehicleManager.Instance.SetDriveState(DriveState.Free);
        VehicleManager.Instance.DriveCurVehicle();

        CameraManager.Instance.CameraFollowDrive.CloseRender();
        CameraManager.Instance.CameraExhibitionVehicle.CloseRender();

        // Follow-drive and exhibition cameras are closed before the choose-vehicle camera is
        // opened, leaving it as the one of the three that renders.
        CameraManager.Instance.CameraChooseVehicle.SetVisble(true);
        CameraManager.Instance.CameraChooseVehicle.OpenRender();

        RenderSettings.fog = false;

        _txtBtnStore.text = LanguageManager.Instance.GetValue(1028001);
        _txtBtnFreeMode.text = LanguageManager.Instance.GetValue(1028002);
        _txtBtnEndlessMode.text = LanguageManager.Instance.GetValue(1028003);
        _txtBtnLevelMode.text = LanguageManager.Instance.GetValue(1028004);
        _btnAd.SetText = LanguageManager.Instance.GetValue(1028005);
        // The guide panel button reuses the level mode label, since it also leads into level mode.
        _txtGuidePanelBtn.text = LanguageManager.Instance.GetValue(1028004);


        if (LanguageManager.Instance.CurLanguageType == LanguageType.Chinese)
        {
            _imgLogoIcon.sprite = UITools.LoadSprite(ICON_NAME_CN);
        }
        else
        {
            _imgLogoIcon.sprite = UITools.LoadSprite(ICON_NAME_EN);
        }
        // Only hides the panel here; showing it is left to OnAnimInEnd when the intro clip ends.
        if (GameConfig.IsCompleteMissionGuide)
        {
            _guidePanel.SetActive(false);
        }

        if (GameConfig.TEST_MODE)
        {
            //解锁所有车辆
            for (int i = 1001; i < 1041; i++)
            {
                SaveDataManager.Instance.UnlockTask(i);
            }

            //增加金币
            SaveDataManager.Instance.AddMoney(5000);
        }

        // The tracking event is sent on each show while the reward button is still available.
        if (isAdBtnShow) {
            AlneNorAdManager.Instance.TrackEvent("rvf7f7");
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
        _topMenuItem.Hide();
    }

    /// <summary>
    /// Same camera switch as AfterShow, with OpenRender before SetVisble here; ShowByAnim calls it
    /// after Show.
    /// </summary>
    public void RefreshTexure()
    {
        CameraManager.Instance.CameraFollowDrive.CloseRender();
        CameraManager.Instance.CameraExhibitionVehicle.CloseRender();

        CameraManager.Instance.CameraChooseVehicle.OpenRender();
        CameraManager.Instance.CameraChooseVehicle.SetVisble(true);
    }

    public override void Update()
    {
        base.Update();
    }

    public void ShowByAnim()
    {
        Show();
        _anim.Play(ANIM_NAME_IN);

        RefreshTexure();
    }

    public void HideByAnim(OnAnimEventHandle hideAnimEndHandle = null)
    {
        _hideAnimEndHandle = hideAnimEndHandle;
        _anim.Play(ANIM_NAME_OUT);
    }

    public void OnAnimOutEnd()
    {
        // Hide runs before the stored callback, so the callback sees the menu already hidden.
        Hide();

        if (_hideAnimEndHandle != null)
        {
            _hideAnimEndHandle();
        }
    }

    /// <summary>
    /// Does not call base.OnBtnClick; every click plays the sound first, the reward button
    /// included.
    /// </summary>
    protected override void OnBtnClick(Button btn)
    {
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

        if (btn == _btnLevelMode)
        {
            ChooseVehicleDialog.Instance.ShowByAnim(ChooseVehicleDialog.PlayMode.Level);
        }
        else if (btn == _btnFreeMode)
        {
            ChooseVehicleDialog.Instance.ShowByAnim(ChooseVehicleDialog.PlayMode.Free);
        }
        else if (btn == _btnEndlessMode)
        {
            InformDialog.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(1022012),false);
        }
        else if (btn == _btnAd)
        {
            // The reward callback ignores rewardMoney and always adds a fixed 200 money, then
            // passes 3f to ShowInformOnly for the notice.
            AlneNorAdManager.Instance.ShowVideo(
                "video",
                (rewardMoney) =>
                {
                    SaveDataManager.Instance.AddMoney(200);

                    InformDialog.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(8002005), false, 3f);
                }

            );
        }
        else if (btn == _btnStore)
        {
            RechargeDialog.Instance.ShowByAnim(RechargeDialog.ProductSort.Money, LanguageManager.Instance.GetValue((int)DataTable.LanguageTextValueId.ButtonUpgradeExchange), RechargeDialog.ShowFrom.Store);
        } else if (btn == _guidePanelButton) {
            // Switches the driven vehicle to id 1001 before opening the vehicle chooser in level
            // mode.
            VehicleManager.Instance.ChangeDriveVehicle(1001);
            ChooseVehicleDialog.Instance.ShowByAnim(ChooseVehicleDialog.PlayMode.Level);
        }
    }
}
