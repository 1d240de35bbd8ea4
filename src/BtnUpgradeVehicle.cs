/*
 * Drives one upgrade row of the vehicle screen, tied to the single vehicle property chosen at
 * construction. The constructor finds the row's texts, level cell container and upgrade button
 * under the given root, and routes button clicks to UpgradeVehicle. A caller passes a VehicleInfo
 * into the public SetBtnShow, which picks that property's level, value and next-level bonus, sets
 * the row state, fills the texts and resizes the level cells to the maximum level. UpgradeVehicle
 * reads the state and the VehicleInfo stored by that call, charges the cost, asks VehicleManager
 * to upgrade, and then raises UpGradeSuccessEvent so the owner can refresh the row.
 */
using System;
using System.Collections.Generic;
using CitySimulation;
using UnityEngine;
using UnityEngine.UI;

public class BtnUpgradeVehicle
{
    private const string ANIM_GUIDE_UPDATE_POWER = "Guide_Upgrade_Power";
    private const string ANIM_GUIDE_UPDATE_CONTROL = "Guide_Upgrade_Control";
    private const string ANIM_GUIDE_UPDATE_DURABLE = "Guide_Upgrade_Durable";

    public delegate void UpgradeSuccessHandle();
    /// <summary>
    /// Raised after the money is deducted and the upgrade request is made, so handlers that re-read
    /// the vehicle data see the new level; GarageSubDialog uses it to rebuild the row through
    /// SetBtnShow.
    /// </summary>
    public event UpgradeSuccessHandle UpGradeSuccessEvent;

    public Transform RootTrans { get => _root; }

    private Transform _root;
    private Text _txtPropertyValue;

    private Text _txtNextLvPropertyAdd;
    private GameObject _tipsUpgrade;
    private MultiImageButton _btnUpgrade;


    private int _curLv;
    private int _maxLv;
    private Transform _levelLatticeItemContent;

    private List<LevelLatticeItem> _listLevelLatticeItems = new List<LevelLatticeItem>();
    private VehiclePropertyType _vehiclePropertyType;

    /// <summary>
    /// Set only by SetBtnShow(VehicleInfo). Until that first call it holds the enum default
    /// VehicleUnOwn, so UpgradeVehicle logs and returns early.
    /// </summary>
    private BtnState _btnState;
    private static Color _colorIconUpLvDisVisble = new Color(1, 1, 1, 0.29411766f);
    private static Color _colorIconUpLvVisble = Color.white;

    private static Color _normalPropertyColor = Color.white;
    /// <summary>
    /// Tint for the property value once the row reaches its last level; every other state resets
    /// the text to _normalPropertyColor.
    /// </summary>
    private static Color _maxPropertyColor = new Color(1, 0.5803922f, 0f, 1);

    VehicleInfo _vehicleInfo;

    Text _txtUpdateCost;
    private enum BtnState
    {
        VehicleUnOwn,
        OwnUnderMaxLv,
        OwnReachMaxLv
    }

    public BtnUpgradeVehicle(Transform root, VehiclePropertyType vehiclePropertyType)
    {
        this._root = root;
        this._vehiclePropertyType = vehiclePropertyType;
        Init();
    }

    /// <summary>
    /// Looks up the Animation component on the root at each call, so the root must carry one. A
    /// property outside the three cases plays nothing, and StopAnim mirrors this.
    /// </summary>
    public void PlayAnim()
    {
        switch (_vehiclePropertyType)
        {
            case VehiclePropertyType.Power:
            _root.GetComponent<Animation>().Play(ANIM_GUIDE_UPDATE_POWER);
            break;

            case VehiclePropertyType.Control:
            _root.GetComponent<Animation>().Play(ANIM_GUIDE_UPDATE_CONTROL);
            break;

            case VehiclePropertyType.Durable:
            _root.GetComponent<Animation>().Play(ANIM_GUIDE_UPDATE_DURABLE);
            break;
        }
    }
    public void StopAnim()
    {
        switch (_vehiclePropertyType)
        {
            case VehiclePropertyType.Power:
            _root.GetComponent<Animation>().Stop(ANIM_GUIDE_UPDATE_POWER);
            break;

            case VehiclePropertyType.Control:
            _root.GetComponent<Animation>().Stop(ANIM_GUIDE_UPDATE_CONTROL);
            break;

            case VehiclePropertyType.Durable:
            _root.GetComponent<Animation>().Stop(ANIM_GUIDE_UPDATE_DURABLE);
            break;
        }
    }

    /// <summary>
    /// Child paths are fixed relative to the root, so every row prefab must share this layout. A
    /// missing child makes Find return null, and the GetComponent call on it then throws.
    /// </summary>
    private void Init()
    {
        _txtPropertyValue = _root.Find("TxtValue").GetComponent<Text>();
        _txtNextLvPropertyAdd = _root.Find("TxtValue/TxtUpgrade").GetComponent<Text>();
        _tipsUpgrade = _root.Find("UpgradeTips").gameObject;
        _levelLatticeItemContent = _root.Find("LevelLatticeList");
        _btnUpgrade = _root.Find("BtnUpgrade").GetComponent<MultiImageButton>();
        _txtUpdateCost = _root.Find("BtnUpgrade/Money/Value").GetComponent<Text>();
        _btnUpgrade.onClick.AddListener(UpgradeVehicle);
    }

    /// <summary>
    /// The first flag chooses how the button is changed: true shows or hides the whole button
    /// through SetActive, while false keeps it visible and only toggles interactable. The second
    /// flag is the value applied.
    /// </summary>
    public void SetBtnShow(bool HideOrTransparent, bool OpenOrClose)
    {
        if (HideOrTransparent)
        {
            _btnUpgrade.gameObject.SetActive(OpenOrClose);
        }
        else
        {
            _btnUpgrade.interactable = OpenOrClose;
        }

    }

    /// <summary>
    /// Fills the texts and syncs the level cells. It reads _vehicleInfo for the cost text, so it
    /// must run after the public overload has stored the VehicleInfo.
    /// </summary>
    private void SetBtnShow(string propertyValue, string propertyTitle, string nextLvAdd, int curLv, int maxLv)
    {
        this._txtPropertyValue.text = propertyValue;
        this._txtNextLvPropertyAdd.text = nextLvAdd;
        this._txtUpdateCost.text = GetUpgradeCost(_vehiclePropertyType).ToString();
        // Cells are reused across refreshes. The list grows by the shortfall or is trimmed from
        // the end, so its count ends equal to maxLv.
        if (_listLevelLatticeItems.Count < maxLv)
        {
            int count = maxLv - _listLevelLatticeItems.Count;
            for (int i = 0; i < count; i++)
            {
                LevelLatticeItem levelLatticeItem = new LevelLatticeItem(UIComType.LevelLattic, this._levelLatticeItemContent);
                _listLevelLatticeItems.Add(levelLatticeItem);
            }
        }
        else
        {
            // For example, 7 cells and maxLv 5 give removeCount 2, so indices 6 and 5 are recycled
            // and removed, leaving 0 to 4. When the count already equals maxLv, the loop range is
            // empty.
            int removeCount = _listLevelLatticeItems.Count - maxLv;
            int beginsIdx = _listLevelLatticeItems.Count - 1;
            int endIdx = _listLevelLatticeItems.Count - removeCount;
            for (int i = beginsIdx; i >= endIdx; i--)
            {
                _listLevelLatticeItems[i].Recycle();
                _listLevelLatticeItems.Remove(_listLevelLatticeItems[i]);
            }
        }
        // curLv is treated as a zero-based index. With curLv 2, cells 0, 1 and 2 get SetCom(true)
        // and the rest get false.
        for (int i = 0; i < _listLevelLatticeItems.Count; i++)
        {
            if (i <= curLv)
            {
                _listLevelLatticeItems[i].SetCom(true);
            }
            else
            {
                _listLevelLatticeItems[i].SetCom(false);
            }
            _listLevelLatticeItems[i].SetVisble(true);
        }
    }

    public void SetBtnShow(VehicleInfo vehicleInfo)
    {
        this._vehicleInfo = vehicleInfo;


        string propertyTitle = string.Empty;
        int curlv = 0;
        int maxLv = this._vehicleInfo.MaxLv;
        int curValue = 0;
        int nextLvAdd = 0;

        switch (_vehiclePropertyType)
        {
            case VehiclePropertyType.Power:
            propertyTitle = LanguageManager.Instance.GetValue(1011001);
            curlv = this._vehicleInfo.PowerLv;
            curValue = this._vehicleInfo.CurPowerPreviewValue;
            nextLvAdd = this._vehicleInfo.NextPowerLvAddition;
            break;

            case VehiclePropertyType.Control:
            propertyTitle = LanguageManager.Instance.GetValue(1011002);
            curlv = this._vehicleInfo.ControlLv;
            curValue = this._vehicleInfo.CurControlPreviewValue;
            nextLvAdd = this._vehicleInfo.NextControlLvAddition;
            break;

            case VehiclePropertyType.Durable:
            propertyTitle = LanguageManager.Instance.GetValue(1011003);
            curlv = this._vehicleInfo.DurableLv;
            curValue = this._vehicleInfo.CurDurablePreviewValue;
            nextLvAdd = this._vehicleInfo.NextDurableLvAddition;
            break;
        }

        if (this._vehicleInfo.IsOwn)
        {
            // The last level is index maxLv - 1. With maxLv 5, a curlv of 4 already counts as
            // maxed, which matches the cell loop above, where curLv 4 lights all five cells.
            if (curlv >= maxLv - 1)//说明已经在达到了最大等级的状态了
            {
                _btnState = BtnState.OwnReachMaxLv;
            }
            else//在车库中的，但未达到最大等级的
            {
                _btnState = BtnState.OwnUnderMaxLv;
            }
        }
        else
        {
            _btnState = BtnState.VehicleUnOwn;
        }

        // The button is re-shown on every refresh because the maxed state hides it. Without this
        // step, a row would stay hidden after switching to a vehicle that can still level up.
        this._btnUpgrade.gameObject.SetActive(true);
        switch (_btnState)
        {
            case BtnState.VehicleUnOwn://未拥有的此车
            SetBtnShow(curValue.ToString(), propertyTitle, string.Empty, curlv, maxLv);
            _tipsUpgrade.SetActive(false);
            this._btnUpgrade.interactable = false;
            this._txtPropertyValue.color = _normalPropertyColor;
            break;
            case BtnState.OwnUnderMaxLv://拥有的，但未达到最大等级
            string strNextLvAdd = LanguageManager.Instance.GetValueToFormat(1011010, nextLvAdd.ToString());//成功升级将增加{0}
            SetBtnShow(curValue.ToString(), propertyTitle, strNextLvAdd, curlv, maxLv);
            // Affordability only decides the tip and the interactable state here; UpgradeVehicle
            // checks the money again on its own.
            if (CanUpgrade())
            {
                _tipsUpgrade.SetActive(true);
                this._btnUpgrade.gameObject.SetActive(true);
                this._btnUpgrade.interactable = true;
            }
            else
            {
                _tipsUpgrade.SetActive(false);
                this._btnUpgrade.interactable = false;
            }
            this._txtPropertyValue.color = _normalPropertyColor;
            break;
            case BtnState.OwnReachMaxLv://达到最大等级
            SetBtnShow(curValue.ToString(), propertyTitle, string.Empty, curlv, maxLv);
            _tipsUpgrade.SetActive(false);
            this._btnUpgrade.gameObject.SetActive(false);
            this._txtPropertyValue.color = _maxPropertyColor;
            break;
        }
    }



    /// <summary>
    /// Returns the next-level cost of this property from the stored VehicleInfo; a property outside
    /// the three cases costs 0.
    /// </summary>
    private int GetUpgradeCost(VehiclePropertyType propertyType)
    {
        switch (propertyType)
        {
            case VehiclePropertyType.Power:
            return _vehicleInfo.NextUpGradePowerLvCost();

            case VehiclePropertyType.Control:
            return _vehicleInfo.NextUpGradeControlLvCost();

            case VehiclePropertyType.Durable:
            return _vehicleInfo.NextUpGradeDurableLvCost();
        }
        return 0;
    }

    private bool CanUpgrade()
    {
        int curMoney = SaveDataManager.Instance.Money;
        int needMoney = GetUpgradeCost(_vehiclePropertyType);
        // Equal amounts count as enough: 100 money against a cost of 100 returns true.
        return curMoney >= needMoney ? true : false;
    }

    /// <summary>
    /// This method is public and can run without a click, so it re-validates the state and the
    /// money itself. Money is cut before the upgrade request, and the success event fires last.
    /// </summary>
    public void UpgradeVehicle()
    {
        if (_btnState != BtnState.OwnUnderMaxLv)
        {
            Debug.Log("不满足升级条件状态");
            return;
        }
        int needMoney = GetUpgradeCost(_vehiclePropertyType);
        int curMoney = SaveDataManager.Instance.Money;

        if (curMoney < needMoney)//money不足
        {
            // On a shortfall, the recharge dialog opens and the money and level stay untouched.
            BaseDialog<RechargeDialog>.Instance.ShowByAnim(RechargeDialog.ProductSort.Money
           , LanguageManager.Instance.GetValue(6003009)
           , RechargeDialog.ShowFrom.MoneyNotEnough);
            return;
        }
        AlneNorAdManager.Instance.TrackEvent("<EVENT_TOKEN_A>", false);
        AlneNorAdManager.Instance.TrackEvent("<EVENT_TOKEN_B>", true);
        SaveDataManager.Instance.CutMoney(needMoney);
        BaseSinglton<VehicleManager>.Instance.UpGradeVehicle(_vehicleInfo.Id, _vehiclePropertyType);
        if (UpGradeSuccessEvent != null)
        {
            UpGradeSuccessEvent.Invoke();
        }
    }
}
