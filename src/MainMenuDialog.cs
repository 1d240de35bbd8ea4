/*
 * Shows the main menu over the drive view, with a menu bar that switches between a garage panel
 * and a task panel and opens the settings dialog. AfterShow subscribes the active-icon refreshers
 * to the visibility events of the settings dialog and both panels, opens the task panel, stops the
 * follow-camera render and keeps the money text in step with saved money. AfterHide undoes each of
 * these, so the two must stay paired. Update refreshes the durability bar each frame, and closing
 * plays the out clip, whose end event hides the menu and then runs a stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuDialog : BaseDialog<MainMenuDialog>
{

    #region Const Field
    const string ANIM_NAME_IN = "UI_MainMenu_In";
    const string ANIM_NAME_OUT = "UI_MainMenu_Out";
    #endregion


    #region Data Field
    enum SubDIalogType
    {
        Task,
        Garage
    }
    /// <summary>
    /// Set by HideByAnim and run by OnAnimOutEnd. A second HideByAnim before the clip ends replaces
    /// it.
    /// </summary>
    OnAnimEventHandle _hideAnimEndHandle;
    //Dialog UI component
    MultiImageButton _btnGarage;
    GameObject _imgGarageActive;
    MultiImageButton _btnTask;
    GameObject _imgTaskActive;
    MultiImageButton _btnBack;
    MultiImageButton _btnOption;
    GameObject _imgOptionActive;

    GarageSubDialog _garageSubDialog;
    TaskSubDialog _taskSubDialog;


    //Anim component
    Animation _anim;



    Text _txtDurable;
    Image _imgDurable;
    Text _txtMoney;
    MultiImageButton _btnAddMoney;
    Image _imgPlus;
    #endregion

    public override void Init()
    {
        base.Init();


        //Init MainMenu components
        _btnBack = PanelTran.Find("MenuBar/BtnBack").GetComponent<MultiImageButton>();
        _btnGarage = PanelTran.Find("MenuBar/BtnGarage").GetComponent<MultiImageButton>();
        _btnTask = PanelTran.Find("MenuBar/BtnTask").GetComponent<MultiImageButton>();
        _btnOption = PanelTran.Find("MenuBar/BtnOption").GetComponent<MultiImageButton>();

        _imgGarageActive = PanelTran.Find("MenuBar/BtnGarage/ImgActive").gameObject;
        _imgTaskActive = PanelTran.Find("MenuBar/BtnTask/ImgActive").gameObject;
        _imgOptionActive = PanelTran.Find("MenuBar/BtnOption/ImgActive").gameObject;

        _txtDurable = PanelTran.Find("MenuBar/InfoDurable/TxtTitle").GetComponent<Text>();
        _imgDurable = PanelTran.Find("MenuBar/InfoDurable/UIProgBar/Bar").GetComponent<Image>();
        _txtMoney = PanelTran.Find("MenuBar/InfoMoney/TxtValue").GetComponent<Text>();

        _btnAddMoney = PanelTran.Find("MenuBar/InfoMoney/BtnAddMoney").GetComponent<MultiImageButton>();
        _imgPlus = PanelTran.Find("MenuBar/InfoMoney/BtnAddMoney/ImgIcon").GetComponent<Image>();

        _anim = PanelTran.GetComponent<Animation>();

        // Each panel is bound to its child object once here; show, hide and subscriptions happen
        // later in AfterShow and AfterHide.
        _garageSubDialog = new GarageSubDialog();
        _garageSubDialog.BindSubDialog( PanelTran.Find("GaragePanel").gameObject);


        _taskSubDialog = new TaskSubDialog();
        _taskSubDialog.BindSubDialog(PanelTran.Find("TaskPanel").gameObject);

        //Bind Button onclike action
        _btnBack.onClick.AddListener(() => { OnBtnClick(_btnBack); });
        _btnGarage.onClick.AddListener(() => { OnBtnClick(_btnGarage); });
        _btnTask.onClick.AddListener(() => { OnBtnClick(_btnTask); });
        _btnOption.onClick.AddListener(() => { OnBtnClick(_btnOption); });

        _btnAddMoney.onClick.AddListener(()=> { OnBtnClick(_btnAddMoney); });

        //Bind animation event
        AnimationEventLoader animationEventLoader = AnimationEventLoader.BuildBind(_anim, false);
        // Only the out clip gets an event, which ends in Hide through OnAnimOutEnd.
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnAnimOutEnd);

        _imgOptionActive.SetActive(false);
        _imgGarageActive.SetActive(false);
        _imgOptionActive.SetActive(false);
          
    }
    public override void CanvasShowLogic()
    {


       
        base.CanvasShowLogic();
        PlayAnimIn();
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
        //Subscibe dialog showOrHide Event
        BaseDialog<SettingDialog>.Instance.SubscibeOnShowOrHideEvent(RefreshOptionActiveIcon);

        // The panel subscriptions come before the Hide and Show below, so any visibility event
        // those calls raise already reaches the icon refreshers.
        _garageSubDialog.SubscibeOnShowOrHideEvent(RefreshGarageActiveIcon);
        _taskSubDialog.SubscibeOnShowOrHideEvent(RefreshTaskActiveIcon);



        _garageSubDialog.Hide();
        // The task panel is the default each time the menu opens, whichever panel was open last.
        _taskSubDialog.Show();

        // Follow-camera rendering is off while the menu is shown and is turned back on in
        // AfterHide.
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.CloseRender();

        // Set once now, because the subscription below only reports changes made from here on.
        SetTxtMonety();
        SaveDataManager.Instance.OnMoneyChangeEvent += SetTxtMonety;

        // Update runs through this subscription, which AfterHide removes.
        TimerManager.Instance.UpdateDelegateEvent += Update;
        _btnAddMoney.gameObject.SetActive(true);
        _imgPlus.gameObject.SetActive(true);

        if (GameConfig.TEST_MODE)
        {
            // The loop bound is exclusive, so ids 1001 to 1021 are unlocked. The 5000 is added
            // again on every show while test mode is on.
            for (int i = 1001; i < 1022; i++)
            {
                SaveDataManager.Instance.UnlockTask(i);

            }
            SaveDataManager.Instance.AddMoney(5000);

        }

    }
    public override void AfterHide()
    {
        base.AfterHide();
        _garageSubDialog.Hide();
        _taskSubDialog.Hide();
        //Unsubscibe dialog showOrHide event
        BaseDialog<SettingDialog>.Instance.UnsubscribeOnShowOrHideEvent(RefreshOptionActiveIcon);

        _garageSubDialog.UnsubscribeOnShowOrHideEvent(RefreshGarageActiveIcon);
        _taskSubDialog.UnsubscribeOnShowOrHideEvent(RefreshTaskActiveIcon);
        
        BaseSinglton<CameraManager>.Instance.CameraFollowDrive.OpenRender();
        SaveDataManager.Instance.OnMoneyChangeEvent -= SetTxtMonety;

        TimerManager.Instance.UpdateDelegateEvent -= Update;
    }

    public override void Update()
    {
        base.Update();
        // Skipped when no vehicle data is set. For example, a surplus of 0.756 shows 75.6 through
        // F1 and fills the bar to 0.756.
        if (BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData!=null)
        {
            _txtDurable.text = LanguageManager.Instance.GetValueToFormat((int)DataTable.LanguageTextValueId.Durable, (BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleImpact.CurSurplusDruablePercent*100f).ToString("F1"));
            _imgDurable.fillAmount = BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleImpact.CurSurplusDruablePercent;
        }

    }
    #region Data Operation
    void PlayAnimIn()
    {
        _anim.Play(ANIM_NAME_IN);
    }
    public void HideByAnim(OnAnimEventHandle hideAnimEndHandle=null)
    {
        // The callback is stored, not run; OnAnimOutEnd runs it when the out clip's event fires.
        _hideAnimEndHandle = hideAnimEndHandle;
        _anim.Play(ANIM_NAME_OUT);
    }

    #endregion

    #region AnimEvnet
    public delegate void OnAnimEventHandle();
    public void OnAnimOutEnd()
    {
        // Hide runs before the callback, so code in the callback sees the menu already hidden.
        Hide();
        //调用回调函数
        if (_hideAnimEndHandle!=null)
        {
            _hideAnimEndHandle();
        }
    }


    #endregion

    #region UI EventCallBack
    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnBack)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The control dialog is shown only after the out animation ends.
            HideByAnim(() => {
                BaseDialog<ControlDialog>.Instance.Show(true);
            });
        }
        else if (btn == _btnGarage)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            SwitchSubDialog(SubDIalogType.Garage);
        }
        else if (btn == _btnOption)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The settings dialog's visibility event drives the option icon through
            // RefreshOptionActiveIcon.
            BaseDialog<SettingDialog>.Instance.ShowByAnim();
        }
        else if (btn == _btnTask)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            SwitchSubDialog(SubDIalogType.Task);
        }
        else if (btn==_btnAddMoney)
        {

        }
    }
    #endregion

    #region Sub dialog manage
    /// <summary>
    /// Acts only when the target panel is hidden, so clicking the open tab again neither restarts
    /// its show animation nor hides the other panel. The target shows with its animation while the
    /// other panel hides at once.
    /// </summary>
    void SwitchSubDialog(SubDIalogType subDIalogType)
    {
        switch (subDIalogType)
        {
            case SubDIalogType.Garage:
                //如果还没有激活激活状态界面
                if (!_garageSubDialog.IsVisble)
                {
                    _garageSubDialog.ShowByAnim();
                    _taskSubDialog.Hide();
                }
                break;
            case SubDIalogType.Task:
                //如果还没有激活激活状态界面
                if (!_taskSubDialog.IsVisble)
                {
                    _taskSubDialog.ShowByAnim();
                    _garageSubDialog.Hide();
                }
                break;
            default:
                break;
        }
    }


    #endregion



    #region outer interface call

    /// <summary>
    /// 刷新Garage被激活时的标志图片;
    /// 有外部Dialog显示隐藏回调Handle的形式自动调用;
    /// </summary>
    public void RefreshGarageActiveIcon(bool isVisble)
    {
        // Receives the garage panel's visibility; true shows the active mark.
        _imgGarageActive.SetActive(isVisble);
    }

    /// <summary>
    /// 刷新Task被激活时的标志图片;
    /// 有外部Dialog显示隐藏回调Handle的形式自动调用;
    /// </summary>
    public void RefreshTaskActiveIcon(bool isVisble)
    {
        _imgTaskActive.SetActive(isVisble);
    }

    /// <summary>
    /// 刷新Option被激活时的标志图片;
    /// 有外部Dialog显示隐藏回调Handle的形式自动调用;
    /// </summary>
    public void RefreshOptionActiveIcon(bool isVisble)
    {
        _imgOptionActive.SetActive(isVisble);
    }

    private void SetTxtMonety()
    {
        // Called on show and on each money-change event while the menu is shown.
        _txtMoney.text = SaveDataManager.Instance.Money.ToString();
    }

    /// <summary>
    /// 为了让新手游戏引导流程界面顺利执行
    /// </summary>
    public void GuideOpenGarageDialog()
    {
        // If the garage is already open, the switch does nothing, but the guide handle still
        // fires.
        SwitchSubDialog(SubDIalogType.Garage);
        BaseSinglton<GuideEventManager>.Instance.InvokeAfterShowGarageHandle();
    }

    #endregion


}
