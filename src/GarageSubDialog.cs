/*
 * Runs the garage screen, which shows one vehicle at a time from the saved vehicle ID list through
 * the exhibition camera and offers buy, repair, select and property upgrades for it.
 * _curPreviewVehicleId is the shared state every method reads. AfterShow seeds it with the vehicle
 * being driven, and the arrow handlers move it to a neighbour. Each change is followed by
 * RefreshExhibitionVehicleShow for the 3D view and RefreshInfoShow for the buttons and texts.
 * RefreshInfoShow also recomputes the neighbour IDs the arrows use and passes the VehicleInfo to
 * the three BtnUpgradeVehicle rows, whose success events call RefreshInfoShow again. AfterHide
 * undoes the camera, vehicle and event setup made by AfterShow.
 */
using System;
using System.Collections.Generic;
using CitySimulation;
using UnityEngine;
using UnityEngine.UI;

public class GarageSubDialog : BaseSubDialog
{
    const string ANIM_NAME_IN = "UI_MainMenu_Garage_In";
    const string ANIM_NAME_LOADING_VEHICLE = "LoaingExhibitionVehicle";

    //左右箭头
    Button _btnLeftArrow;
    Button _btnRightArrow;

    //Info信息
    GameObject _infoPrice;
    Text _txtPiceTitle;
    Text _txtPrice;

    //星级Driver限定部分
    GameObject _starDriverPart;
    Text _txtStarDriverAddtion;
    MultiImageButton _btnGetStarDriverPermission;
    Text _txtBtnGetStarDriverPermission;


    //操作部分
    MultiImageButton _btnBuy;
    Text _txtBtnBuy;
    MultiImageButton _btnRepire;
    Text _txtBtnRepair;
    MultiImageButton _btnSelect;
    Text _txtBtnSelect;


    //数值部分的提升按钮部分
    BtnUpgradeVehicle _btnPowerUpgrade;
    BtnUpgradeVehicle _btnControlUpgrade;
    BtnUpgradeVehicle _btnDurableUpgrade;




    int _curPreviewVehicleId;
    /// <summary>
    /// Neighbour IDs cached by SetShowBtnLeftRightPart and read by the arrow handlers. A value is
    /// -1 when there is no neighbour, and that arrow is then hidden.
    /// </summary>
    int _leftVehicleId;
    int _rightVehicleId;


    /// <summary>
    /// Display order for the arrows. It must contain _curPreviewVehicleId, because
    /// CurVehicleIdIndex throws otherwise.
    /// </summary>
    List<int> _listVehicleId = new List<int>();
    Animation _anim;


    ExhibitionVehicleCameraControllar _exhibitionVehicleCameraControllar;
    RawImage _vehicleRenderRawImg;
    RenderTexture _vehicleRenderTexture;
    Animation _animLoadingVehicle;


    /// <summary>
    /// Reset to false in AfterShow, so the first exhibition refresh of each opening passes true to
    /// SetTarget and later refreshes pass false.
    /// </summary>
    bool _haveDeployCameraPos;
    public GarageSubDialog()
    {

    }

    /// <summary>
    /// Every button here routes through OnBtnClick, which tells them apart by reference. The three
    /// upgrade rows wire their own click handlers inside BtnUpgradeVehicle.
    /// </summary>
    public override void Init()
    {
        base.Init();
        _btnLeftArrow = PanelTran.Find("BtnArrowLeft").GetComponent<Button>();
        _btnRightArrow = PanelTran.Find("BtnArrowRight").GetComponent<Button>();
        _txtPiceTitle = PanelTran.Find("InfoPrice/TxtTitle").GetComponent<Text>();
        _txtPrice = PanelTran.Find("InfoPrice/TxtValue").GetComponent<Text>();
        _starDriverPart = PanelTran.Find("StarDriverPart").gameObject;
        _txtStarDriverAddtion = PanelTran.Find("StarDriverPart/StarDriver/TxtInfo").GetComponent<Text>();
        _btnGetStarDriverPermission = PanelTran.Find("StarDriverPart/BtnGetStarDriverPermission").GetComponent<MultiImageButton>();
        _txtBtnGetStarDriverPermission = PanelTran.Find("StarDriverPart/BtnGetStarDriverPermission/TxtBtn").GetComponent<Text>();
        _btnBuy = PanelTran.Find("ButtonPart/BtnBuy").GetComponent<MultiImageButton>();
        _txtBtnBuy = PanelTran.Find("ButtonPart/BtnBuy/TxtBtn").GetComponent<Text>();
        _btnRepire = PanelTran.Find("ButtonPart/BtnRepair").GetComponent<MultiImageButton>();
        _txtBtnRepair = PanelTran.Find("ButtonPart/BtnRepair/TxtBtn").GetComponent<Text>();
        _btnSelect = PanelTran.Find("ButtonPart/BtnSelect").GetComponent<MultiImageButton>();
        _txtBtnSelect = PanelTran.Find("ButtonPart/BtnSelect/TxtBtn").GetComponent<Text>();
        _btnPowerUpgrade = new BtnUpgradeVehicle(PanelTran.Find("UpgradePart/BtnUpgradePower"), VehiclePropertyType.Power);
        _btnControlUpgrade = new BtnUpgradeVehicle(PanelTran.Find("UpgradePart/BnUpgradeControl"), VehiclePropertyType.Control);
        _btnDurableUpgrade = new BtnUpgradeVehicle(PanelTran.Find("UpgradePart/BtnUpgradeDurable"), VehiclePropertyType.Durable);

        // The intro animation lives on the panel's parent, not on the panel itself.
        _anim = PanelTran.parent.GetComponent<Animation>();
        _exhibitionVehicleCameraControllar = ExhibitionVehicleCameraControllar.BuildBind(PanelTran.Find("TouchRotaSpace").gameObject);

        _vehicleRenderRawImg = PanelTran.Find("VehicleRenderTexture").GetComponent<RawImage>();
        _animLoadingVehicle = PanelTran.Find("LoadingVehicle").GetComponent<Animation>();
        _infoPrice = PanelTran.Find("InfoPrice").gameObject;
        _btnLeftArrow.onClick.AddListener(() => { OnBtnClick(_btnLeftArrow); });
        _btnRightArrow.onClick.AddListener(() => { OnBtnClick(_btnRightArrow); });
        _btnGetStarDriverPermission.onClick.AddListener(() => { OnBtnClick(_btnGetStarDriverPermission); });
        _btnBuy.onClick.AddListener(() => { OnBtnClick(_btnBuy); });
        _btnRepire.onClick.AddListener(() => { OnBtnClick(_btnRepire); });
        _btnSelect.onClick.AddListener(() => { OnBtnClick(_btnSelect); });
    }

    public override void AfterShow()
    {
        base.AfterShow();
        // Clears any loading indicator left over from a previous opening.
        StopLoadingVehicleAnim();
        this._txtBtnBuy.text = LanguageManager.Instance.GetValue(1011006);
        this._txtBtnGetStarDriverPermission.text = LanguageManager.Instance.GetValue(1011007);
        // RandomVehiclePos runs before RefreshExhibitionVehicleShow reads CurVehicleShowPos. The
        // preview ID and the ID list are set before both refreshes, which read them through the
        // arrow lookup.
        PlayerData.Instance.CityConfig.RandomVehiclePos();
        this._curPreviewVehicleId = SaveDataManager.Instance.CurDriveVehicleId;
        this._listVehicleId = SaveDataManager.Instance.GetVehicleIdList();
        this._haveDeployCameraPos = false;
        this._exhibitionVehicleCameraControllar.OpenController();
        RefreshExhibitionVehicleShow();

        // Durability info is saved and the impact is closed while the garage is open; AfterHide
        // calls OpenImpact to restore it.
        BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.SaveDurableInfo();
        BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.CloseImpact();
        RefreshInfoShow();

        // Subscribed here and removed in AfterHide, and the two must stay paired. Each extra
        // subscription would make a single upgrade refresh the screen one more time.
        _btnPowerUpgrade.UpGradeSuccessEvent += RefreshInfoShow;
        _btnControlUpgrade.UpGradeSuccessEvent += RefreshInfoShow;
        _btnDurableUpgrade.UpGradeSuccessEvent += RefreshInfoShow;


    }



    public override void AfterHide()
    {
        base.AfterHide();
        // Tears down what AfterShow and the exhibition refresh opened: camera rendering, the shown
        // vehicle and the rotate controller.
        BaseSinglton<CameraManager>.Instance.CameraExhibitionVehicle.CloseRender();
        BaseSinglton<CameraManager>.Instance.CameraExhibitionVehicle.SetVisble(false);
        BaseSinglton<VehicleManager>.Instance.HideExhibitionVehicle();

        BaseSinglton<VehicleManager>.Instance.ClearExhibitionVehicle();
        this._exhibitionVehicleCameraControllar.CloseController();

        _btnPowerUpgrade.UpGradeSuccessEvent -= RefreshInfoShow;
        _btnControlUpgrade.UpGradeSuccessEvent -= RefreshInfoShow;
        _btnDurableUpgrade.UpGradeSuccessEvent -= RefreshInfoShow;

        BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.OpenImpact();

    }

    public void ShowByAnim()
    {
        this.Show();
        _anim.Play(ANIM_NAME_IN);
    }

    private void PlayLoadingVehicleAnim()
    {

        // Stops before playing so a clip that is already running starts over instead of
        // continuing. These two methods are handed to GetExhibitionVehicle as the loading start
        // and end callbacks.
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

    /// <summary>
    /// Dispatches by comparing the clicked button with each field; every branch plays the click
    /// sound before acting.
    /// </summary>
    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        if (btn == _btnBuy)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            VehicleContent vehicleContent = UtilsTools.FindVehicleContent(_curPreviewVehicleId);
            // A price equal to the current money is allowed; only a strictly higher price opens
            // the recharge dialog.
            if (vehicleContent.Price > SaveDataManager.Instance.Money)// money不足
            {
                BaseDialog<RechargeDialog>.Instance.ShowByAnim(RechargeDialog.ProductSort.Money
                , LanguageManager.Instance.GetValue(6003009)
                , RechargeDialog.ShowFrom.MoneyNotEnough);
                return;
            }
            // Money is cut before ownership is recorded. RefreshInfoShow then swaps the buy button
            // for repair and select.
            SaveDataManager.Instance.CutMoney(vehicleContent.Price);
            SaveDataManager.Instance.OwnVehicle(_curPreviewVehicleId);
            RefreshInfoShow();
        }
        else if (btn == _btnGetStarDriverPermission)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            string strTips = LanguageManager.Instance.GetValue(1027003);
            BaseDialog<InformDialog>.Instance.ShowInformOnly(strTips, false, 0f);

        }
        else if (btn == _btnRepire)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Affordability is checked before any confirmation, so a short balance never reaches
            // the confirm dialog.
            int requireMoney = SaveDataManager.Instance.GetRepairCost(_curPreviewVehicleId);
            int curMoney = SaveDataManager.Instance.Money;
            if (requireMoney > curMoney)// money不足
            {
                BaseDialog<RechargeDialog>.Instance.ShowByAnim(RechargeDialog.ProductSort.Money
                , LanguageManager.Instance.GetValue(6003009)
                , RechargeDialog.ShowFrom.MoneyNotEnough);
                return;
            }
            // For the vehicle currently driven, money is deducted only inside the confirm
            // callback, so cancelling costs nothing. Any other vehicle is charged and repaired at
            // once.
            if (this._curPreviewVehicleId == BaseSinglton<VehicleManager>.Instance.CurVehicleData.VehicleId)//说明此车是正在驾驶的车辆
            {
                BaseDialog<MakeSureDialog>.Instance.ShowInfo(LanguageManager.Instance.GetValue(1011014), () =>
                {
                    SaveDataManager.Instance.CutMoney(requireMoney);
                    RepairVehicleLogic();
                }, null);
            }
            else//说明不是正在驾驶的车辆
            {
                SaveDataManager.Instance.CutMoney(requireMoney);
                RepairVehicleLogic();
            }
        }
        else if (btn == _btnSelect)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Changes the driven vehicle first, then calls SetBasketry.
            BaseSinglton<VehicleManager>.Instance.ChangeDriveVehicle(_curPreviewVehicleId);
            BaseSinglton<BasketryManager>.Instance.SetBasketry();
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
    }

    private void RefreshInfoShow()
    {
        // Rebuilds every button and text from the saved VehicleInfo for the preview ID, and also
        // runs after buying, repairing and upgrading. It recomputes the arrow neighbours first.
        VehicleInfo vehicleInfo = SaveDataManager.Instance.GetVehicleInfo(_curPreviewVehicleId);
        VehicleContent curVehicleContent = vehicleInfo.CurVehicleContent;
        SetShowBtnLeftRightPart();
        if (vehicleInfo.IsOwn)// 已经拥有该车辆了
        {
            _starDriverPart.SetActive(false);
            _btnBuy.gameObject.SetActive(false);
            float curVehicleDurableCoef = vehicleInfo.CurDurableCoef;
            float maxVehicleDurableCoef = curVehicleContent.GetTotalDurableCoef(vehicleInfo.DurableLv);
            _txtPiceTitle.text = LanguageManager.Instance.GetValue(1011009);
            _btnRepire.gameObject.SetActive(true);
            // Repair is offered when current durability is below the total for the vehicle's
            // durable level. For example, 0.6 against 1.0 shows the repair cost and enables the
            // button, while a full value disables repair and hides the price.
            if (curVehicleDurableCoef < maxVehicleDurableCoef)//耐久度有损
            {
                _infoPrice.SetActive(true);
                _btnRepire.interactable = true;
                _txtPrice.text = SaveDataManager.Instance.GetRepairCost(_curPreviewVehicleId).ToString();
                _txtBtnRepair.text = LanguageManager.Instance.GetValue(1011004);

            }
            else//不需要修理
            {
                _txtBtnRepair.text = LanguageManager.Instance.GetValue(1011012);
                _infoPrice.SetActive(false);
                _btnRepire.interactable = false;
            }
            _btnSelect.gameObject.SetActive(true);

            if (_curPreviewVehicleId == SaveDataManager.Instance.CurDriveVehicleId)//当前驾驶的车与Exhibition的车是同一个,说明此时exhibition的车就是当前驾驶的车
            {
                _txtBtnSelect.text = LanguageManager.Instance.GetValue(1011013);
                this._btnSelect.interactable = false;
            }
            else
            {
                _txtBtnSelect.text = LanguageManager.Instance.GetValue(1011005);
                this._btnSelect.interactable = true;
            }


        }
        else// 未拥有该车辆
        {
            _btnRepire.gameObject.SetActive(false);
            _btnSelect.gameObject.SetActive(false);
            _starDriverPart.SetActive(false);
            // An unowned vehicle never shows repair or select. An unlocked one shows the buy
            // button and its content price, while a locked one shows only its unlock requirement.
            if (vehicleInfo.IsUnlock)//说明该车辆已解锁
            {
                _starDriverPart.SetActive(false);
                _btnBuy.gameObject.SetActive(true);
                _infoPrice.SetActive(true);
                _txtPiceTitle.text = LanguageManager.Instance.GetValueToFormat(1011008);
                _txtPrice.text = curVehicleContent.Price.ToString();
            }
            else// 未解锁该限定车辆,仅显示解锁条件
            {
                _infoPrice.SetActive(false);
                _btnBuy.gameObject.SetActive(false);
                switch (curVehicleContent.UnlockCondition)
                {
                    // A level-locked vehicle shows no extra panel; only StartDriverLimits reveals
                    // the star driver part with its description text.
                    case UnlockCondition.Level:
                    break;

                    case UnlockCondition.StartDriverLimits:
                    _starDriverPart.SetActive(true);
                    _txtStarDriverAddtion.text = LanguageManager.Instance.GetValue(curVehicleContent.StarDriveAdditionDesId);
                    break;
                }

            }
        }
        // All three upgrade rows refresh from the same VehicleInfo in every ownership state.
        _btnPowerUpgrade.SetBtnShow(vehicleInfo);
        _btnControlUpgrade.SetBtnShow(vehicleInfo);
        _btnDurableUpgrade.SetBtnShow(vehicleInfo);
    }

    /// <summary>
    /// Writes the neighbour IDs through out parameters into the fields used by PreviewLeftVehicle
    /// and PreviewRightVehicle. The arrows are correct only after this has run for the current
    /// preview.
    /// </summary>
    private void SetShowBtnLeftRightPart()
    {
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
    /// Points the exhibition camera at the show position and binds its render texture to the raw
    /// image before enabling rendering. It then fetches the preview vehicle with the loading
    /// callbacks and moves it onto the show position.
    /// </summary>
    private void RefreshExhibitionVehicleShow()
    {
        if (_haveDeployCameraPos == false)
        {
            BaseSinglton<CameraManager>.Instance.CameraExhibitionVehicle.SetTarget(PlayerData.Instance.CityConfig.CurVehicleShowPos.transform, true);
            _haveDeployCameraPos = true;
        }
        else
        {
            BaseSinglton<CameraManager>.Instance.CameraExhibitionVehicle.SetTarget(PlayerData.Instance.CityConfig.CurVehicleShowPos.transform, false);
        }

        _vehicleRenderRawImg.texture = BaseSinglton<CameraManager>.Instance.CameraExhibitionVehicle.RenderTexture;
        BaseSinglton<CameraManager>.Instance.CameraExhibitionVehicle.OpenRender();//打开渲染层CAMERA
        BaseSinglton<CameraManager>.Instance.CameraExhibitionVehicle.SetVisble(true);
        VehicleData vehicleData = BaseSinglton<VehicleManager>.Instance.GetExhibitionVehicle(_curPreviewVehicleId, PlayLoadingVehicleAnim, StopLoadingVehicleAnim);
        vehicleData.SetVisble(true);
        PlayerData.Instance.CityConfig.CurVehicleShowPos.SetVehiclePos(vehicleData.transform);
    }

    private void PreviewLeftVehicle()
    {
        // The neighbour ID is assigned before both refreshes because they read
        // _curPreviewVehicleId. RefreshInfoShow then recomputes the neighbours for the new
        // position.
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
    /// Example: with the list [3, 7, 9] and preview 7, the index is 1, so the left neighbour is 3
    /// and the right one is 9. At preview 3, this returns false and sets -1.
    /// </summary>
    public bool HaveLeftVehicle(out int leftVehicleId)//是否存在此车的左侧车
    {
        int curindex = CurVehicleIdIndex;
        if (curindex == 0)//说明是最左侧
        {
            leftVehicleId = -1;
            return false;
        }
        else
        {

            leftVehicleId = _listVehicleId[curindex - 1];
            return true;
        }

    }

    public bool HaveRightVehicle(out int rightVehicleId)//是否存在此车的右侧车
    {
        int curIdx = CurVehicleIdIndex;
        // A single-entry list has index 0 equal to Count - 1, so neither arrow is shown.
        if (curIdx == _listVehicleId.Count - 1)//说明是最右侧
        {
            rightVehicleId = -1;
            return false;
        }
        else
        {
            rightVehicleId = _listVehicleId[curIdx + 1];
            return true;
        }
    }

    /// <summary>
    /// Linear search by ID. A duplicate resolves to its first match, and an absent ID throws
    /// instead of returning -1.
    /// </summary>
    private int CurVehicleIdIndex//获得当前车辆Id在Exhibition的顺序
    {
        get
        {
            for (int i = 0; i < _listVehicleId.Count; i++)
            {
                if (_listVehicleId[i] == _curPreviewVehicleId)
                {
                    return i;
                }
            }
            throw new System.Exception("列表中不存在Id:" + _curPreviewVehicleId);
        }
    }

    private void RepairVehicleLogic()
    {
        // The caller has already deducted the money. The refresh afterwards disables the repair
        // button once durability is full.
        BaseSinglton<VehicleManager>.Instance.RepairVehicle(_curPreviewVehicleId);
        RefreshInfoShow();
    }
}
