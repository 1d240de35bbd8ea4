/*
 * Store dialog with a money tab and an energy tab of purchasable items. Init builds one
 * RechargeItem for each product whose sort is Money or Energy and parents it under that tab's
 * list. Products of any other sort get no item. ShowByAnim records where the store was opened
 * from, shows the panel, sets the title, selects a tab and plays the intro. AfterShow relabels the
 * panel, shows every item and sends tracking events that depend on the opening source. Closing
 * plays the out animation, whose event hides the panel and then runs an optional callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RechargeDialog : BaseDialog<RechargeDialog>
{
    /// <summary>
    /// These values are compared against each product's integer ProductSort, so they must match the
    /// numbers in the recharge data.
    /// </summary>
    public enum ProductSort
    {
        Money = 1,
        Energy = 2,
        NoAds = 3,
    }
    public enum ShowFrom
    {
        Store = 0,
        EnergyNotEnough = 1,
        MoneyNotEnough = 2,
    }

    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";
    private const string ANIM_MONEY_IN = "UI_Money_In";

    private OnAnimEventHandle _hideAnimEndHandle;

    private Text _txtTitle;
    private Text _txtInfo;

    private Button _btnClose;

    private MultiImageButton _btnMoney;
    private Text _txtMoney;
    private Transform _transMoneyLight;

    private MultiImageButton _btnEnergy;
    private Text _txtEnergy;
    private Transform _transEnergyLight;

    private Animation _anim;

    private Transform _rechargeMoneyContent;
    private Transform _rechargeEnergyContent;
    private ScrollRect _rechargeItemScrollRect;
    private List<RechargeItem> _rechargeItemsList;

    private ShowFrom _showFrom;

    /// <summary>
    /// RGBA components; only the first three are read, because the three-argument Color constructor
    /// sets alpha to 1. The grey is 81/255, about 0.318 per channel.
    /// </summary>
    private static float[] White_Color = {1, 1, 1, 1};
    private static float[] Grey_Color = { 81/255f, 81 / 255f, 81 / 255f, 1};

    /// <summary>
    /// Stays true until AdIsUseUp is called, and gates only the Store and MoneyNotEnough tracking
    /// events.
    /// </summary>
    private bool isMoneyAdShow = true;

    public override void Init()
    {
        base.Init();
        _rechargeItemsList = new List<RechargeItem>();
        _rechargeMoneyContent = PanelTran.Find("Window/RechargeScrollRect/Viewport/RechargeMoneyList");
        _rechargeEnergyContent = PanelTran.Find("Window/RechargeScrollRect/Viewport/RechargeEnergyList");
        _rechargeItemScrollRect = PanelTran.Find("Window/RechargeScrollRect").GetComponent<ScrollRect>();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _btnMoney = PanelTran.Find("Window/PageSwitch/BtnMoney").GetComponent<MultiImageButton>();
        _txtMoney = PanelTran.Find("Window/PageSwitch/BtnMoney/BtnTxt").GetComponent<Text>();
        _transMoneyLight = PanelTran.Find("Window/PageSwitch/BtnMoney/UILight");

        _btnEnergy = PanelTran.Find("Window/PageSwitch/BtnEnergy").GetComponent<MultiImageButton>();
        _txtEnergy = PanelTran.Find("Window/PageSwitch/BtnEnergy/BtnTxt").GetComponent<Text>();
        _transEnergyLight = PanelTran.Find("Window/PageSwitch/BtnEnergy/UILight");

        _anim = PanelTran.GetComponent<Animation>();

        AnimationEventLoader animInstance = AnimationEventLoader.BuildBind(_anim, false);
        animInstance.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnAnimOutEnd);

        List<AlneNorProduct> alnenorRechargeList = ContentManager.Instance.DataToList<AlneNorProduct>(ContentManager.Instance.DicAlneNorRechargeContents);
        for (int i = 0; i < alnenorRechargeList.Count; i++)
        {
            if (alnenorRechargeList[i].ProductSort == (int)ProductSort.Money)
            {
                // The item's parent transform decides which tab it appears in. Every item also
                // goes into _rechargeItemsList so AfterShow can show them all.
                RechargeItem item = new RechargeItem(UIComType.RechargeItem, _rechargeMoneyContent);
                item.AlneNorSetRechargeContent = alnenorRechargeList[i];
                item.SetCom();
                _rechargeItemsList.Add(item);
            }
            else if (alnenorRechargeList[i].ProductSort == (int)ProductSort.Energy)
            {
                RechargeItem item = new RechargeItem(UIComType.RechargeItem, _rechargeEnergyContent);
                item.AlneNorSetRechargeContent = alnenorRechargeList[i];
                item.SetCom();
                _rechargeItemsList.Add(item);
            }
        }

        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });
        _btnMoney.onClick.AddListener(() => { OnBtnClick(_btnMoney); });
        _btnEnergy.onClick.AddListener(() => { OnBtnClick(_btnEnergy); });
    }

    public override void AfterShow()
    {
        base.AfterShow();

        _txtTitle.text = LanguageManager.Instance.GetValue(6003002);
        _txtEnergy.text = LanguageManager.Instance.GetValue(6003008);
        _txtMoney.text = LanguageManager.Instance.GetValue(6003012);
        // Items are shown on every display, not only once in Init.
        foreach (RechargeItem item in _rechargeItemsList)
        {
            item.Show();
        }

        if (isMoneyAdShow)
        {
            switch (_showFrom)
            {
                case ShowFrom.Store:
                    AlneNorAdManager.Instance.TrackEvent("tr6pt6");
                    break;
                case ShowFrom.MoneyNotEnough:
                    AlneNorAdManager.Instance.TrackEvent("skx9ye");
                    break;
                default:
                    break;
            }
        }

        // The EnergyNotEnough event is sent whether or not isMoneyAdShow is set.
        if (_showFrom == ShowFrom.EnergyNotEnough)
        {
            AlneNorAdManager.Instance.TrackEvent("drkcn8");
        }
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        Debug.Log("btn");
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
        if (btn == _btnClose)
        {
            HideByAnim();
        }
        else if(btn == _btnMoney)
        {
            SetRechargeMoneyShow(true);
        }
        else if(btn == _btnEnergy)
        {
            SetRechargeMoneyShow(false);
        }
    }

    //界面在动画中显示，指定开启的页签
    public void ShowByAnim(ProductSort product, string title, ShowFrom showFrom = ShowFrom.MoneyNotEnough)
    {
        // The source must be stored before Show so that AfterShow's tracking reads the new value.
        // The default is MoneyNotEnough when no source is given.
        _showFrom = showFrom;
        Show();
        // Set after Show, replacing whatever title text is already present. A ProductSort other
        // than Money or Energy leaves the current tab unchanged.
        _txtTitle.text = title;
        if (product == ProductSort.Money)
        {
            SetRechargeMoneyShow(true);
        }
        else if(product == ProductSort.Energy){
            SetRechargeMoneyShow(false);
        }
        _anim.Play(ANIM_NAME_IN);
    }

    public void AdIsUseUp()
    {
        isMoneyAdShow = false;
    }

    //设置钱和点数的显示状态
    void SetRechargeMoneyShow(bool isMoney)
    {
        //判断条件进来直接返回
        if (_rechargeMoneyContent.gameObject.activeSelf == isMoney) { return; }

        //指定ScrollRect缓存
        if (isMoney) { _rechargeItemScrollRect.content = _rechargeMoneyContent as RectTransform; }
        else { _rechargeItemScrollRect.content = _rechargeEnergyContent as RectTransform; }

        SetTextColor(isMoney);

        _rechargeMoneyContent.gameObject.SetActive(isMoney);
        _rechargeEnergyContent.gameObject.SetActive(!isMoney);
        _transMoneyLight.gameObject.SetActive(isMoney);
        _transEnergyLight.gameObject.SetActive(!isMoney);
    }

    void SetTextColor(bool isMoney)
    {
        if (isMoney)
        {
            _txtMoney.color = new Color(White_Color[0], White_Color[1], White_Color[2]);
            _txtEnergy.color = new Color(Grey_Color[0], Grey_Color[1], Grey_Color[2]);
        }
        else {
            _txtEnergy.color = new Color(White_Color[0], White_Color[1], White_Color[2]);
            _txtMoney.color = new Color(Grey_Color[0], Grey_Color[1], Grey_Color[2]);
        }
    }

    //播放退出动画
    public void HideByAnim(OnAnimEventHandle hideAnimEndHandle = null)
    {
        // Overwrites any earlier handler. The close button passes none, which clears a handler set
        // by a previous call.
        _hideAnimEndHandle = hideAnimEndHandle;
        _anim.Play(ANIM_NAME_OUT);
    }

    //响应退出动画结束
    public void OnAnimOutEnd()
    {
        // The panel is hidden before the handler runs, so the handler can open another dialog on
        // top of a closed store.
        Hide();
        if(_hideAnimEndHandle != null)
        {
            _hideAnimEndHandle();
        }
    }

    public delegate void OnAnimEventHandle();
}
