/*
 * Runs the in-game driving HUD. It turns pointer presses on the brake and gas buttons, gear
 * buttons and pause/repair buttons into calls on the current CarPhoneInput and vehicle. Each frame
 * it redraws the speed, durability and money readouts. Init wires components once; AfterShow and
 * AfterHide pair up the per-show subscriptions and the control-mode objects. The novice-guide
 * methods chain one-shot delegates (OnGuideHandle and GearSelect.OnGuideHandle), so each press or
 * gear click moves the tutorial to its next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CitySimulation;

/// <summary>
/// Singleton dialog reached through BaseDialog&lt;ControlDialog&gt;.Instance, which the nested
/// GearSelect also uses to call back into it.
/// </summary>
public class ControlDialog : BaseDialog<ControlDialog>
{
    /// <summary>
    /// FormatSpeed multiplies the controller speed by this value, so a speed of 10 shows as "36".
    /// </summary>
    private const float SPEED_TO_SHOW_COFF = 3.6f;

    private const float STEER_MID_VALUE = 0.5f;
    private const float STEER_AXIS_COFF = 2f;
    private const float STEER_RECOVY_TIME = 3f;


    /// <summary>
    /// Pointer down/up sources for the brake and gas buttons; the guide steps also reorder their
    /// transforms.
    /// </summary>
    private PointerHandleEvent _btnBakeUpDownEvent;
    private PointerHandleEvent _btnThrottleUpDownEvent;
    /// <summary>
    /// Receives brake, throttle, gear and steering input; AfterShow fetches it from VehicleManager,
    /// and BindCarPhoneInput can replace it, so every handler checks it for null.
    /// </summary>
    private CarPhoneInput _carPhoneInput;

    private GearSelect _gearSelect;
    private Animation _anim;
    /// <summary>
    /// Callback run after the out animation ends. HideByAnim() clears it, so a callback from an
    /// earlier hide cannot fire again.
    /// </summary>
    private ControlDialog.OnAnimEventHandle _onHideAnimEndHandle;



    private const string ANIM_NAME_NO_BELT_IN = "UI_Control_Start";
    private const string ANIM_NAME_OUT = "UI_Control_Out";
    private const string ANIM_NAME_HAVE_BELT_IN = "UI_Control_In";
    private const string ANIM_NAME_DRIVING = "UI_Control_Driving";
    private const string ANIM_NAME_GEARP = "GearP_Tips_Auto";

    public delegate void OnAnimEventHandle();

    public delegate void OnGuideDelegate();


    private ControlModeLine _controlModeLine;
    private ControlModeEmulation _controlModeEmulation;
    private ControlModeButton _controlModeButton;
    private ControlModeGravity _controlModeGravity;

    private Button _btnPause;
    private Button _btnRepair;


    private CanvasGroup _cgGuidePanel;

    /// <summary>
    /// Set by TryStopBrake so that the next brake pointer-up is swallowed once instead of closing
    /// the brake a second time; AfterShow resets it.
    /// </summary>
    private bool _brakeUpEventDontInvoke;

    private bool _guideLockPauseFunction;

    /// <summary>
    /// Filled by SaveDefaultHierarchy and read back by RecoverHierarchy to undo the sibling
    /// reordering done for the guide.
    /// </summary>
    private Dictionary<int, Transform> dicHierarchy = new Dictionary<int, Transform>();

    private GameObject _guidePanel;

    /// <summary>
    /// One-shot hook run on every brake or gas press. The guide steps in GuideAccordingToSort
    /// assign it and set it back to null when a step is done.
    /// </summary>
    public OnGuideDelegate OnGuideHandle;
    
    /// <summary>
    /// Looks up every widget by a fixed child path under PanelTran, so a renamed or missing child
    /// makes Find return null and the following GetComponent call throws.
    /// </summary>
    public override void Init()
    {
        base.Init();

        //Trigger Event
        _btnBakeUpDownEvent = PanelTran.Find("BtnBrake").GetComponent<PointerHandleEvent>();
        _btnThrottleUpDownEvent = PanelTran.Find("BtnGas").GetComponent<PointerHandleEvent>();

        // GearSelect registers its own button listeners in its constructor.
        _gearSelect = new GearSelect(PanelTran.Find("GearSelect"));

        _anim = PanelTran.GetComponent<Animation>();

        _btnPause = PanelTran.Find("BtnPause").GetComponent<Button>();
        _btnRepair = PanelTran.Find("BtnRepair").GetComponent<Button>();

        _guidePanel = PanelTran.Find("GuidePanel").gameObject;
        _cgGuidePanel = _guidePanel.GetComponent<CanvasGroup>();
        _animGuide = _guidePanel.GetComponent<Animation>();

        _txtSpeed = PanelTran.Find("InfoDurable/UISpeed/Txt_Value").GetComponent<Text>();
        _txtSpeedTitle = PanelTran.Find("InfoDurable/UISpeed/Txt_KMH").GetComponent<Text>();
        _txtMoney = PanelTran.Find("InfoMoney/TxtValue").GetComponent<Text>();
        _txtDurable = PanelTran.Find("InfoDurable/UITitle/TxtValue").GetComponent<Text>();
        _imgDurable = PanelTran.Find("InfoDurable/UIProgBar/Bar").GetComponent<Image>();

        // Durability text flashes between the grey and red given here once durability reaches zero
        // (see Update).
        _durbleFlashTxt = new FlashTxt(_txtDurable, new Color(185 / 255f, 186 / 255f, 185 / 255f), Color.red, 0.5f);

        //Control Mode
        _controlModeLine = ControlModeLine.BuidBind(PanelGo);
        _controlModeEmulation = ControlModeEmulation.BuildBind(PanelGo);
        _controlModeButton = ControlModeButton.BuidBind(PanelGo);
        _controlModeGravity = ControlModeGravity.BuildBind(PanelGo);

        _miniMapSubDialog = new MiniMapSubDialog();
        _miniMapSubDialog.BindSubDialog(PanelTran.Find("MiniMapDialog").gameObject);


        //Btn Event
        _btnBakeUpDownEvent.OnDown += OnBtnBakeDown;
        _btnBakeUpDownEvent.OnUp += OnBtnBakeUp;

        _btnThrottleUpDownEvent.OnDown += OnBtnThrottleDown;
        _btnThrottleUpDownEvent.OnUp += OnBtnThrottleUp;

        _btnPause.onClick.AddListener(() => { OnBtnClick(_btnPause); });
        _btnRepair.onClick.AddListener(() => { OnBtnClick(_btnRepair); });

        //Anim Event

        AnimationEventLoader animEventLoader = AnimationEventLoader.BuildBind(_anim, false);
        animEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, OnAnimOutEnd);


        _guideLockPauseFunction = false;

    }

    /// <summary>
    /// Every canvas show plays the "belt on" intro clip.
    /// </summary>
    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_HAVE_BELT_IN);
    }

    /// <summary>
    /// Stops any running HUD clip before the base hide; the null check covers a hide that comes
    /// before Init has set _anim.
    /// </summary>
    public override void CanvasHideLogic()
    {
        if (_anim != null)
        {
            _anim.Stop();
        }
        base.CanvasHideLogic();
    }

    /// <summary>
    /// Per-show setup. Each += subscription here is matched by a -= in AfterHide.
    /// </summary>
    public override void AfterShow()
    {
        base.AfterShow();

        _brakeUpEventDontInvoke = false;

        _txtSpeedTitle.text = LanguageManager.Instance.GetValue(1015002);

        _miniMapSubDialog.Show();

        // Must be assigned before SyncGearBoxShow and SwitchControlMode, because the control modes
        // receive this instance.
        _carPhoneInput = VehicleManager.Instance.CarPhoneInput;

        SyncGearBoxShow();

        // Restores the steering mode saved in SaveDataManager.
        SwitchControlMode(SaveDataManager.Instance.CurControlMode);

        // Starts the money display at the saved value with interpolation off, so the first frame
        // shows the real amount instead of animating from a stale one.
        _curMoneyShow = SaveDataManager.Instance.Money;
        _lerpMoneyStart = _curMoneyShow;
        _isLerpMoneyShow = false;

        _txtMoney.text=SaveDataManager.Instance.Money.ToString();

        SaveDataManager.Instance.OnMoneyChangeEvent += RefreshMoneyShow;

        TimerManager.Instance.UpdateDelegateEvent += Update;

        TimerManager.Instance.UpdateDelegateEvent += _durbleFlashTxt.Update;

        OpenDriveControl();

        _btnPause.interactable = true;
        _btnRepair.interactable = true;


        // A finished guide hides both the HUD guide overlay and the gear-selector guide overlay.
        if (GameConfig.IsCompleteGuide)
        {
            _guidePanel.SetActive(false);
            _gearSelect.HideGuidePanel();
        }

        // Pause and repair stay locked until the mission guide is complete. Mission 2001 also
        // locks repair, even after the guide.
        if (!GameConfig.IsCompleteMissionGuide)
        {
            _btnPause.interactable = false;
            _btnRepair.interactable = false;
        }


        if (MissionManager.Instance.CurMission != null && MissionManager.Instance.CurMission.MissionId == 2001)
        {
            _btnRepair.interactable = false;
        }

    }

    /// <summary>
    /// Undoes the subscriptions made in AfterShow and turns off all four control modes, whichever
    /// one was active.
    /// </summary>
    public override void AfterHide()
    {
        base.AfterHide();

        TimerManager.Instance.UpdateDelegateEvent -= Update;

        SaveDataManager.Instance.OnMoneyChangeEvent -= RefreshMoneyShow;

        TimerManager.Instance.UpdateDelegateEvent -= _durbleFlashTxt.Update;

        _controlModeLine.DisEnableMode();
        _controlModeEmulation.DisEnableMode();
        _controlModeButton.DisEnableMode();
        _controlModeGravity.DisEnableMode();

        _miniMapSubDialog.Hide();

    }

    /// <summary>
    /// Plays the out clip with no follow-up callback; the clip event ends up in OnAnimOutEnd.
    /// </summary>
    public void HideByAnim()
    {
        _onHideAnimEndHandle = null;
        _anim.Play(ANIM_NAME_OUT);
    }

    /// <summary>
    /// Same as above, but onHideAnimEndHandle runs after Hide once the out clip reaches its event.
    /// </summary>
    public void HideByAnim(OnAnimEventHandle onHideAnimEndHandle)
    {
        _onHideAnimEndHandle = onHideAnimEndHandle;
        _anim.Play(ANIM_NAME_OUT);
    }

    /// <summary>
    /// Hides first and then runs the stored callback, so the callback sees the dialog already
    /// hidden.
    /// </summary>
    public void OnAnimOutEnd()
    {
        Hide();
        if (_onHideAnimEndHandle != null)
        {
            _onHideAnimEndHandle();
        }
    }

    /// <summary>
    /// Driven by TimerManager's update event while shown, not by Unity directly.
    /// </summary>
    public override void Update()
    {
        base.Update();

        _txtSpeed.text = FormatSpeed();

        if (VehicleManager.Instance.CurVehicleImpact != null)
        {
            // Durability is a 0 to 1 fraction, shown as a percent with one decimal: 0.456 becomes
            // "45.6" and also fills the bar to 0.456.
            _txtDurable.text = LanguageManager.Instance.GetValueToFormat(1015001,
                (VehicleManager.Instance.CurVehicleImpact.CurSurplusDruablePercent * 100).ToString("F1"));
            _imgDurable.fillAmount = VehicleManager.Instance.CurVehicleImpact.CurSurplusDruablePercent;

            // At zero or below the text flashes; any positive value stops the flash.
            if (VehicleManager.Instance.CurVehicleImpact.CurSurplusDruablePercent <= 0)
            {
                _durbleFlashTxt.OpenFlash();
            }
            else
            {
                _durbleFlashTxt.CloseFlash();
            }
        }


        LerpMoneyShowLogic();

    }

    public void OpenDriveControl()
    {
        VehicleManager.Instance.LaunchVehicle();
    }

    public void BindCarPhoneInput(CarPhoneInput carPhoneInput)
    {
        _carPhoneInput = carPhoneInput;
    }


    /// <summary>
    /// Runs the guide hook before applying the brake, so a guide step can react to this very press.
    /// </summary>
    void OnBtnBakeDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (OnGuideHandle != null)
        {
            OnGuideHandle();
        }
        if (_carPhoneInput != null)
        {
            _carPhoneInput.OpenBake();
        }

        VehicleManager.Instance.CurVehicleData.VehicleLight.OpenBrakeLight();
    }

    /// <summary>
    /// When TryStopBrake already released the brake while the finger was still down, this release
    /// only clears the flag and returns.
    /// </summary>
    void OnBtnBakeUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (_brakeUpEventDontInvoke)
        {
            _brakeUpEventDontInvoke = false;
            return;
        }

        if (_carPhoneInput != null)
        {
            _carPhoneInput.CloseBake();
        }
        VehicleManager.Instance.CurVehicleData.VehicleLight.CloseBrakeLight();
    }

    /// <summary>
    /// Does nothing, not even raising OnChangeGearEvent, when no CarPhoneInput is bound. GearSelect
    /// still updates its own display in that case.
    /// </summary>
    public void ChangeGearSelector(TransmissionGearSelector gearSelector)
    {
        if (_carPhoneInput != null)
        {
            _carPhoneInput.ChangeGearSelector(gearSelector);

            if (OnChangeGearEvent != null)
            {
                OnChangeGearEvent();
            }
        }
    }

    /// <summary>
    /// Pressing gas while the selector shows P plays the "shift out of park" tip clip. The throttle
    /// is still forwarded to the input either way.
    /// </summary>
    void OnBtnThrottleDown(UnityEngine.EventSystems.PointerEventData eventData)
    {

        if (OnGuideHandle != null)
        {
            OnGuideHandle();
        }

        if (_gearSelect != null)
        {
            if (_gearSelect.CurChooseGearSelector == TransmissionGearSelector.P)
            {
                _anim.Play(ANIM_NAME_GEARP);
            }
        }

        if (_carPhoneInput != null)
        {
            _carPhoneInput.OpenThrottle();
        }
    }

    /// <summary>
    /// Stops the P tip clip if it is running and resets the P icon and its Select image to white.
    /// </summary>
    void OnBtnThrottleUp(UnityEngine.EventSystems.PointerEventData eventData)
    {

        if (_anim.IsPlaying(ANIM_NAME_GEARP))
        {
            _anim.Stop(ANIM_NAME_GEARP);
            _gearSelect.SetGearPDefaultColor();
        }

        if (_carPhoneInput != null)
        {
            _carPhoneInput.CloseThrottle();
        }
    }



    /// <summary>
    /// Pause opens the pause dialog that matches the current mission type; any unlisted type falls
    /// back to the normal pause dialog.
    /// </summary>
    void OnBtnClick(Button btn)
    {
        if (btn == _btnPause)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            switch (MissionManager.Instance.CurMissionType)
            {
                case MissionType.NormalPickPatientMission:
                    BaseDialog<NormalPickPatientPauseDialog>.Instance.Show();
                    break;
                
                case MissionType.EndlessPickPatientMission:
                    BaseDialog<EndlessPickPatientPauseDialog>.Instance.Show();
                    break;

                default:
                    BaseDialog<NormalPickPatientPauseDialog>.Instance.Show();
                    break;
            }
        }

        if (btn == _btnRepair)
        {
            // Repair opens the repair tips for the current vehicle id.
            BaseDialog<RepairTipsDialog>.Instance.ShowByAnim(VehicleManager.Instance.CurVehicleData.VehicleId, true);
        }
    }


    /// <summary>
    /// Releases the brake from code, only if it is on, and arms _brakeUpEventDontInvoke so the
    /// user's later pointer-up is ignored once.
    /// </summary>
    public void TryStopBrake()
    {
        if (_carPhoneInput != null && _carPhoneInput.IsBakeOn)
        {
            _carPhoneInput.CloseBake();
            VehicleManager.Instance.CurVehicleData.VehicleLight.CloseBrakeLight();
            _brakeUpEventDontInvoke = true;
        }
    }

    /// <summary>
    /// Copies the gearbox's real selector into the gear buttons' display without sending anything
    /// back to the input.
    /// </summary>
    public void SyncGearBoxShow()
    {
        _gearSelect.SetGear(VehicleManager.Instance.CurGearBox.TransmissionGearSelector);
    }

    /// <summary>
    /// Disables all four modes first so that only one stays active; a value that matches no case
    /// leaves every mode disabled.
    /// </summary>
    public void SwitchControlMode(ControlMode controlMode)
    {
        _controlModeButton.DisEnableMode();
        _controlModeLine.DisEnableMode();
        _controlModeEmulation.DisEnableMode();
        _controlModeGravity.DisEnableMode();

        switch (controlMode)
        {
            case ControlMode.LineSteer:
                _controlModeLine.EnableMode(_carPhoneInput);
                break;
            case ControlMode.ButtonSteer:
                _controlModeButton.EnableMode(_carPhoneInput);
                break;
            case ControlMode.EmulationSteer:
                _controlModeEmulation.EnableMode(_carPhoneInput);
                break;
            case ControlMode.GravitySensor:
                _controlModeGravity.EnableMode(_carPhoneInput);
                break;
        }
    }



    /// <summary>
    /// Uses the absolute value, so reversing at speed -5 shows "18", rounded to a whole number.
    /// </summary>
    private string FormatSpeed()
    {
        return Mathf.Abs(VehicleManager.Instance.CurVehicleController.speed * SPEED_TO_SHOW_COFF).ToString("F0");
    }


    /// <summary>
    /// Gear buttons P/D/R. It keeps its own copy of the chosen gear, and only one "Select" marker
    /// is shown at a time.
    /// </summary>
    public class GearSelect
    {
        private Transform _rootTran;
        private GameObject _rootGo;
        private Button _btnGearP;
        private Button _btnGearD;
        private Button _btnGearR;

        private GameObject _selectGearP;
        private GameObject _selectGearD;
        private GameObject _selectGearR;

        private Image _imageGearP;
        private Image _imageGearPText;

        private GameObject _guidePanel;

        /// <summary>
        /// Starts at P in Init; gear clicks, SetGear and EnableSelectGear change it.
        /// </summary>
        private TransmissionGearSelector _curGearSelector;

        public TransmissionGearSelector CurChooseGearSelector
        {
            get { return _curGearSelector; }
        }

        public Transform GearTrans
        {
            get
            {
                return _rootTran;
            }
        }

        /// <summary>
        /// One-shot hook fired after any gear click, whichever gear it is; the guide steps assign
        /// it and clear it.
        /// </summary>
        public OnGuideDelegate OnGuideHandle;

        public GearSelect(Transform rootTran)
        {
            _rootTran = rootTran;
            Init();
        }

        public void Init()
        {
            _rootGo = _rootTran.gameObject;
            _btnGearP = _rootTran.Find("GearP").GetComponent<Button>();
            _btnGearD = _rootTran.Find("GearD").GetComponent<Button>();
            _btnGearR = _rootTran.Find("GearR").GetComponent<Button>();

            _selectGearP = _rootTran.Find("GearP/Select").gameObject;
            _selectGearD = _rootTran.Find("GearD/Select").gameObject;
            _selectGearR = _rootTran.Find("GearR/Select").gameObject;

            _curGearSelector = TransmissionGearSelector.P;

            _imageGearP = _btnGearP.transform.Find("ImgIcon").GetComponent<Image>();
            _imageGearPText = _btnGearP.transform.Find("Select").GetComponent<Image>();

            _guidePanel = _rootTran.Find("GuidePanel").gameObject;

            _btnGearP.onClick.AddListener(() => { OnBtnClick(_btnGearP); });
            _btnGearD.onClick.AddListener(() => { OnBtnClick(_btnGearD); });
            _btnGearR.onClick.AddListener(() => { OnBtnClick(_btnGearR); });
        }


        /// <summary>
        /// Each branch sends the gear to the dialog first, then updates local state and markers,
        /// then fires the guide hook, so the hook sees the new CurChooseGearSelector.
        /// </summary>
        void OnBtnClick(Button btn)
        {
            if (btn == _btnGearP)
            {
                BaseDialog<ControlDialog>.Instance.ChangeGearSelector(TransmissionGearSelector.P);
                _curGearSelector = TransmissionGearSelector.P;
                RefreshGeatShow();
                if (OnGuideHandle != null)
                {
                    OnGuideHandle();
                }
            }
            else if (btn == _btnGearD)
            {
                BaseDialog<ControlDialog>.Instance.ChangeGearSelector(TransmissionGearSelector.D);
                _curGearSelector = TransmissionGearSelector.D;
                RefreshGeatShow();
                if (OnGuideHandle != null)
                {
                    OnGuideHandle();
                }
            }
            else if (btn == _btnGearR)
            {
                BaseDialog<ControlDialog>.Instance.ChangeGearSelector(TransmissionGearSelector.R);
                _curGearSelector = TransmissionGearSelector.R;
                RefreshGeatShow();
                if (OnGuideHandle != null)
                {
                    OnGuideHandle();
                }
            }
        }

        /// <summary>
        /// Shows the marker for the current gear and hides the other two; any other selector value
        /// leaves the markers as they were.
        /// </summary>
        void RefreshGeatShow()
        {
            switch (_curGearSelector)
            {
                case TransmissionGearSelector.P:
                    _selectGearP.SetActive(true);
                    _selectGearD.SetActive(false);
                    _selectGearR.SetActive(false);
                    break;
                case TransmissionGearSelector.D:
                    _selectGearP.SetActive(false);
                    _selectGearD.SetActive(true);
                    _selectGearR.SetActive(false);
                    break;
                case TransmissionGearSelector.R:
                    _selectGearP.SetActive(false);
                    _selectGearD.SetActive(false);
                    _selectGearR.SetActive(true);
                    break;
            }
        }

        public void EnableSelectGear(TransmissionGearSelector curGearSelector)
        {

            _rootGo.SetActive(true);
            _curGearSelector = curGearSelector;
            RefreshGeatShow();
        }

        public void DisEnableSelectGear()
        {
            _rootGo.SetActive(false);
        }


        /// <summary>
        /// Updates only the display, unlike a click, which also calls ChangeGearSelector and the
        /// guide hook.
        /// </summary>
        public void SetGear(TransmissionGearSelector selectGear)
        {
            _curGearSelector = selectGear;
            RefreshGeatShow();
        }

        public void SetGearPDefaultColor()
        {
            _imageGearP.color = Color.white;
            _imageGearPText.color = Color.white;
        }

        /// <summary>
        /// Activates the selector's guide overlay, brings it forward, then brings the chosen gear
        /// button forward after it so that button is handled last.
        /// </summary>
        public void SetGearShow(TransmissionGearSelector gearSelector)
        {
            _guidePanel.SetActive(true);
            UtilsTools.SetBecomeLastHierarchy(_guidePanel.transform);
            switch (gearSelector)
            {
                case TransmissionGearSelector.D:
                    UtilsTools.SetBecomeLastHierarchy(_btnGearD.transform);
                    break;
                case TransmissionGearSelector.R:
                    UtilsTools.SetBecomeLastHierarchy(_btnGearR.transform);
                    break;
                case TransmissionGearSelector.P:
                    UtilsTools.SetBecomeLastHierarchy(_btnGearP.transform);
                    break;
            }
        }

        public void HideGuidePanel()
        {
            _guidePanel.SetActive(false);
        }

        /// <summary>
        /// Same effect as HideGuidePanel.
        /// </summary>
        public void CloseGuidePanel()
        {
            _guidePanel.SetActive(false);
        }
    }



    /// <summary>
    /// Raised by ChangeGearSelector after a gear reaches a bound CarPhoneInput.
    /// </summary>
    public event GuideEventHandle OnChangeGearEvent;

    /* **
     * Guide Drive
     * ***/

    public void GuideOpenMainmenu()
    {
        // Slides the HUD out, and only once the out clip has ended raises the after-show-main-menu
        // guide event.
        HideByAnim(delegate
        {
            GuideEventManager.Instance.InvokeAfterShowMainMenuEvent();
        });
    }


    public void SetGuideLockPauseFuncation(bool isLock)
    {
        _guideLockPauseFunction = isLock;
    }

    /// <summary>
    /// Applies D to the input and to the display without firing GearSelect.OnGuideHandle, so no
    /// guide step advances.
    /// </summary>
    public void GuideToSelectGearD()
    {
        BaseDialog<ControlDialog>.Instance.ChangeGearSelector(TransmissionGearSelector.D);
        _gearSelect.SetGear(TransmissionGearSelector.D);
    }

    

    /// <summary>
    /// The guide panel is activated before saving; call this before any SetLastHierarchy so
    /// RecoverHierarchy can put the children back.
    /// </summary>
    public void SaveDefaultHierarchy()
    {
        _guidePanel.SetActive(true);
        UtilsTools.SaveChildsDefaultHierarchy(PanelTran, dicHierarchy);
    }

    /// <summary>
    /// Deactivates the guide panel and restores the order saved in dicHierarchy.
    /// </summary>
    public void RecoverHierarchy()
    {
        _guidePanel.SetActive(false);
        UtilsTools.RecoverDefaultHierarchy(dicHierarchy);
    }

    /// <summary>
    /// Handles the guide panel first and then each transform in array order, so the listed widgets
    /// come after the overlay.
    /// </summary>
    public void SetLastHierarchy(Transform[] transforms)
    {
        UtilsTools.SetBecomeLastHierarchy(_guidePanel.transform);
    
        foreach (var tran in transforms)
        {
            UtilsTools.SetBecomeLastHierarchy(tran);
        }
    }

    public void SetLastHierarchy(Transform transform)
    {
        UtilsTools.SetBecomeLastHierarchy(transform);
    }

    /******/


    //GuideStep
    
    /// <summary>
    /// 根据顺序来显示
    /// </summary>
    /// <param name="guideDriveState"></param>
    public void GuideAccordingToSort(NoviceGuideManager.GuideDriveState guideDriveState)
    {
        // Each case shows an overlay step and then installs a chain of one-shot handlers. Every
        // handler replaces or clears itself, so the next press or gear click moves to the next
        // step.
        switch (guideDriveState)
        {
            case NoviceGuideManager.GuideDriveState.MoveForward:

                _guidePanel.SetActive(true);

                SetLastHierarchy(new Transform[] { _gearSelect.GearTrans });

                _gearSelect.SetGearShow(TransmissionGearSelector.D);

                _cgGuidePanel.alpha = 1;
                _animGuide.Play("Guide_Forward_Step");
                _animGuide.transform.Find("StepForward/Step1").gameObject.SetActive(true);

                NoviceGuideManager.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.MoveForward);

                // Any gear click, not only D, moves to step 2, which points at the gas button.
                _gearSelect.OnGuideHandle = delegate
                {
                    _animGuide.transform.Find("StepForward/Step1").gameObject.SetActive(false);
                    _animGuide.transform.Find("StepForward/Step2").gameObject.SetActive(true);

                    _gearSelect.OnGuideHandle = null;


                    SetLastHierarchy(new Transform[] {_btnThrottleUpDownEvent.transform});

                    // Runs on the next brake or gas press but finishes the step only when D is
                    // selected; otherwise it stays installed and checks again on the next press.
                    OnGuideHandle = delegate
                    {
                        if (_gearSelect.CurChooseGearSelector == TransmissionGearSelector.D)
                        {
                            _animGuide.transform.Find("StepForward/Step2").gameObject.SetActive(false);
                            _guidePanel.GetComponent<Animation>().Stop("Guide_Forward_Step");
                            _guidePanel.transform.Find("StepForward").GetComponent<CanvasGroup>().alpha = 0;
                            _cgGuidePanel.alpha = 0;
                            OnGuideHandle = null;
                        }
                    };  

                };

                
            

                break;
            case NoviceGuideManager.GuideDriveState.MoveBack:

                SetLastHierarchy(new Transform[] {_gearSelect.GearTrans});

                _gearSelect.SetGearShow(TransmissionGearSelector.P);

                _cgGuidePanel.alpha = 1;
                _animGuide.Play("Guide_Back_Step");

                _animGuide.transform.Find("StepBack/Step0").gameObject.SetActive(true);

                // The first gear click of any kind opens the back-up trigger, queues plot 2005 and
                // switches the highlight to R; a second gear click then points at the gas button.
                _gearSelect.OnGuideHandle = delegate
                {
                    NoviceGuideManager.Instance.GuideDrive.OpenGuideTrigger(NoviceGuideManager.GuideDriveState.MoveBack);

                    _gearSelect.OnGuideHandle = null;


                    PlotContent plotContent = UtilsTools.FindPlotContent(2005);
                    BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, delegate
                    {

                    });



                    SetLastHierarchy(new Transform[] {_gearSelect.GearTrans});

                    _gearSelect.SetGearShow(TransmissionGearSelector.R);

                    _animGuide.transform.Find("StepBack/Step0").gameObject.SetActive(false);
                    _animGuide.transform.Find("StepBack/Step1").gameObject.SetActive(true);

                    _gearSelect.OnGuideHandle = delegate
                    {
                        _animGuide.transform.Find("StepBack/Step1").gameObject.SetActive(false);
                        _animGuide.transform.Find("StepBack/Step2").gameObject.SetActive(true);

                        _gearSelect.OnGuideHandle = null;

                        SetLastHierarchy(new Transform[] {_btnThrottleUpDownEvent.transform});

                        NoviceGuideManager.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.MoveBack);

                        // Finishes the back-up step only when a press happens with R selected;
                        // presses in other gears leave it in place.
                        OnGuideHandle = delegate
                        {
                            if (_gearSelect.CurChooseGearSelector == TransmissionGearSelector.R)
                            {
                                _animGuide.transform.Find("StepBack/Step2").gameObject.SetActive(false);
                                _guidePanel.GetComponent<Animation>().Stop("Guide_Back_Step");
                                _guidePanel.transform.Find("StepBack").GetComponent<CanvasGroup>().alpha = 0;
                                _cgGuidePanel.alpha = 0;
                                OnGuideHandle = null;
                            }
                        };

                    };

                };


                break;
            case NoviceGuideManager.GuideDriveState.Turn:

                SetLastHierarchy(new Transform[] {_btnBakeUpDownEvent.transform});

                _cgGuidePanel.alpha = 1;
                _animGuide.Play("Guide_Back_Step");

                _animGuide.transform.Find("StepBack/Step3").gameObject.SetActive(true);

                // Waits for a brake or gas press, queues plot 2007, and only in the plot's
                // callback clears the hook and hides both guide overlays.
                OnGuideHandle = delegate
                {


                    PlotContent plotContent = UtilsTools.FindPlotContent(2007);
                    BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, delegate
                    {

                        OnGuideHandle = null;

                        _animGuide.transform.Find("StepBack/Step3").gameObject.SetActive(false);
                        _gearSelect.HideGuidePanel();
                        _guidePanel.SetActive(false);
                    });

                };

                NoviceGuideManager.Instance.SwitchCollider(NoviceGuideManager.GuideDriveState.Turn);
                break;
        }
        
   
    }
    



    /*
     * Mony Slider
     * */

    private float _curMoneyShow;
    /// <summary>
    /// Value the money animation starts from; RefreshMoneyShow moves it to the currently shown
    /// amount.
    /// </summary>
    private float _lerpMoneyStart;
    private float _curMoneyShowLerpTime;
    private bool _isLerpMoneyShow;

    /// <summary>
    /// Moves the shown money toward the saved amount over one second, because Mathf.Lerp clamps its
    /// time argument to 1. For example, from 100 toward 200 it shows 125 after 0.25 s.
    /// </summary>
    void LerpMoneyShowLogic()
    {
        if (_isLerpMoneyShow)
        {
            _curMoneyShowLerpTime += Time.deltaTime;
            // Truncated to a whole number so the text never shows fractions.
            _curMoneyShow =(int)Mathf.Lerp(_lerpMoneyStart, SaveDataManager.Instance.Money, _curMoneyShowLerpTime);
            // Once it reaches the target it stops, and the reached value becomes the start for the
            // next change.
            if (_curMoneyShow == SaveDataManager.Instance.Money)
            {
                _lerpMoneyStart = _curMoneyShow;
                _isLerpMoneyShow = false;
            }

            _txtMoney.text = _curMoneyShow.ToString();
        }
    }

    /// <summary>
    /// Called on each money change. It restarts the timer and begins from what is on screen now, so
    /// a change in mid-animation carries on from the shown value instead of jumping.
    /// </summary>
    void RefreshMoneyShow()
    {
        _curMoneyShowLerpTime = 0f;
        _isLerpMoneyShow = true;
        if (_curMoneyShow != _lerpMoneyStart)
        {
            _lerpMoneyStart = _curMoneyShow;
        }
    }

    /* 
     * Speed Durable
     * */

    private Text _txtSpeed;
    private Text _txtSpeedTitle;
    private Text _txtMoney;
    private Text _txtDurable;
    /// <summary>
    /// Updated from TimerManager only between AfterShow and AfterHide.
    /// </summary>
    private FlashTxt _durbleFlashTxt;
    private Image _imgDurable;



    /*
     * Guide
     * */

    private Animation _animGuide;

    /*
     * MiniMap
     * */
    private MiniMapSubDialog _miniMapSubDialog;





}
