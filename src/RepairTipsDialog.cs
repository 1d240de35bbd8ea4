/*
 * Shows a repair prompt for one vehicle and completes the repair either by paying in-game money or
 * by watching a video. ShowByAnim fills in the vehicle id and cost, Init routes every button into
 * OnBtnClick, and each successful path repairs through VehicleManager, calls the caller's optional
 * callback, then plays the out animation. The dialog is only actually hidden when an animation
 * event on that out clip calls Hide.
 */
using CitySimulation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RepairTipsDialog : BaseDialog<RepairTipsDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    public delegate void OnFinishRepairHandle();

    private OnFinishRepairHandle onFinishRepair;

    private Text _txtTitle;
    private Text _txtInfo;
    private Text _txtRepair;
    private Text _txtRepairMoney;

    private MultiImageButton _btnRepair;
    private LimitButton _btnWatchAd;

    private Button _btnClose;

    /// <summary>
    /// Cleared once the ad button's limit counter reaches zero, and nothing in this class sets it
    /// back to true, so from then on the ad button stays hidden and AfterShow skips its tracking
    /// event.
    /// </summary>
    private bool isAdShow = true;
    
    private int _vehicleId;
    private int _repairCost;
    private Animation _anim;

    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtInfo = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();
        _txtRepair = PanelTran.Find("Window/BtnLayout/BtnRepair/TxtBtn").GetComponent<Text>();
        _txtRepairMoney = PanelTran.Find("Window/BtnLayout/BtnRepair/TxtMoney").GetComponent<Text>();

        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();
        _btnRepair = PanelTran.Find("Window/BtnLayout/BtnRepair").GetComponent<MultiImageButton>();
        _btnWatchAd = PanelTran.Find("Window/BtnLayout/BtnWatchAd").GetComponent<LimitButton>();
        // Subscribed once here, so the ad button can hide itself and stop tracking as soon as its
        // count runs out.
        _btnWatchAd.OnCountZeroEvent+=LimitButtonCountZero;
        _btnWatchAd.SetButtonType(LimitButton.LimitButtonType.RepairVehicle);

        _anim = this.PanelTran.GetComponent<Animation>();

        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });
        _btnRepair.onClick.AddListener(() => { OnBtnClick(_btnRepair); });
        _btnWatchAd.LimitClick(() => { OnBtnClick(_btnWatchAd); });

        // HideByAnim only starts the out clip; this event on that clip is what calls Hide, so
        // without it the window would stay visible after the animation ends.
        var animEvent = AnimationEventLoader.BuildBind(_anim);
        animEvent.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, Hide);
        
    }

    /// <summary>
    /// Raised by the ad button when its remaining count reaches zero.
    /// </summary>
    private void LimitButtonCountZero()
    {
        _btnWatchAd.gameObject.SetActive(false);
        isAdShow = false;
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_IN);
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
        _txtTitle.text = LanguageManager.Instance.GetValue(3001002);
        _txtInfo.text =  LanguageManager.Instance.GetValue(1011014);
        _txtRepair.text = LanguageManager.Instance.GetValue(3001003);
        _btnWatchAd.SetText = LanguageManager.Instance.GetValue(1009005);
        if (isAdShow)
        {
            AlneNorAdManager.Instance.TrackEvent("EVENT_TOKEN_1");
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        Debug.Log("click");
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
        if (btn == _btnClose)
        {
            HideByAnim();
        }
        else if (btn == _btnRepair)
        {
            // Example: a cost of 500 with 300 money opens the recharge dialog and returns before
            // anything is charged or repaired; a cost equal to the balance passes this check.
            if (_repairCost > SaveDataManager.Instance.Money)
            {
                BaseDialog<RechargeDialog>.Instance.ShowByAnim(RechargeDialog.ProductSort.Money,LanguageManager.Instance.GetValue(6003009),RechargeDialog.ShowFrom.MoneyNotEnough);
                return;
            }
            
            AlneNorAdManager.Instance.TrackEvent("EVENT_TOKEN_2");
            AlneNorAdManager.Instance.TrackEvent("EVENT_TOKEN_3", true);
            
            // Money is deducted before the repair and the callback run, and only after the balance
            // check above has passed.
            SaveDataManager.Instance.CutMoney(_repairCost);
            VehicleManager.Instance.RepairVehicle(_vehicleId);
            if (onFinishRepair != null)
            {
                onFinishRepair();
            }
            HideByAnim();
            
        }
        else if (btn == _btnWatchAd)
        {
            Debug.Log("repair");
            // This path charges no money, and the repair, the callback and the close request all
            // happen only inside the video callback.
            AlneNorAdManager.Instance.ShowVideo("video", (value) =>
            {
                VehicleManager.Instance.RepairVehicle(_vehicleId);
                if (onFinishRepair != null)
                {
                    onFinishRepair();
                }
                HideByAnim();
            });
        }
    }

    /// <summary>
    /// The callback replaces any earlier one, so passing null clears it. With isInGame true,
    /// VehicleId is ignored and both the id and the cost come from VehicleManager's current
    /// vehicle; otherwise the cost is read from the save data for the given id.
    /// </summary>
    public void ShowByAnim(int VehicleId,bool isInGame =false,OnFinishRepairHandle onFinishRepair=null)
    {
        this.Show();
        this.onFinishRepair = onFinishRepair;
        if (!isInGame)
        {
            _vehicleId = VehicleId;
            _repairCost = SaveDataManager.Instance.GetRepairCost(VehicleId);
            _txtRepairMoney.text = _repairCost.ToString();
        }
        else
        {
            _vehicleId = VehicleManager.Instance.CurVehicleData.VehicleId;
            _repairCost = VehicleManager.Instance.CurVehicleImpact.GetRepairCostInGame();
            _txtRepairMoney.text = _repairCost.ToString();
        }
        _anim.Play(ANIM_NAME_IN);
    }

    /// <summary>
    /// Only starts the out animation; Hide runs later through the event bound in Init.
    /// </summary>
    public void HideByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
    }
}
