/*
 * Runs the cargo-throwing shipment mini game and its surrounding UI. Init looks up panel children
 * by fixed paths and routes each of the five throw buttons' pointer down, drag and up to a
 * ShipmentMiniGame. StartMiniGame places the truck, switches cameras and builds a
 * ShipmentCargosShowItem from five cargo counts; when that item reports a successful throw,
 * ThrowCargoSucc plays the black-cut clip, whose animation events reset the truck and clear
 * CargoTransport.IsShipmenting. ClearObjs and ExitMiniGame undo this. State is shared through
 * static CargoTransport and CoinsObj lists and through singleton managers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using CitySimulation;


/// <summary>
/// 送货界面
/// </summary>
public class ShipmentDialog : BaseDialog<ShipmentDialog>
{
    public delegate void AnimEventHandle();
    public delegate void OnMiniGameCompleteHandle();
    /// <summary>
    /// Replaced on every StartMiniGame call with that call's optional handler, so it may be null.
    /// </summary>
    public OnMiniGameCompleteHandle _miniGameCompleteHandle;
    /// <summary>
    /// Only one pending callback is kept per direction: a second PlayMiniGameIn/Out call overwrites
    /// the first one's handler.
    /// </summary>
    private AnimEventHandle _onMiniGameInEndHandle;
    private AnimEventHandle _onMiniGameOutEndHandle;

    private Animation _anim;

    private Button _btnPause;

    private Transform _processItemContent;                                  //进度列表Content
    public ShipmentCargosShowItem _cargoShowItem;                           //进度列表Item
    public Transform _bonusObject;                                          //奖励栏目
    private Text _txtBonusDes;                                              //钱的前缀
    private Text _txtBonusValue;
    private Transform _coinsMountPoint;                                     //金币挂载点

    private GameObject _guidePanel;
    #region 货物显示部分

    private Transform _cargo_BigBox;
    private Transform _cargo_SmallBox;
    private Transform _cargo_RedOilDurm;
    private Transform _cargo_WhiteOilDrum;
    private Transform _cargo_Wood;
    private Transform _vehiclePos;

    #endregion

    #region 抛物部分
    private Transform _truckPos;

    private Transform _throwButtons;

    /// <summary>
    /// Child names under "Cargo/"; Init builds lookup paths from them, so they must match the panel
    /// hierarchy.
    /// </summary>
    private string CARGO_SMAL_LBOX = "Cargo_SmallBox";
    private string CARGO_BIG_BOX = "Cargo_BigBox";
    private string CARGO_RED_OILDRUM = "Cargo_RedOilDrum";
    private string CARGO_WHITE_OILDRUM = "Cargo_WhiteOilDrum";
    private string CARGO_WOOD = "Cargo_Wood";

    private PointerHandleEvent _btnSmallBox;
    private PointerHandleEvent _btnBigBox;
    private PointerHandleEvent _btnRedOilDrum;
    private PointerHandleEvent _btnWhiteOilDrum;
    private PointerHandleEvent _btnWood;

    private GameObject _goSmallBoxCircle;
    private GameObject _goBigBoxCircle;
    private GameObject _goRedOilDrumCircle;
    private GameObject _goWhiteOilDrumCircle;
    private GameObject _goWoodCircle;
    #endregion

    #region 小游戏部分
    private ShipmentMiniGame _miniGame;
    #endregion

    #region 动画名字
    /// <summary>
    /// Clip names passed to _anim.Play and GetClip; each must exist on the panel's Animation
    /// component.
    /// </summary>
    private string ANIM_NAME_IN = "UI_Medical_In";
    private string ANIM_NAME_OUT = "UI_Medical_Out";

    private string MINI_GAME_IN = "UI_Medical_MiniGame_In";
    private string MINI_GAME_OUT = "UI_Medical_MiniGame_Out";

    private string ANIM_BUTTON_IN = "Throw_Btn_In";
    private string ANIM_BUTTON_OUT = "Throw_Btn_Out";

    private string ANIM_CARGO_IN = "Cargo_Show_In";
    private string ANIM_CARGO_OUT = "Cargo_Show_Out";

    private string ANIM_BLACK_CUT = "UI_Black_Cut";

    private string ANIM_SHIPMENT_IN = "UI_Shipment_In";
    #endregion

    // 是否锁暂停
    private bool _guideLockPause = false;

    /// <summary>
    /// Every Find path here is fixed. A missing child makes the chained GetComponent or .transform
    /// throw, because Find returns null. "ShipmentPos" is searched in the whole scene with
    /// GameObject.Find, not under the panel.
    /// </summary>
    public override void Init()
    {
        base.Init();
        _anim = PanelTran.GetComponent<Animation>();

        _truckPos = GameObject.Find("ShipmentPos").transform;
        _btnPause = PanelTran.Find("BthPause").GetComponent<Button>();
        _processItemContent = PanelTran.Find("CargoItemContent");
        _bonusObject = PanelTran.Find("CargoMoney");
        _txtBonusDes = PanelTran.Find("CargoMoney/TxtDes").GetComponent<Text>();
        _txtBonusValue = PanelTran.Find("CargoMoney/TxtValue").GetComponent<Text>();
        _coinsMountPoint = PanelTran.Find("CoinsMountPoint");
        _guidePanel = PanelTran.Find("GuidePanel").gameObject;
        _throwButtons = PanelTran.Find("ThrowButton");


        _btnSmallBox = PanelTran.Find("ThrowButton/SmallBoxBtn").GetComponent<PointerHandleEvent>();
        _btnBigBox = PanelTran.Find("ThrowButton/BigBoxBtn").GetComponent<PointerHandleEvent>();
        _btnRedOilDrum = PanelTran.Find("ThrowButton/RedOilDrumBtn").GetComponent<PointerHandleEvent>();
        _btnWhiteOilDrum = PanelTran.Find("ThrowButton/WhiteOilDrumBtn").GetComponent<PointerHandleEvent>();
        _btnWood = PanelTran.Find("ThrowButton/WoodBtn").GetComponent<PointerHandleEvent>();
        // The first child of each throw button is its highlight circle, toggled by
        // SetThrowButtonShow.
        _goSmallBoxCircle = _btnSmallBox.transform.GetChild(0).gameObject;
        _goBigBoxCircle = _btnBigBox.transform.GetChild(0).gameObject;
        _goRedOilDrumCircle = _btnRedOilDrum.transform.GetChild(0).gameObject;
        _goWhiteOilDrumCircle = _btnWhiteOilDrum.transform.GetChild(0).gameObject;
        _goWoodCircle = _btnWood.transform.GetChild(0).gameObject;

        // Must run before the OnUp subscriptions below, which bind _miniGame's method.
        _miniGame = ShipmentMiniGame.BuildBind(PanelTran.gameObject);

        _cargo_BigBox = PanelTran.Find("Cargo/" + CARGO_BIG_BOX);
        _cargo_SmallBox = PanelTran.Find("Cargo/" + CARGO_SMAL_LBOX);
        _cargo_RedOilDurm = PanelTran.Find("Cargo/" + CARGO_RED_OILDRUM);
        _cargo_WhiteOilDrum = PanelTran.Find("Cargo/" + CARGO_WHITE_OILDRUM);
        _cargo_Wood = PanelTran.Find("Cargo/" + CARGO_WOOD);

        _vehiclePos = PanelTran.Find("VehiclePos");

        _miniGame.VehiclePos = _vehiclePos;


        // Down spawns a cargo of the button's type, drag forwards to CargoDrag, and up goes
        // straight to the mini game, so one press-drag-release makes one throw.
        _btnSmallBox.OnDown += OnBtnSmallBox;
        _btnBigBox.OnDown += OnBtnBigBox;
        _btnRedOilDrum.OnDown += OnBtnRedOilDrumBox;
        _btnWhiteOilDrum.OnDown += OnBtnWhiteOilDrumBox;
        _btnWood.OnDown += OnBtnWood;

        _btnSmallBox.OnDragEvent += OnGoodDrag;
        _btnBigBox.OnDragEvent += OnGoodDrag;
        _btnRedOilDrum.OnDragEvent += OnGoodDrag;
        _btnWhiteOilDrum.OnDragEvent += OnGoodDrag;
        _btnWood.OnDragEvent += OnGoodDrag;

        _btnSmallBox.OnUp += _miniGame.OnCargosPointerUp;
        _btnBigBox.OnUp += _miniGame.OnCargosPointerUp;
        _btnRedOilDrum.OnUp += _miniGame.OnCargosPointerUp;
        _btnWhiteOilDrum.OnUp += _miniGame.OnCargosPointerUp;
        _btnWood.OnUp += _miniGame.OnCargosPointerUp;

        _btnPause.onClick.AddListener(()=> { OnBtnClick(_btnPause); });

        // The black-cut events split that clip into a mid-point handler (OnBlackCutHalf) and an
        // end handler (OnBlackCutEnd); the shipment-in clip ends by calling GuideShow.
        AnimationEventLoader animEventLoader = AnimationEventLoader.BuildBind(_anim, false);
        animEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_BLACK_CUT), 0.77f, OnBlackCutHalf);
        animEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_BLACK_CUT), 1.0f, OnBlackCutEnd);

        animEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_SHIPMENT_IN), 1.0f, GuideShow);
    }

    public override void AfterShow()
    {
        base.AfterShow();

        // In mini-game mode, the shipment-in animation is deferred: BasketryManager is given
        // ShipmentStart as its door-open callback instead of playing it here.
        if(GameConfig.IsNeedMiniGame)
        {
            BaseSinglton<CameraManager>.Instance.CameraFollowDrive.CloseRender();
            BaseSinglton<VehicleManager>.Instance.StopCurVehicleToGearP();
            BaseSinglton<BasketryManager>.Instance.SetOpenBasketryDoorHandle = ShipmentStart;
        }
        else
        {
            GuideShow();
        }

        // 任务引导未完成时隐藏暂停按钮
        if (!GameConfig.IsCompleteMissionGuide)
        {
            _btnPause.gameObject.SetActive(false);
        }
        else
        {
            _btnPause.gameObject.SetActive(true);
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
        // Stops the mini-game sound and resets the basketry each time the dialog hides.
        UISounds.Instance.StopSound(UISounds.UISoundType.MedicalMiniGame);

        // 放回道具轴
        BaseSinglton<BasketryManager>.Instance.SetDefault();
    }

    public override void Update()
    {
        base.Update();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnPause)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // While the guide lock is set, pausing is refused with a localized message instead of
            // opening a pause dialog.
            if(_guideLockPause)
            {
                string infoLocal = LanguageManager.Instance.GetValue(1027002);
                BaseDialog<InformDialog>.Instance.ShowInformOnly(infoLocal, false);
            }
            else
            {
                // Only the two pick-patient mission types have a pause dialog; any other type does
                // nothing.
                switch (BaseSinglton<MissionManager>.Instance.CurMissionType)
                {
                    case MissionType.EndlessPickPatientMission:
                        BaseDialog<EndlessPickPatientPauseDialog>.Instance.Show(true);
                        break;
                    case MissionType.NormalPickPatientMission:
                        BaseDialog<NormalPickPatientPauseDialog>.Instance.Show(true);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void ShipmentStart()
    {
        _anim.Play(ANIM_SHIPMENT_IN); 
    }

    public void ShipmentFinish()
    {
        // Plays only the throw-button exit clip.
        _anim.Play(ANIM_BUTTON_OUT);
    }

    public void CargoShowIn()
    {
        _anim.Play(ANIM_CARGO_IN);
    }

    public void CargoShowOut()
    {
        _anim.Play(ANIM_CARGO_OUT);
    }
    public void UIBlackCut()
    {
        _anim.Play(ANIM_BLACK_CUT);
    }
    #region 黑切动画事件
    /// <summary>
    /// Runs partway through the black-cut clip. The truck's yaw reset is bracketed by
    /// CargoTransport.BeginMoveCargo and EndMoveCargo, the same pairing StartMiniGame uses around
    /// moving the truck. It then reopens the mini game for the next throw and returns the shipment
    /// camera to its original position.
    /// </summary>
    public void OnBlackCutHalf()
    {

        //货物移除
        CargoTransport.BeginMoveCargo();

        SetTruckRotationInit();

        CargoTransport.EndMoveCargo();

        _miniGame.isShipmentFinish = false;
        BaseSinglton<CameraManager>.Instance.CameraShipment.SetOriginalPos();
    }
    /// <summary>
    /// 设置车的角度
    /// </summary>
    private void SetTruckRotationInit()
    {
        // Zeroes only the yaw and keeps pitch and roll, e.g. (5, 130, 2) becomes (5, 0, 2).
        BaseSinglton<VehicleManager>.Instance.CurDriveVehicleObj.transform.eulerAngles = new Vector3(BaseSinglton<VehicleManager>.Instance.CurDriveVehicleObj.transform.eulerAngles.x, 0, BaseSinglton<VehicleManager>.Instance.CurDriveVehicleObj.transform.eulerAngles.z);
    }
    public void OnBlackCutEnd()
    {
        // Clears the flag StartMiniGame set, at the end of the black cut.
        CargoTransport.IsShipmenting = false;
        if (!GameConfig.IsCompleteMissionGuide)
        {
            _guidePanel.SetActive(false);
        }
    }
    #endregion

    #region 小游戏回调
    private void OnAnimMiniGameInEndHandle()
    {
        // Invokes the handler stored by PlayMiniGameIn, if any.
        if(_onMiniGameInEndHandle != null)
        {
            _onMiniGameInEndHandle();
        }
    }

    private void OnAnimMiniGameOutEndHandle()
    {
        // Invokes the handler stored by PlayMiniGameOut, if any.
        if(_onMiniGameOutEndHandle != null)
        {
            _onMiniGameOutEndHandle();
        }
    }

    public void PlayMiniGameIn(AnimEventHandle onAnimEndHandle)
    {
        // When the dialog is hidden, the handler is not stored, so the caller's callback never
        // fires.
        if (!_isVisible)
        {
            return;
        }

        _onMiniGameInEndHandle = onAnimEndHandle;

        if (_anim != null)
        {
            _anim.Play(MINI_GAME_IN);
        }
    }

    public void PlayMiniGameOut(AnimEventHandle onAnimEndHandle)
    {
        if (!_isVisible)
        {
            return;
        }

        _onMiniGameOutEndHandle = onAnimEndHandle;

        if (_anim != null)
        {
            _anim.Play(MINI_GAME_OUT);
        }
    }
    #endregion

    #region 点击事件
    /// <summary>
    /// Each throw button's down handler spawns its own cargo type.
    /// </summary>
    private void OnBtnSmallBox(PointerEventData eventData)
    {
        _miniGame.InstantiateCargo(ShipmentCargosObj.ShipmentCargoType.SmallBox);
    }

    private void OnBtnBigBox(PointerEventData eventData)
    {
        _miniGame.InstantiateCargo(ShipmentCargosObj.ShipmentCargoType.BigBox);
    }

    private void OnBtnRedOilDrumBox(PointerEventData eventData)
    {
        _miniGame.InstantiateCargo(ShipmentCargosObj.ShipmentCargoType.RedOilDrum);
    }

    private void OnBtnWhiteOilDrumBox(PointerEventData eventData)
    {
        _miniGame.InstantiateCargo(ShipmentCargosObj.ShipmentCargoType.WhiteOilDrum);
    }

    private void OnBtnWood(PointerEventData eventData)
    {
        _miniGame.InstantiateCargo(ShipmentCargosObj.ShipmentCargoType.Wood);
    }

    public void OnGoodDrag(PointerEventData eventData)
    {
        _miniGame.CargoDrag(eventData);
    }
    #endregion 

    private void GuideShow()
    {
    }

    /// <summary>
    /// isNextJob selects the reset. When it is false, ClearObjs(false) keeps the loaded cargo, and
    /// each cargo Rigidbody is put to sleep inside BeginMoveCargo. When it is true, everything is
    /// cleared and the caller's variable is set back to false through the ref. Because it is false
    /// afterwards, the EndMoveCargo check further down runs in both cases. Without the mini game,
    /// isNextJob is left unchanged.
    /// </summary>
    public void StartMiniGame(ShipmentConfigContent content,ref bool isNextJob ,OnMiniGameCompleteHandle completeHandle = null)
    {
        if (GameConfig.IsNeedMiniGame)
        {
            if(!isNextJob)
            {
                ClearObjs(false);
                CargoTransport.BeginMoveCargo();
                foreach (GameObject go in CargoTransport.transPortCargos)
                {
                    go.GetComponent<Rigidbody>().Sleep();
                }
            }
            else
            {
                isNextJob = false;
                ClearObjs();
            }

            // Vehicle impact is closed here and reopened in ExitMiniGame.
            BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.CloseImpact();

            _throwButtons.gameObject.SetActive(true);
            BaseSinglton<CameraManager>.Instance.CameraFollowDrive.SetVisble(false);
            BaseSinglton<CameraManager>.Instance.CameraFollowDrive.CloseRender();
            BaseSinglton<CameraManager>.Instance.CameraShipment.SetVisble(true);
            BaseSinglton<CameraManager>.Instance.CameraShipment.OpenRender();

            BaseSinglton<BasketryManager>.Instance.SetTruckState = BasketryManager.BasketryState.BeginShipment;
            // The order is big box, small box, red drum, white drum, wood. For example, a content
            // with 2 big boxes and 1 wood gives {2, 0, 0, 0, 1}.
            int[] cargoCounts = new int[] { content.BigBoxCount, content.SmallBoxCount, content.RedOilDrumCount, content.WhiteOilDrumCount, content.WoodCount };

            _cargoShowItem = new ShipmentCargosShowItem(UIComType.CargoShowItem, _processItemContent, cargoCounts, SetThrowButtonShow);
            // A successful throw reported by the show item starts ThrowCargoSucc and its black
            // cut.
            _cargoShowItem.throwCargoSuccHandle = ThrowCargoSucc;
            _cargoShowItem.CargoShowHandleInvoke();

            // Snaps the truck to the scene's ShipmentPos position and rotation.
            BaseSinglton<VehicleManager>.Instance.SetCurVehiclePosition(_truckPos.position);
            BaseSinglton<VehicleManager>.Instance.SetCurVehicleRotation(_truckPos.eulerAngles);

            _miniGameCompleteHandle = completeHandle;

            CargoTransport.IsShipmenting = true;

            if (!isNextJob)
            {
                CargoTransport.EndMoveCargo();
            }
        }
        else
        {
            // Without the mini game, the follow camera stays active and no throw buttons or
            // shipment camera are enabled.
            BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.CloseImpact();
            BaseSinglton<CameraManager>.Instance.CameraFollowDrive.SetVisble(true);
            BaseSinglton<CameraManager>.Instance.CameraFollowDrive.OpenRender();

            int[] cargoCounts = new int[] { content.BigBoxCount, content.SmallBoxCount, content.RedOilDrumCount, content.WhiteOilDrumCount, content.WoodCount };
            _cargoShowItem = new ShipmentCargosShowItem(UIComType.CargoShowItem, _processItemContent, cargoCounts, SetThrowButtonShow);
            _cargoShowItem.throwCargoSuccHandle = ThrowCargoSucc;
            _cargoShowItem.CargoShowHandleInvoke();
            BaseSinglton<VehicleManager>.Instance.SetCurVehiclePosition(_truckPos.position);
            BaseSinglton<VehicleManager>.Instance.SetCurVehicleRotation(_truckPos.eulerAngles);

            CargoTransport.IsShipmenting = true;
            if (!isNextJob)
            {
                CargoTransport.EndMoveCargo();
            }
        }

    }

    public void HideGuidePanel()
    {
        _guidePanel.SetActive(false);
    }

    public ShipmentCargosShowItem CargoShowItem
    {
        get
        {
            return _cargoShowItem;
        }
    }

    /// <summary>
    /// 清除送货界面内货物的个数的显示，（着色的数字们）
    /// </summary>
    public void ClearObjs(bool isNextJob = true)
    { 
        if (_cargoShowItem != null)
        {
            _cargoShowItem.Recycle();
            _cargoShowItem = null;
        }

        //当关卡走完的时候才不用重置对象
        if(isNextJob)
        {
            if (_miniGame != null)
            {
                //销毁篮子里面的货
                _miniGame.RecyleSpotObj();
            }
            //清除所有的货物
            CargoTransport.transPortCargos.Clear();
        }
        
        //清除飞中的金币
        if (CoinsObj.coinsObjsList.Count > 0)
        {
            // Each coin is returned to its pool, and then the shared list is emptied.
            for (int i = 0; i < CoinsObj.coinsObjsList.Count; i++)
            {
                CoinsObj.coinsObjsList[i].CallPoolRecyle();
            }
        }
        CoinsObj.coinsObjsList.Clear();

        BaseSinglton<TaskAimManager>.Instance.ClearAllTaskAim();
    }

    /// <summary>
    /// Reverses StartMiniGame: impact back on, throw buttons hidden, all objects cleared, dialog
    /// hidden, and the follow camera reset to the vehicle and rendering again in place of the
    /// shipment camera.
    /// </summary>
    public void ExitMiniGame()
    {
        BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.OpenImpact();
        _throwButtons.gameObject.SetActive(false);
        ShipmentFinish();
        ClearObjs();
        Hide();
        BaseSinglton<CameraManager>.Instance.CameraShipment.SetVisble(false);
        BaseSinglton<CameraManager>.Instance.CameraShipment.CloseRender();
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.ResetCameraPosToLookVehicle();
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.SetVisble(true);
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.OpenRender();
    }

    /// <summary>
    /// Turns all five circles off, then on only for types whose WhichCargoShow value is true. For
    /// example, {Cargo_Wood: true, Cargo_BigBox: false} shows only the wood circle. It reads
    /// _cargoShowItem, so that field must be set when this runs.
    /// </summary>
    public void SetThrowButtonShow()
    {
        _goSmallBoxCircle.SetActive(false);    
        _goBigBoxCircle.SetActive(false);    
        _goRedOilDrumCircle.SetActive(false);  
        _goWhiteOilDrumCircle.SetActive(false);
        _goWoodCircle.SetActive(false);
        foreach (KeyValuePair<ShipmentCargosShowItem.CargoType, bool> kv in _cargoShowItem.WhichCargoShow)
        {
            if (!kv.Value)
                continue;
            switch (kv.Key)
            {
                case ShipmentCargosShowItem.CargoType.Cargo_BigBox:
                    _goBigBoxCircle.SetActive(true);
                    break;
                case ShipmentCargosShowItem.CargoType.Cargo_SmallBox:
                    _goSmallBoxCircle.SetActive(true);
                    break;
                case ShipmentCargosShowItem.CargoType.Cargo_RedOilDrum:
                    _goRedOilDrumCircle.SetActive(true);
                    break;
                case ShipmentCargosShowItem.CargoType.Cargo_WhiteOilDrum:
                    _goWhiteOilDrumCircle.SetActive(true);
                    break;
                case ShipmentCargosShowItem.CargoType.Cargo_Wood:
                    _goWoodCircle.SetActive(true);
                    break;
                default:
                    break;

            }
        }
    }

    public void RemoveThrowCargoSuccHandle()
    {
        // Dereferences _cargoShowItem, so call it only while a show item exists.
        _cargoShowItem.throwCargoSuccHandle = null;
    }

    public void ResetCargoShow()
    {
    }

    #region 剧情相关

    /// <summary>
    /// 剧情打断导致相关的窗口可能没关
    /// </summary>
    public void BreakeOffThreatment()
    {
        // Hides the dialog only if it is visible, so it can be called whenever the story
        // interrupts.
        if (IsVisble)
            Hide();
    }

    public void SetGuideLockPause(bool isLock)
    {
        // Read by OnBtnClick to refuse pausing.
        _guideLockPause = isLock;
    }

    #endregion

    #region  放入货物成功
    public void ThrowCargoSucc()
    {
        // Goes through the singleton Instance rather than this. The black cut's mid-point handler
        // later sets isShipmentFinish back to false.
        BaseDialog<ShipmentDialog>.Instance.UIBlackCut();
        BaseSinglton<BasketryManager>.Instance.SetTruckState = BasketryManager.BasketryState.FinishShipment;
        _miniGame.isShipmentFinish = true;
    }
    #endregion
    public Transform CoinsMountPoint
    {
        get
        {
            return _coinsMountPoint;
        }
    }

    public Transform PanTran
    {
        get
        {
            // Exposes the base class's _panelTran.
            return _panelTran;
        }
    }
}
