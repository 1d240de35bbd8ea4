/*
 * Confirms a vehicle property upgrade. ShowUpgradeInfo opens the window, stores the cost and a
 * callback, and sets the icon and hint for the property. On upgrade, saved money is checked
 * against the cost. If money is short, the callback is dropped, the window hides at once and the
 * recharge dialog opens. Otherwise the callback runs, the window animates out and a success sound
 * and message follow. A block canvas group stops raycasts during the out animation, and an event
 * at the end of that clip calls Hide.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 升级确认界面
/// </summary>
public class UpgradeMakeSureDialog : BaseDialog<UpgradeMakeSureDialog> 
{
    /// <summary>
    /// 升级逻辑回调
    /// </summary>
    public delegate void UpgradeLogicHandle();
    /// <summary>
    /// Set by ShowUpgradeInfo and cleared on either upgrade-button outcome, so it runs at most once
    /// per show; closing leaves it in place until the next ShowUpgradeInfo replaces it.
    /// </summary>
    private UpgradeLogicHandle _upgradeHandle;

    #region intial On AwakeInit 
    private const string ICON_POWER_PATH = "Icon/Image_Icon_Upgrade_1";
    private const string ICON_CONTROL_PATH = "Icon/Image_Icon_Upgrade_2";
    private const string ICON_DURBALE_PATH = "Icon/Image_Icon_Upgrade_3";

    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    /// <summary>
    /// 标题
    /// </summary>
    private Text _txtTitle;
    private Text _txtPropertyAddition;
    /// <summary>
    /// 属性更新图标
    /// </summary>
    private Image _iconProperty; 
    /// <summary>
    /// 提示
    /// </summary>
    private Text _txtInfo;
    private Text _txtCostTitle;
    private Text _txtCost;
    private Text _txtBtnUpgrade;
    private MultiImageButton _btnUpgrade;
    private Button _btnClose;

    private Animation _anim;
    private CanvasGroup _block;
    /// <summary>
    /// Only compared with SaveDataManager.Instance.Money; nothing in this class deducts it.
    /// </summary>
    private int _upgradeCost;

    #endregion


    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/TxtTitle/TxtTitle").GetTxt();
        _txtPropertyAddition = PanelTran.Find("Window/TxtAdd").GetTxt();
        _iconProperty  = PanelTran.Find("Window/ImgIcon").GetImg();
        _txtInfo       = PanelTran.Find("Window/TxtInfo").GetTxt();
        _txtCostTitle   = PanelTran.Find("Window/InfoPrice/TxtTitle").GetTxt();
        _txtCost   = PanelTran.Find("Window/InfoPrice/TxtValue").GetTxt();
        _txtBtnUpgrade = PanelTran.Find("Window/BtnUpgrade/TxtBtn").GetTxt();

        _btnUpgrade = PanelTran.Find("Window/BtnUpgrade").GetBtnWithMultiImage();
        _btnClose = PanelTran.Find("Window/BtnClose").GetBtn();
        _block = PanelTran.Find("Block").GetComponent<CanvasGroup>();

        _anim = PanelTran.GetComponent<Animation>();
        _btnUpgrade.onClick.AddListener(()=>OnBtnClick(_btnUpgrade));
        _btnClose.onClick.AddListener(()=>OnBtnClick(_btnClose));
        var loader = AnimationEventLoader.BuildBind(_anim, false);
        // Hides at time 1.0 of the out clip, so HideByAnim ends the window without calling Hide
        // itself.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1.0f, ()=>Hide());
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        // Clears the block that HideByAnim set during the last close, so the window takes clicks
        // again.
        _block.blocksRaycasts = false;
        _anim.Play(ANIM_NAME_IN);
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
        _txtTitle.text = LanguageManager.Instance.GetValue(1017001);
        _txtCostTitle.text = LanguageManager.Instance.GetValue(1017005);
        _txtBtnUpgrade.text = LanguageManager.Instance.GetValue(1017003);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        if(btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // Closes through the out animation; the block stops more clicks until the clip event
            // hides it.
            HideByAnim();
        }
        else if (btn == _btnUpgrade)
        {
            // Strictly less, so money equal to the cost goes ahead: money 500 and cost 500
            // upgrade.
            if(SaveDataManager.Instance.Money < _upgradeCost)
            {
                _upgradeHandle = null;
                // Hides at once, skipping the out animation, before the recharge dialog opens.
                Hide();
                RechargeDialog.Instance.ShowByAnim(RechargeDialog.ProductSort.Money, LanguageManager.Instance.GetValue(6003009), RechargeDialog.ShowFrom.MoneyNotEnough);
                return;
            }

            // With no callback nothing upgrades, but the window still closes and plays the success
            // sound and message.
            if (_upgradeHandle != null)
            {
                _upgradeHandle();
            }
            _upgradeHandle = null;
            HideByAnim();

            UISounds.Instance.PlaySound(UISounds.UISoundType.UpgradeSuccess);//播放声音
            //通知界面提示升级成功
            string PromptText = LanguageManager.Instance.GetValue(1027005);
            InformDialog.Instance.ShowInformOnly(PromptText, false);

        }
    }

    /// <summary>
    /// show操作
    /// </summary>
    /// <param name="propertyType">更新属性类型</param>
    /// <param name="cost">更新花费</param>
    /// <param name="propertyAddition">更新属性加成增加值，以string的形式</param>
    /// <param name="upgradeHandle">升级逻辑</param>
    public void ShowUpgradeInfo(VehiclePropertyType propertyType, int cost, string propertyAddition, UpgradeLogicHandle upgradeHandle)
    {
        // Shown first; the title, cost title and button texts come from AfterShow, the rest is
        // filled below.
        Show();
        _upgradeCost = cost;
        // Any other property type leaves the previous info text and icon in place.
        switch (propertyType)
        {
            case VehiclePropertyType.Power:
                _txtInfo.text = LanguageManager.Instance.GetValue(1017006);

                _iconProperty.sprite = UITools.LoadSprite(ICON_POWER_PATH);
                break;
            case VehiclePropertyType.Control:
                _txtInfo.text = LanguageManager.Instance.GetValue(1017007);
                _iconProperty.sprite = UITools.LoadSprite(ICON_CONTROL_PATH);
                break;
            case VehiclePropertyType.Durable:
                _txtInfo.text = LanguageManager.Instance.GetValue(1017008);
                _iconProperty.sprite = UITools.LoadSprite(ICON_DURBALE_PATH);
                break;
        }
        // Uses the stored cost, the same value the upgrade click checks against.
        _txtCost.text = LanguageManager.Instance.GetValueToFormat(1017004, new[]{_upgradeCost.ToString()});
        _txtPropertyAddition.text = propertyAddition;
        this._upgradeHandle = upgradeHandle;
    }

    private void HideByAnim()
    {
        // Raycasts are blocked for the whole out clip, so a second click cannot run the callback
        // again.
        _block.blocksRaycasts = true;
        _anim.Play(ANIM_NAME_OUT);
    }

}
