/*
 * Lets the player browse a saved, ordered list of vehicle ids, with a 3D preview rendered into a
 * texture on the dialog, and then buy, repair, upgrade, test-drive after a rewarded video, or
 * start play in one of three modes. AfterShow loads the id list and the current drive vehicle,
 * opens the exhibition camera and subscribes to the upgrade buttons, and AfterHide undoes each of
 * these steps. Every state change ends in RefreshInfoShow, which redraws the name, arrows, bottom
 * buttons and upgrade guide from the saved VehicleInfo. Left/right navigation works through the
 * list index of the previewed id, so that id must always be in the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CitySimulation;
using System.Collections.Generic;

/// <summary>
/// Derives from BaseDialog with itself as the type argument, the same pattern this code uses to
/// reach other dialogs through BaseDialog&lt;X&gt;.Instance.
/// </summary>
public class ChooseVehicleDialog : BaseDialog<ChooseVehicleDialog>
{
    /// <summary>
    /// Chooses what the Start button does in OnBtnClick: Level and Free first make the previewed
    /// vehicle the drive vehicle, Endless opens task 2001 directly, and None matches no case, so
    /// Start then only retargets the follow camera.
    /// </summary>
    public enum PlayMode
    {
        Free,
        Endless,
        Level,
        None
    }
    public delegate void OnAnimPlayHandle();

    /// <summary>
    /// One-shot callback that ShowByAnim sets and OnAnimInEnd runs and clears, so it fires at most
    /// once per entry animation.
    /// </summary>
    private OnAnimPlayHandle onAnimPlay;
    /// <summary>
    /// Only ShowByAnim(PlayMode) overwrites this, so a call to ShowByAnim(bool) keeps whichever
    /// mode was set last.
    /// </summary>
    public PlayMode playMode = PlayMode.Free;
    private const string ANIM_NAME_IN = "UI_Garage_In";
    /// <summary>
    /// Must match the clip name on the LoadingVehicle object's Animation, because
    /// PlayLoadingVehicleAnim plays it by this name.
    /// </summary>
    private const string ANIM_NAME_LOADING_VEHICLE = "LoaingExhibitionVehicle";

    #region UI Components
    private Button _btnLeftArrow;
    private Button _btnRightArrow;
    private Text _txtPrice;
    private Text _txtRepairPrice;
    private Text _txtVehicleName; //车子的名称
    private Transform _transBtnPart;
    private MultiImageButton _btnBuy;
    private Text _txtBtnBuy;
    private MultiImageButton _btnRepire;
    private Text _txtBtnRepair;
    private MultiImageButton _btnStart;
    private Text _txtBtnStart;
    private LimitButton _btnAd;
    private Transform _upgradePart;
    private BtnUpgradeVehicle _btnPowerUpgrade;
    private BtnUpgradeVehicle _btnControlUpgrade;
    private BtnUpgradeVehicle _btnDurableUpgrade;
    #endregion

    /// <summary>
    /// Must be present in _listVehicleId, or CurVehicleIdIndex throws during any refresh.
    /// </summary>
    private int _curPreviewVehicleId; //当前选择的对象
    /// <summary>
    /// Cached by SetShowBtnLeftRightPart during each RefreshInfoShow and read by the arrow
    /// handlers; set to -1 when there is no neighbour.
    /// </summary>
    private int _leftVehicleId; //左边载具的VehicleId
    private int _rightVehicleId; //右边载具的VehicleId
    private List<int> _listVehicleId = new List<int>(); //记录拥有的车辆,包含此车辆

    private Animation _anim;

    private ExhibitionVehicleCameraControllar _exhibitionVehicleCameraControllar; //展览看板车辆的拉近拉远会自动旋转
    private RawImage _vehicleRenderRawImg; //3d图片在2d界面显示的
    private RenderTexture _vehicleRenderTexture; //渲染中间界面的

    private Animation _animLoadingVehicle; //在中间车辆上表现载具在加载中

    /// <summary>
    /// Reset in AfterShow, so only the first SetTarget call of each showing passes true as its
    /// second argument.
    /// </summary>
    private bool _haveDeployCameraPos; //摄像机是否已经预设到了位置
    /// <summary>
    /// Starts true and goes false once the try-vehicle limit button reports a zero count; it only
    /// gates a tracking event in AfterShow, not the ad button's visibility.
    /// </summary>
    private bool isAdShow = true;

    private TopMenuItem _topMenuItem;
    private GameObject _topMenu;
    private GameObject _guidePanel;

    /// <summary>
    /// Resolves children by path under PanelTran, so every path must exist in the prefab;
    /// Transform.Find returns null for a missing path and the GetComponent call on it then throws.
    /// </summary>
    public override void Init()
    {
        base.Init();

        //------UI--
        _txtVehicleName = PanelTran.Find("TruckName/Text").GetComponent<Text>();
        _btnLeftArrow = PanelTran.Find("BtnArrowLeft").GetComponent<Button>();
        _btnRightArrow = PanelTran.Find("BtnArrowRight").GetComponent<Button>();

        _txtPrice = PanelTran.Find("ButtonPart/BtnBuy/TxtValue").GetComponent<Text>();
        _txtRepairPrice = PanelTran.Find("ButtonPart/BtnRepair/TxtValue").GetComponent<Text>();
        _transBtnPart = PanelTran.Find("ButtonPart");
        _btnBuy = PanelTran.Find("ButtonPart/BtnBuy").GetComponent<MultiImageButton>();
        _txtBtnBuy = PanelTran.Find("ButtonPart/BtnBuy/TxtBtn").GetComponent<Text>();
        _btnRepire = PanelTran.Find("ButtonPart/BtnRepair").GetComponent<MultiImageButton>();
        _txtBtnRepair = PanelTran.Find("ButtonPart/BtnRepair/TxtBtn").GetComponent<Text>();
        _btnStart = PanelTran.Find("ButtonPart/BtnStart").GetComponent<MultiImageButton>();
        _txtBtnStart = PanelTran.Find("ButtonPart/BtnStart/TxtBtn").GetComponent<Text>();
        _btnAd = PanelTran.Find("ButtonPart/BtnFreeUse").GetComponent<LimitButton>();
        // Assigned with = rather than +=, so this replaces any handler already set on the button.
        _btnAd.OnCountZeroEvent = OnCountZero;
        _btnAd.SetButtonType(LimitButton.LimitButtonType.TryVehicle);

        _topMenu = PanelTran.Find("TopMenu").gameObject;

        _upgradePart = PanelTran.Find("UpgradePart");
        _btnPowerUpgrade = new BtnUpgradeVehicle(PanelTran.Find("UpgradePart/BtnUpgradePower"), VehiclePropertyType.Power);
        _btnControlUpgrade = new BtnUpgradeVehicle(PanelTran.Find("UpgradePart/BnUpgradeControl"), VehiclePropertyType.Control);
        _btnDurableUpgrade = new BtnUpgradeVehicle(PanelTran.Find("UpgradePart/BtnUpgradeDurable"), VehiclePropertyType.Durable);

        _anim = PanelTran.GetComponent<Animation>();

        _exhibitionVehicleCameraControllar = ExhibitionVehicleCameraControllar.BuildBind(PanelTran.Find("TouchRotaSpace").gameObject);
        _vehicleRenderRawImg = PanelTran.Find("VehicleRenderTexture").GetComponent<RawImage>();

        _animLoadingVehicle = PanelTran.Find("LoadingVehicle").GetComponent<Animation>();

        _guidePanel = PanelTran.Find("GuidePanel").gameObject;

        // Every button routes to the single OnBtnClick, which tells them apart by comparing
        // references.
        _btnLeftArrow.onClick.AddListener(() =>
        {
            OnBtnClick(_btnLeftArrow);
        });
        _btnRightArrow.onClick.AddListener(() =>
        {
            OnBtnClick(_btnRightArrow);
        });

        _btnBuy.onClick.AddListener(() =>
        {
            OnBtnClick(_btnBuy);
        });
        _btnRepire.onClick.AddListener(() =>
        {
            OnBtnClick(_btnRepire);
        });
        _btnStart.onClick.AddListener(() =>
        {
            OnBtnClick(_btnStart);
        });
        // The ad button is wired through LimitClick instead of onClick, so its click passes
        // through the limit button's own handling first.
        _btnAd.LimitClick(() =>
        {
            OnBtnClick(_btnAd);
        });

        _topMenuItem = new TopMenuItem();
        _topMenuItem.BindSubDialog(_topMenu, TopMenuItem.PanelType.ChooseVehicle);

        // OnAnimInEnd is attached as an event at time 1.0 of the entry clip, so it only runs if
        // playback reaches that point.
        AnimationEventLoader loaderAnimIn = AnimationEventLoader.BuildBind(_anim, true);
        loaderAnimIn.AddAnimationEvent(_anim.GetClip(ANIM_NAME_IN), 1.0f, OnAnimInEnd);
    }

    private void OnCountZero()
    {
        isAdShow = false;
    }

    /// <summary>
    /// Activates the guide panel and then moves it, followed by the target, to the end of the
    /// hierarchy; the order puts the target after the panel rather than under it.
    /// </summary>
    private void SetShowAlone(Transform transform)
    {
        _guidePanel.SetActive(true);
        UtilsTools.SetBecomeLastHierarchy(_guidePanel.transform);
        UtilsTools.SetBecomeLastHierarchy(transform);
    }

    /// <summary>
    /// The list and current id are loaded before RefreshExhibitionVehicleShow and RefreshInfoShow,
    /// because both look up the previewed id's index in that list.
    /// </summary>
    public override void AfterShow()
    {
        base.AfterShow();
        StopLoadingVehicleAnim();


        _txtBtnBuy.text = LanguageManager.Instance.GetValue(1011006);
        _txtBtnRepair.text = LanguageManager.Instance.GetValue(1011004);
        _txtBtnStart.text = LanguageManager.Instance.GetValue(1029002);
        _btnAd.SetText = LanguageManager.Instance.GetValue(1029004);

        // The return value is ignored here; RefreshExhibitionVehicleShow later reads
        // CityConfig.CurVehicleShowPos.
        PlayerData.Instance.CityConfig.RandomVehiclePos(); //随机该车展示摄像机的位置
        _curPreviewVehicleId = SaveDataManager.Instance.CurDriveVehicleId;
        _listVehicleId = SaveDataManager.Instance.GetVehicleIdList();
        _haveDeployCameraPos = false;

        _exhibitionVehicleCameraControllar.OpenController();
        RefreshExhibitionVehicleShow();

        // Durability is saved before impact is closed, while browsing; AfterHide reopens impact.
        VehicleManager.Instance.CurVehicleImpact.SaveDurableInfo(); //进入选择车辆界面时保存耐久度。

        VehicleManager.Instance.CurVehicleImpact.CloseImpact();
        RefreshInfoShow();
        // These subscriptions are removed only in AfterHide, so each showing must be paired with a
        // hide or RefreshInfoShow would run more than once per upgrade.
        _btnPowerUpgrade.UpGradeSuccessEvent += RefreshInfoShow;
        _btnControlUpgrade.UpGradeSuccessEvent += RefreshInfoShow;
        _btnDurableUpgrade.UpGradeSuccessEvent += RefreshInfoShow;

        _topMenuItem.Show();
        _topMenuItem.SetDurable(true, _curPreviewVehicleId);

        // Fires the tracking event only while the try-vehicle limit has not reached zero.
        if (isAdShow)
        {
            AlneNorAdManager.Instance.TrackEvent("4evf0p");
        }
    }

    /// <summary>
    /// Reverses AfterShow: stops the exhibition render, removes the exhibition vehicle, releases
    /// the touch controller, unsubscribes the upgrade events and reopens impact.
    /// </summary>
    public override void AfterHide()
    {
        base.AfterHide();
        CameraManager.Instance.CameraExhibitionVehicle.CloseRender();

        CameraManager.Instance.CameraExhibitionVehicle.SetVisble(false);

        VehicleManager.Instance.HideExhibitionVehicle();
        VehicleManager.Instance.ClearExhibitionVehicle();

        _exhibitionVehicleCameraControllar.CloseController();

        _btnPowerUpgrade.UpGradeSuccessEvent -= RefreshInfoShow;
        _btnControlUpgrade.UpGradeSuccessEvent -= RefreshInfoShow;
        _btnDurableUpgrade.UpGradeSuccessEvent -= RefreshInfoShow;

        VehicleManager.Instance.CurVehicleImpact.OpenImpact();

        _topMenuItem.Hide();
    }

    /// <summary>
    /// 动画显示
    /// </summary>
    /// <param name="playMode">启动模式.</param>
    public void ShowByAnim(PlayMode playMode)
    {
        // Stores the mode and then shows with isShowFromGaming false, so the random award callback
        // is never set on this path.
        this.playMode = playMode;
        ShowByAnim(false);
    }

    /// <summary>
    /// When the current drive vehicle is not owned, it was a trial: the trial flag is cleared, the
    /// vehicle is repaired, and driving switches to the id one lower, for example from a trial of
    /// vehicle 5 back to vehicle 4. This assumes the vehicle to the left has the id one lower.
    /// </summary>
    public void ShowByAnim(bool isShowFromGaming = false)
    {
        // 当前车辆未拥有即是试驾（重启后IsTryOwn不在存档里）
        if (!SaveDataManager.Instance.GetVehicleInfo(VehicleManager.Instance.CurVehicleData.VehicleId).IsOwn)
        {
            SaveDataManager.Instance.GetVehicleInfo(VehicleManager.Instance.CurVehicleData.VehicleId).IsTryOwn = false;
            // 上个载具体验，回城后自动修好,还原为左边已拥有的车辆（只有它能免费试驾右边的车）
            VehicleManager.Instance.RepairVehicle(VehicleManager.Instance.CurVehicleData.VehicleId);
            VehicleManager.Instance.ChangeDriveVehicle(VehicleManager.Instance.CurVehicleData.VehicleId - 1);
        }
        Show();
        CameraManager.Instance.CameraChooseVehicle.CloseRender();
        RenderSettings.fog = true;

        // Both branches play the same clip; they differ only in whether OnAnimInEnd will offer a
        // random award when video time is available.
        if (isShowFromGaming)
        {
            onAnimPlay = () =>
            {
                if (PlayerPrefsTools.HaveVideoTime(LimitButton.LimitButtonType.Random))
                {
                    RandomAwardDialog.Instance.RandomShow();
                }
            };
            _anim.Play(ANIM_NAME_IN);
        }
        else
        {
            onAnimPlay = null;
            _anim.Play(ANIM_NAME_IN);
        }
    }

    /// <summary>
    /// Runs and clears the callback, so replaying the clip later does not repeat it. It then shows
    /// or hides the mission-guide highlights on Buy and Start, depending on whether that guide is
    /// complete.
    /// </summary>
    private void OnAnimInEnd()
    {
        if (onAnimPlay != null)
        {
            onAnimPlay();
            onAnimPlay = null;
        }

        if (!GameConfig.IsCompleteMissionGuide)
        {
            _guidePanel.SetActive(true);
            SetShowAlone(_transBtnPart);
            _btnBuy.transform.Find("ImgGuide").gameObject.SetActive(true);
            _btnStart.transform.Find("ImgGuide").gameObject.SetActive(true);
        }
        else
        {
            _btnBuy.transform.Find("ImgGuide").gameObject.SetActive(false);
            _btnStart.transform.Find("ImgGuide").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stop before Play restarts the clip from the beginning when it is already running; this pair
    /// is passed as the load start and end callbacks to GetExhibitionVehicle.
    /// </summary>
    private void PlayLoadingVehicleAnim()
    {
        _animLoadingVehicle.gameObject.SetActive(true);
        _animLoadingVehicle.Stop();
        _animLoadingVehicle.Play(ANIM_NAME_LOADING_VEHICLE);
    }

    private void StopLoadingVehicleAnim()
    {
        _animLoadingVehicle.Stop();
        _animLoadingVehicle.gameObject.SetActive(false);
    }

    public override void RecycleCom()
    {
        base.RecycleCom();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnBuy)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            // While the mission guide is unfinished, Buy only plays plot 2012 and returns without
            // charging or granting anything.
            if (!GameConfig.IsCompleteMissionGuide)
            {
                AlneNorAdManager.Instance.TrackEvent("cshvm3", true);
                PlotContent content = UtilsTools.FindPlotContent(2012);
                PlotDialog.Instance.PaddingPlot(content, () =>
                {

                });
                return;
            }
            VehicleContent vehicleContent = UtilsTools.FindVehicleContent(_curPreviewVehicleId);
            // With price 3000 and money 2500, the recharge dialog opens and nothing is deducted.
            // Otherwise money is cut, the vehicle is repaired and then owned, so it becomes owned
            // at full durability.
            if (vehicleContent.Price > SaveDataManager.Instance.Money)
            {
                RechargeDialog.Instance.ShowByAnim(RechargeDialog.ProductSort.Money, LanguageManager.Instance.GetValue(6003009), RechargeDialog.ShowFrom.MoneyNotEnough);
                return;
            }
            SaveDataManager.Instance.CutMoney(vehicleContent.Price);
            VehicleManager.Instance.RepairVehicle(_curPreviewVehicleId);
            SaveDataManager.Instance.OwnVehicle(_curPreviewVehicleId);
            RefreshInfoShow();
        }
        else if (btn == _btnRepire)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            // The dialog's callback refreshes after the repair result, and the call below
            // refreshes straight away, before the player answers.
            RepairTipsDialog.Instance.ShowByAnim(_curPreviewVehicleId, false, () =>
             {
                 RefreshInfoShow();
             });
            RefreshInfoShow();
        }
        else if (btn == _btnStart)
        {
            // Pressing Start during the mission guide removes the guide overlay and both highlight
            // images.
            if (!GameConfig.IsCompleteMissionGuide)
            {
                _guidePanel.SetActive(false);
                _btnBuy.transform.Find("ImgGuide").gameObject.SetActive(false);
                _btnStart.transform.Find("ImgGuide").gameObject.SetActive(false);
            }
            // Retargets the follow camera to CurVehicleController as it is at this moment, before
            // any drive-vehicle change in BeforeStartGame.
            CameraManager.Instance.Projector_CameraFollow.ChangeTarget(VehicleManager.Instance.CurVehicleController);
            switch (playMode)
            {
                case PlayMode.Level:
                    BeforeStartGame();
                    TaskDialog.Instance.ShowByAnim();
                    break;
                // Endless does not call BeforeStartGame, so the previewed vehicle is not made the
                // drive vehicle on this path.
                case PlayMode.Endless:
                    TaskInfo taskInfo = SaveDataManager.Instance.GetTaskInfo(2001);
                    EndlessPickPatientTaskInfoDialog.Instance.ShowByAnim(taskInfo);
                    break;
                case PlayMode.Free:
                    BeforeStartGame();
                    FreePlay();
                    break;
            }
        }
        else if (btn == _btnLeftArrow)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            PreviewLeftVehicle();
        }
        else if (btn == _btnRightArrow)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            PreviewRightVehicle();
        }
        else if (btn == _btnAd)
        {
            // The int passed to the reward callback is ignored; on reward the previewed vehicle
            // becomes try-owned, which RefreshInfoShow turns into a visible Start button.
            AlneNorAdManager.Instance.ShowVideo("video",
            new System.Action<int>((int valude) =>
            {
                SaveDataManager.Instance.GetVehicleInfo(_curPreviewVehicleId).IsTryOwn = true;
                RefreshInfoShow();
            }
            ));
        }
    }

    /// <summary>
    /// 开启游戏前的准备工作
    /// </summary>
    private void BeforeStartGame()
    {
        // Saves the previewed id as the drive vehicle, switches the live vehicle to it, and then
        // sets up basketry.
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
        SaveDataManager.Instance.SetCurDriveVehicle(_curPreviewVehicleId);
        VehicleManager.Instance.ChangeDriveVehicle(_curPreviewVehicleId);
        BasketryManager.Instance.SetBasketry();
    }

    /// <summary>
    /// Hides all four bottom buttons and then enables them by priority: owned, then try-owned, then
    /// unlocked; a locked vehicle gets none.
    /// </summary>
    private void RefreshInfoShow()
    {
        _topMenuItem.SetDurable(true, _curPreviewVehicleId);
        VehicleInfo currentInfo = SaveDataManager.Instance.GetVehicleInfo(_curPreviewVehicleId);
        VehicleContent currentContent = currentInfo.CurVehicleContent;
        if (LanguageManager.Instance.CurLanguageType == LanguageType.Chinese)
        {
            _txtVehicleName.text = currentContent.Name;
        }
        else
        {
            _txtVehicleName.text = currentContent.NameEn;
        }
        // Also refreshes the cached neighbour ids that the arrow buttons use.
        SetShowBtnLeftRightPart(); //设置左右按钮可不可见
        _btnStart.gameObject.SetActive(false);
        _btnRepire.gameObject.SetActive(false);
        _btnBuy.gameObject.SetActive(false);
        _btnAd.gameObject.SetActive(false);
        //设置好左右按钮后，再开始设置底下的按钮
        if (currentInfo.IsOwn)
        {
            _btnStart.gameObject.SetActive(true);
            float curDurableCoef = currentInfo.CurDurableCoef;
            float totalDurableCoef = currentContent.GetTotalDurableCoef(currentInfo.DurableLv);

            // Repair appears only when durability is below the total for the current durable
            // level; for example, 0.6 against 1.0 shows Repair along with its cost.
            if (curDurableCoef < totalDurableCoef)
            {
                _btnRepire.gameObject.SetActive(true);
                _txtRepairPrice.text = SaveDataManager.Instance.GetRepairCost(_curPreviewVehicleId).ToString();
                _txtBtnRepair.text = LanguageManager.Instance.GetValue(1011004);
            }
            else
            {
                _btnRepire.gameObject.SetActive(false);
            }
        }
        else if (currentInfo.IsTryOwn)
        {
            _btnStart.gameObject.SetActive(true);
        }
        else if (currentInfo.IsUnlock)
        {
            _btnBuy.gameObject.SetActive(true);
            _txtPrice.text = currentContent.Price.ToString();
            int leftVehicleId;
            // The free-trial ad button appears only when the neighbour to the left in the list is
            // owned.
            if (HaveLeftVehicle(out leftVehicleId))
            {
                VehicleInfo leftInfo = SaveDataManager.Instance.GetVehicleInfo(leftVehicleId);
                if (leftInfo.IsOwn)
                {
                    _btnAd.gameObject.SetActive(true);
                }
            }

        }
        else
        {
            //由于现在没有解锁界面暂时无法处理
        }

        //升级处理，由于只要耐久度小于100，所以设置的时候一定和激活连用。
        _btnPowerUpgrade.SetBtnShow(currentInfo);
        _btnControlUpgrade.SetBtnShow(currentInfo);
        _btnDurableUpgrade.SetBtnShow(currentInfo);

        // The upgrade guide moves from Power to Control to Durable to Finish: all three buttons
        // are hidden first, and then only the current step's button is shown and animated.
        if (GameConfig.IsCompleteUpgradeGuide != GameConfig.GuideUpgradeState.None)
        {
            SetShowAlone(_upgradePart);
            _btnPowerUpgrade.SetBtnShow(false, false);
            _btnControlUpgrade.SetBtnShow(false, false);
            _btnDurableUpgrade.SetBtnShow(false, false);
            if (GameConfig.IsCompleteUpgradeGuide == GameConfig.GuideUpgradeState.Power)
            {
                // For the Power step, plot 2015 plays after a 0.5 second delay, and the Power
                // button is shown and animated only when that plot closes.
                TimerManager.Instance.AddDelayInvoke(0.5f, () =>
                {
                    PlotContent content = UtilsTools.FindPlotContent(2015);
                    PlotDialog.Instance.PaddingPlot(content, () =>
                    {
                        _btnPowerUpgrade.SetBtnShow(false, true);
                        _btnPowerUpgrade.PlayAnim();
                    });
                });
            }

            // The Control and Durable steps stop the previous step's animation and animate their
            // own button.
            if (GameConfig.IsCompleteUpgradeGuide == GameConfig.GuideUpgradeState.Control)
            {
                _btnControlUpgrade.SetBtnShow(false, true);
                _btnPowerUpgrade.StopAnim();
                _btnControlUpgrade.PlayAnim();
            }

            if (GameConfig.IsCompleteUpgradeGuide == GameConfig.GuideUpgradeState.Durable)
            {
                _btnDurableUpgrade.SetBtnShow(false, true);
                _btnControlUpgrade.StopAnim();
                _btnDurableUpgrade.PlayAnim();
            }

            // Finish restores all three buttons, hides the guide, activates traffic and sets the
            // state to None, then recurses; the recursion ends only if IsCompleteUpgradeGuide
            // reads None on the next pass.
            if (GameConfig.IsCompleteUpgradeGuide == GameConfig.GuideUpgradeState.Finish)
            {
                AlneNorAdManager.Instance.TrackEvent("ly5kh6", true);

                _btnDurableUpgrade.StopAnim();
                _btnPowerUpgrade.SetBtnShow(false, true);
                _btnControlUpgrade.SetBtnShow(false, true);
                _btnDurableUpgrade.SetBtnShow(false, true);

                _btnPowerUpgrade.StopAnim();
                _btnControlUpgrade.StopAnim();
                _btnDurableUpgrade.StopAnim();

                _guidePanel.gameObject.SetActive(false);
                RoadCenter.Instance.ActiveTraffic();
                PlayerPrefsTools.SetIsCompleteUpgradeGuide(GameConfig.GuideUpgradeState.None);
                RefreshInfoShow();
            }
        }
    }

    /// <summary>
    /// 设置左右两侧按钮的可见性
    /// </summary>
    private void SetShowBtnLeftRightPart()
    {
        // Writes the out ids straight into the cached fields, so the arrows always use the
        // neighbours from the latest refresh.
        if (HaveLeftVehicle(out _leftVehicleId))
        {
            _btnLeftArrow.gameObject.SetActive(true);
        }
        else
        {
            _btnLeftArrow.gameObject.SetActive(false);
        }

        if (HaveRightVehicle(out _rightVehicleId))
        {
            _btnRightArrow.gameObject.SetActive(true);
        }
        else
        {
            _btnRightArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新载具的展览车和展览摄像机
    /// </summary>
    private void RefreshExhibitionVehicleShow()
    {
        // The first call after AfterShow passes true to SetTarget; later arrow navigation calls
        // the overload without it.
        if (!_haveDeployCameraPos)
        {
            CameraManager.Instance.CameraExhibitionVehicle.SetTarget(PlayerData.Instance.CityConfig.CurVehicleShowPos.transform, true);
            _haveDeployCameraPos = true;
        }
        else
        {
            CameraManager.Instance.CameraExhibitionVehicle.SetTarget(PlayerData.Instance.CityConfig.CurVehicleShowPos.transform);
        }
        // The raw image is bound to the camera's RenderTexture on every refresh and rendering is
        // reopened, because AfterHide closes it.
        _vehicleRenderRawImg.texture = CameraManager.Instance.CameraExhibitionVehicle.RenderTexture;
        CameraManager.Instance.CameraExhibitionVehicle.OpenRender();
        CameraManager.Instance.CameraExhibitionVehicle.SetVisble(true);//这个Render主界面使用的，需要打开


        // The loading animation callbacks are passed in here, and the returned vehicle is made
        // visible, set as the projector target and placed at the current show position.
        VehicleData vehicle = VehicleManager.Instance.GetExhibitionVehicle(_curPreviewVehicleId, PlayLoadingVehicleAnim, StopLoadingVehicleAnim);
        vehicle.SetVisble(true);
        CameraManager.Instance.Projector_CameraFollow.ChangeTargetOne(vehicle);
        PlayerData.Instance.CityConfig.CurVehicleShowPos.SetVehiclePos(vehicle.transform);
    }

    private void PreviewLeftVehicle()
    {
        // Arrows are active only when a neighbour exists, so the cached id here is never -1 when
        // clicked.
        _curPreviewVehicleId = _leftVehicleId;
        RefreshExhibitionVehicleShow();
        RefreshInfoShow();
    }

    private void PreviewRightVehicle()
    {
        _curPreviewVehicleId = _rightVehicleId;
        RefreshExhibitionVehicleShow();
        RefreshInfoShow();
    }

    /// <summary>
    /// 是否有左边的载具
    /// </summary>
    /// <param name="leftVehicleId">Left vehicle identifier.</param>
    public bool HaveLeftVehicle(out int leftVehicleId)
    {
        // With list [1, 2, 4] and preview 2, the index is 1 and the left id is 1; with preview 1
        // the index is 0, so this returns -1 and false.
        int index = CurVehicleIdIndex;
        if (index == 0)
        {
            leftVehicleId = -1;
            return false;
        }
        else
        {
            leftVehicleId = _listVehicleId[index - 1];
            return true;
        }
    }

    /// <summary>
    /// 是否有右边的载具
    /// </summary>
    /// <param name="rightVehicleId">Right vehicle identifier.</param>
    public bool HaveRightVehicle(out int rightVehicleId)
    {
        int index = CurVehicleIdIndex;
        // With list [1, 2, 4] and preview 4, the index is 2, which equals Count - 1, so there is
        // no right neighbour.
        if (index == _listVehicleId.Count - 1)
        {
            rightVehicleId = -1;
            return false;
        }
        else
        {
            rightVehicleId = _listVehicleId[index + 1];
            return true;
        }
    }

    /// <summary>
    /// 当前Id在列表中索引
    /// </summary>
    /// <value>The current vehicle identifier index.</value>
    private int CurVehicleIdIndex
    {
        get
        {
            // A linear scan that returns the first match. It throws when the id is absent,
            // including on an empty list, and both Have methods pass that exception on.
            for (int i = 0; i < _listVehicleId.Count; i++)
            {
                if (_listVehicleId[i] == _curPreviewVehicleId)
                {
                    return i;
                }
            }
            throw new Exception("列表中不存在Id:" + _curPreviewVehicleId);
        }
    }

    /// <summary>
    /// 实现载具修复的逻辑
    /// </summary>
    private void RepairVehicleLogic()
    {
        // Repairs directly through VehicleManager without charging money, then redraws.
        VehicleManager.Instance.RepairVehicle(_curPreviewVehicleId);
        RefreshInfoShow();
    }

    /// <summary>
    /// 自由驾驶的操作性处理
    /// </summary>
    private void FreePlay()
    {
        // Opens the follow-drive render and registers a loading point whose completion hides all
        // dialogs and shows the driving controls.
        CameraManager.Instance.CameraFollowDrive.OpenRender();

        LoadingPoint loaingPoint = BaseDialog<LoadingResDialog>.Instance.PaddingLodingPoint();

        // Here the random show position's return value is used to place the drive vehicle, unlike
        // the call in AfterShow.
        VehicleShowPos vsp = PlayerData.Instance.CityConfig.RandomVehiclePos();
        vsp.SetVehiclePos(VehicleManager.Instance.CurVehicleController.transform);
        PlayerData.Instance.CityConfig.RecoverImpactItem();

        // Recalls lost passengers and sets the flag that no mission is shown, as the existing
        // comment says, before the engine is stopped.
        VehicleManager.Instance.MissionBackFreeDriver(); //这句话有两个作用,把丢失的乘客召回;设置不展示任意任务的标志

        //设置熄火
        VehicleManager.Instance.FlameoutCurVehicle();

        loaingPoint.CompeletePoint(() =>
        {
            UIManager.Instance.HideAllDialog();
            BaseDialog<ControlDialog>.Instance.Show();
            BgmSounds.Instance.PlayMainMenuBgm();
        });
        // These tracking events fire immediately and do not wait for the loading point to
        // complete.
        AlneNorAdManager.Instance.TrackEvent("iq8lpb");
        AlneNorAdManager.Instance.TrackEvent("lemmdy");

        AlneNorAdManager.Instance.TrackEvent("imuxc8", true);
    }
}
