/*
 * Runs the top bar shared by the main menu, vehicle choice and task menu screens. It shows money,
 * energy with a refill countdown, vehicle durability, and back, settings, sign-in and turntable
 * buttons. BindSubDialog records the panel type, which AfterShow uses to pick the visible parts
 * and OnBtnClick uses to pick the back target. AfterShow fills the texts and subscribes to the
 * money, energy and countdown events that keep them current, and AfterHide removes exactly those
 * subscriptions. Pointer down and up handlers light a highlight image on three buttons while they
 * are pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.Remoting;

public class TopMenuItem : BaseSubDialog
{
    private Text _txtMoney;
    private MultiImageButton _btnAddMoney;
    private Image _imgPlus;


    private Text _txtEnergy;
    private Text _txtEnergyTime;
    private MultiImageButton _btnAddEnergy;
    private Image _imgEnergyPlus;

    private Transform _transDurable;
    private Text _txtDurable;
    private Image _imgDurable;

    private Button _btnBack;

    private Button _btnOption;
    private GameObject _goOptionActive;
    /// <summary>
    /// Reports press and release on the settings button so its highlight image can follow the
    /// finger, separate from the click.
    /// </summary>
    private PointerHandleEvent _pointerOption;

    /// <summary>
    /// Set through BindSubDialog; read by AfterShow and the back button.
    /// </summary>
    private PanelType panelType;

    private MultiImageButton _btnSignIn;
    private PointerHandleEvent _pointerSignIn;
    private GameObject _goSignInActive;
    private Text _txtBtnSignIn;

    private MultiImageButton _btnRoatTable;
    private PointerHandleEvent _pointerRoatTable;
    private GameObject _goRoatTableActive;
    private GameObject _goRoatTableMark;

    /// <summary>
    /// Chooses which screen hosts the bar: back and durability stay hidden on MainMenu, and the
    /// value also decides where back leads.
    /// </summary>
    public enum PanelType
    {
        MainMenu,
        ChooseVehicle,
        TaskMenu,
    }

    /// <summary>
    /// Stores the panel type before the base binding, so the bar knows its host screen when it
    /// later shows and handles back.
    /// </summary>
    public void BindSubDialog(GameObject panelGo, PanelType panelType)
    {
        this.panelType = panelType;
        BindSubDialog(panelGo);
    }

    override public void Init()
    {
        _txtMoney = PanelTran.Find("Layout/InfoMoney/TxtValue").GetComponent<Text>();
        _btnAddMoney = PanelTran.Find("Layout/InfoMoney/BtnAddMoney").GetComponent<MultiImageButton>();
        _imgPlus = PanelTran.Find("Layout/InfoMoney/BtnAddMoney/ImgIcon").GetComponent<Image>();

        _txtEnergy = PanelTran.Find("Layout/InfoEnergy/ValuleShow/TxtValue").GetComponent<Text>();
        _txtEnergyTime = PanelTran.Find("Layout/InfoEnergy/ValuleShow/TxtTime").GetComponent<Text>();
        _btnAddEnergy = PanelTran.Find("Layout/InfoEnergy/BtnAddEnergy").GetComponent<MultiImageButton>();
        _imgEnergyPlus = PanelTran.Find("Layout/InfoEnergy/BtnAddEnergy/ImgIcon").GetComponent<Image>();

        _transDurable = PanelTran.Find("Layout/InfoDurable");
        _txtDurable = PanelTran.Find("Layout/InfoDurable/TxtTitle").GetComponent<Text>();
        _imgDurable = PanelTran.Find("Layout/InfoDurable/UIProgBar/Bar").GetComponent<Image>();

        _btnBack = PanelTran.Find("Layout/BtnBack").GetComponent<Button>();

        _btnOption = PanelTran.Find("BtnOption").GetComponent<Button>();
        _pointerOption = PanelTran.Find("BtnOption").GetComponent<PointerHandleEvent>();
        _goOptionActive = PanelTran.Find("BtnOption/ImgActive").gameObject;

        _btnSignIn = PanelTran.Find("BtnSignIn").GetComponent<MultiImageButton>();
        _txtBtnSignIn = PanelTran.Find("BtnSignIn/Text").GetComponent<Text>();
        _pointerSignIn = PanelTran.Find("BtnSignIn").GetComponent<PointerHandleEvent>();
        _goSignInActive = PanelTran.Find("BtnSignIn/ImgActive").gameObject;

        _btnRoatTable = PanelTran.Find("BtnRoatTable").GetComponent<MultiImageButton>();
        _pointerRoatTable = PanelTran.Find("BtnRoatTable").GetComponent<PointerHandleEvent>();
        _goRoatTableActive = PanelTran.Find("BtnRoatTable/ImgActive").gameObject;
        _goRoatTableMark = PanelTran.Find("BtnRoatTable/ImgRoat/ImgMark").gameObject;

        _btnAddMoney.onClick.AddListener(() =>
        {
            OnBtnClick(_btnAddMoney);
        });
        _btnAddEnergy.onClick.AddListener(() =>
        {
            OnBtnClick(_btnAddEnergy);
        });
        _btnBack.onClick.AddListener(() =>
        {
            OnBtnClick(_btnBack);
        });
        _btnOption.onClick.AddListener(() => {
            OnBtnClick(_btnOption);
        });
        _btnSignIn.onClick.AddListener(() => {
            OnBtnClick(_btnSignIn);
        });
        _btnRoatTable.onClick.AddListener(() => {
            OnBtnClick(_btnRoatTable);
        });

        // Each press shows the button's ImgActive child, and release hides it again, giving a
        // pressed look separate from the button's own transition.
        _pointerOption.OnDown += (eventData) =>
        {
            PointerDown(eventData, _goOptionActive);
        };
        _pointerOption.OnUp += (eventData) =>
        {
            PointerUp(eventData, _goOptionActive);
        };
        _pointerSignIn.OnDown += (eventData) =>
        {
            PointerDown(eventData, _goSignInActive);
        };
        _pointerSignIn.OnUp += (eventData) =>
        {
            PointerUp(eventData, _goSignInActive);
        };
        _pointerRoatTable.OnDown += (eventData) =>
        {
            PointerDown(eventData, _goRoatTableActive);
        };
        _pointerRoatTable.OnUp += (eventData) =>
        {
            PointerUp(eventData, _goRoatTableActive);
        };
    }

    override public void AfterShow()
    {
        base.AfterShow();
        // The sign-in label is re-read from LanguageManager on every show rather than once in
        // Init.
        _txtBtnSignIn.text = LanguageManager.Instance.GetValue((int)DataTable.LanguageTextValueId.ButtonSignIn);
        switch (panelType)
        {
            case PanelType.MainMenu:
                _btnBack.gameObject.SetActive(false);
                _transDurable.gameObject.SetActive(false);
                break;
            case PanelType.ChooseVehicle:
                _btnBack.gameObject.SetActive(true);
                _transDurable.gameObject.SetActive(true);
                break;
            case PanelType.TaskMenu:
                _btnBack.gameObject.SetActive(true);
                _transDurable.gameObject.SetActive(true);
                // On the task menu the bar shows the current vehicle's live durability; other
                // screens can call SetDurable with a preview id instead.
                SetDurable(false);
                break;
        }

        // Texts are filled once here so they are right even before any change event fires.
        SetTxtMonety();
        SetTxtEnergy();
        // The countdown text starts hidden and is shown only when a countdown event reports
        // counting.
        _txtEnergyTime.gameObject.SetActive(false);

        // These three subscriptions are removed in AfterHide; adding handlers without that pairing
        // would run them once per show.
        SaveDataManager.Instance.OnMoneyChangeEvent += SetTxtMonety;
        EnergyConfig.onCountChange += SetEnergyCountDown;
        SaveDataManager.Instance.OnEnergyChangeEvent += SetTxtEnergy;

        if(_goRoatTableMark != null)
        {
            int count = 0;
            // PlayerPrefsTools fills count through the ref argument. When the count is zero or
            // below, the turntable's mark is hidden.
            PlayerPrefsTools.UseVideoTimes(LimitButton.LimitButtonType.TurnTable, ref count, false);
            if(count <= 0)
            {
                HideRoatTableMark();
            } 
        }
    }

    /// <summary>
    /// Public and null-guarded so other dialogs can clear the turntable mark, for example after the
    /// turntable is used.
    /// </summary>
    public void HideRoatTableMark()
    {
        if(_goRoatTableMark != null)
        {
            _goRoatTableMark.SetActive(false);
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
        SaveDataManager.Instance.OnMoneyChangeEvent -= SetTxtMonety;
        EnergyConfig.onCountChange -= SetEnergyCountDown;
        SaveDataManager.Instance.OnEnergyChangeEvent -= SetTxtEnergy;
        TimerManager.Instance.UpdateDelegateEvent -= Update;
    }

    private void PointerDown(PointerEventData eventData, GameObject gameObject)
    {
        gameObject.SetActive(true);
    }

    private void PointerUp(PointerEventData eventData, GameObject gameObject)
    {
        gameObject.SetActive(false);
    }

    override protected void OnBtnClick(Button button)
    {
        // Every button plays the click sound before its action.
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
        if (button == _btnAddMoney)
        {
            // Money and energy open the same recharge dialog with the same label and source,
            // differing only in the product sort.
            BaseDialog<RechargeDialog>.Instance.ShowByAnim(RechargeDialog.ProductSort.Money,
                LanguageManager.Instance.GetValue((int)DataTable.LanguageTextValueId.ButtonUpgradeExchange),
                RechargeDialog.ShowFrom.Store);
        }
        else if (button == _btnAddEnergy)
        {
            BaseDialog<RechargeDialog>.Instance.ShowByAnim(RechargeDialog.ProductSort.Energy,
                LanguageManager.Instance.GetValue((int)DataTable.LanguageTextValueId.ButtonUpgradeExchange),
                RechargeDialog.ShowFrom.Store);
        }
        else if (button == _btnBack)
        {
            // All dialogs are hidden before the previous screen is shown. ChooseVehicle goes back
            // to the main menu and TaskMenu goes back to vehicle choice in Level mode. MainMenu
            // has no case; its back button is hidden in AfterShow.
            UIManager.Instance.HideAllDialog();
            switch (panelType)
            {
                case PanelType.ChooseVehicle:
                    BaseDialog<NewMainMenuDialog>.Instance.ShowByAnim();
                    break;
                case PanelType.TaskMenu:
                    BaseDialog<ChooseVehicleDialog>.Instance.ShowByAnim(ChooseVehicleDialog.PlayMode.Level);
                    break;
            }
            
        }
        else if(button == _btnOption)
        {
            BaseDialog<SettingDialog>.Instance.ShowByAnim();
        }
        else if(button == _btnSignIn)
        {
            BaseDialog<SignInDialog>.Instance.Show(isNeedAnim:true);
        }else if(button == _btnRoatTable)
        {
            BaseDialog<RoatTableDialog>.Instance.Show(isNeedAnim:true);
        }
    }

    /// <summary>
    /// Runs on each EnergyConfig count change. While counting, it shows the remaining minutes and
    /// seconds as formatted by ConverToDoubleBit; otherwise it hides the timer text.
    /// </summary>
    private void SetEnergyCountDown()
    {
        if (EnergyConfig.isCounting)
        {
            // Checking activeSelf avoids calling SetActive on every tick once the text is already
            // visible.
            if (!_txtEnergyTime.gameObject.activeSelf)
            {
                _txtEnergyTime.gameObject.SetActive(true);
            }
            UtilsTools.ConverToDoubleBit(EnergyConfig.EnergyMinute, EnergyConfig.EnergySecond);
            _txtEnergyTime.text =  UtilsTools.ConverToDoubleBit(EnergyConfig.EnergyMinute, EnergyConfig.EnergySecond);
        }
        else
        {
            _txtEnergyTime.gameObject.SetActive(false);
        }
    }

    private void SetTxtMonety()
    {
        _txtMoney.text = SaveDataManager.Instance.Money.ToString();
    }

    private void SetTxtEnergy()
    {
        // Shown as current over maximum, so energy 5 reads as 5/ followed by
        // GameConfig.MAX_ENERGY.
        _txtEnergy.text = SaveDataManager.Instance.Energy + "/" + GameConfig.MAX_ENERGY;
    }

    override public void Update()
    {
    }

    /// <summary>
    /// Both branches treat durability as a 0 to 1 fraction, shown as a percent with one decimal and
    /// as the bar fill. In preview mode the fraction is the vehicle's current durable coefficient
    /// divided by the total for its durable level, so 45 of 60 gives 0.75, text 75.0 and fill 0.75.
    /// </summary>
    public void SetDurable(bool isPreview, int curPreviewId = 0)
    {
        if (isPreview)
        {
            VehicleInfo vehicleInfo = SaveDataManager.Instance.GetVehicleInfo(curPreviewId);
            VehicleContent vehicleContent = vehicleInfo.CurVehicleContent;
            float curDuableCoef = vehicleInfo.CurDurableCoef;
            float totalDuableCoef = vehicleContent.GetTotalDurableCoef(vehicleInfo.DurableLv);
            float percent = curDuableCoef / totalDuableCoef;
            _txtDurable.text = LanguageManager.Instance.GetValueToFormat((int)DataTable.LanguageTextValueId.Durable, new string[] { (percent * 100).ToString("F1") });
            _imgDurable.fillAmount = percent;
        }
        else
        {
            // Without a preview, the value comes from the vehicle currently in use through
            // CitySimulation's VehicleManager.
            _txtDurable.text = LanguageManager.Instance.GetValueToFormat((int)DataTable.LanguageTextValueId.Durable, new string[] { (CitySimulation.VehicleManager.Instance.CurVehicleImpact.CurSurplusDruablePercent * 100).ToString("F1") });
            _imgDurable.fillAmount = CitySimulation.VehicleManager.Instance.CurVehicleImpact.CurSurplusDruablePercent;
        }
    }
}
