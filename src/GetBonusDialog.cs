/*
 * Shows bonus-reward notices one at a time from a first-in, first-out queue. Callers use
 * PaddingTips, which builds a BonusTips from either raw texts or a BounsTipsType preset, enqueues
 * it and, when the dialog isn't visible, shows the next tip at once. ShowNextTips dequeues into
 * _curBonusTips, copies its fields into the UI and starts a money effect. Closing or confirming
 * plays the out clip, whose bound event calls Hide and then ShowNextTips, so queued tips chain
 * until the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using NorroRia;

public class GetBonusDialog : BaseDialog<GetBonusDialog>
{
    /// <summary>
    /// Callback run when the player closes or confirms the shown tip; both buttons call it.
    /// </summary>
    public delegate void OnConfirmHandle();

    /// <summary>
    /// Read-only record of one queued tip: item name, icon path, shown count, two description
    /// texts, preset type and confirm callback.
    /// </summary>
    public class BonusTips
    {
        private string _itemName;
        private string _itemIconPath;
        private int _count;
        private string _centerDes;
        private string _des;
        private BounsTipsType _bounsTipsType;
        private OnConfirmHandle _confirmHandle;

        public BonusTips(string itemName, string itemIconPath, int count, string centerDes, string des, OnConfirmHandle handle = null)
        {
            _itemName = itemName;
            _itemIconPath = itemIconPath;
            _count = count;
            _centerDes = centerDes;
            _des = des;
            // Free-form tips are marked None.
            _bounsTipsType = BounsTipsType.None;

            _confirmHandle = handle;
        }

        public BonusTips(BounsTipsType tipsType, int count, OnConfirmHandle handle = null)
        {
            // Presets fill the name, icon and both texts; None and unlisted types leave those
            // fields null.
            switch (tipsType)
            {
                case BounsTipsType.None:
                    break;
                case BounsTipsType.FreeRewardMoney:
                    _itemName = UtilsTools.MoneyName;
                    _itemIconPath = UtilsTools.MoneyIconPath;
                    _centerDes = LanguageManager.Instance.GetValue(8001001);
                    _des = LanguageManager.Instance.GetValueToFormat(8002001, count.ToString());
                    break;
                case BounsTipsType.LevelFinishAdDoubleMoney:
                    _itemName = UtilsTools.MoneyName;
                    _itemIconPath = UtilsTools.MoneyIconPath;
                    _centerDes = LanguageManager.Instance.GetValue(8001002);
                    _des = LanguageManager.Instance.GetValueToFormat(8002002, count.ToString());
                    break;
                case BounsTipsType.RepairVehicle:
                    _itemName =UtilsTools.RepairName;
                    _itemIconPath = UtilsTools.RepairIconPath;
                    _centerDes = LanguageManager.Instance.GetValue(8001003);
                    _des = LanguageManager.Instance.GetValueToFormat(8002003, count.ToString());
                    // For RepairVehicle the description is formatted with the caller's count
                    // before count is replaced. So PaddingTips(RepairVehicle, 200) gives a
                    // description built from 200 and a Count of 100.
                    count = 100;
                    break;
                default:
                    break;
            }

            // Assigned after the switch so every preset, including None, keeps its type, count and
            // handler.
            _bounsTipsType = tipsType;
            _count = count;
            _confirmHandle = handle;
        }

        public string ItemName
        {
            get
            {
                return _itemName;
            }
        }

        public string ItemIconPath
        {
            get
            {
                return _itemIconPath;
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
        }

        public string CenterDes
        {
            get
            {
                return _centerDes;
            }
        }

        public string Des
        {
            get
            {
                return _des;
            }
        }

        public BounsTipsType BounsTipsType
        {
            get
            {
                return _bounsTipsType;
            }
        }

        public OnConfirmHandle ConfirmHandle
        {
            get
            {
                return _confirmHandle;
            }
        }
    }

    private OnConfirmHandle _confirmHandle;

    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    private Text _txtTitle;
    private Text _txtItemName;
    private Text _txtItemCount;
    private Text _txtTips;
    private Text _txtDes;
    private MultiImageButton _btnConfirm;
    private Text _txtBtnConfirm;
    private Button _btnClose;
    private Animation _anim;

    private Image _imgIcon;

    private BonusTips _curBonusTips;
    /// <summary>
    /// Pending tips in arrival order; a tip leaves the queue only in ShowNextTips.
    /// </summary>
    private Queue<BonusTips> _queueTips = new Queue<BonusTips>(); 

    private Transform _fxGetMoneyPos;
    /// <summary>
    /// Effect started for the current tip; AfterHide stops it and clears the reference.
    /// </summary>
    private FxObject _fxObjectGetMoney;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtItemName = PanelTran.Find("Window/InfoBonus/TxtTitle").GetComponent<Text>();
        _txtItemCount = PanelTran.Find("Window/InfoBonus/TxtValue").GetComponent<Text>();
        _txtTips = PanelTran.Find("Window/TxtContent").GetComponent<Text>();
        _txtDes = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();
        _btnConfirm = PanelTran.Find("Window/BtnConfirm").GetComponent<MultiImageButton>();
        _txtBtnConfirm = PanelTran.Find("Window/BtnConfirm/TxtBtn").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _anim = PanelTran.GetComponent<Animation>();

        _imgIcon = PanelTran.Find("Window/InfoBonus/ImgIcon").GetComponent<Image>();

        _fxGetMoneyPos = PanelTran.Find("UIEffect/GetMoneyFxPos");

        _btnConfirm.onClick.AddListener(() =>
        {
            OnBtnClick(_btnConfirm);
        });

        _btnClose.onClick.AddListener(() =>
        {
            OnBtnClick(_btnClose);
        });

        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim, false);
        // Binding OnAnimOutEnd to time 1 of the out clip is what advances the queue; without it,
        // tips after the first would never be shown.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, OnAnimOutEnd);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        // Each call replays the in clip and the money sound.
        PlayAnimIn();

        UISounds.Instance.PlaySound(UISounds.UISoundType.GetMoney);
    }

    public override void CanvasHideLogic()
    {
        if (_anim != null)
            _anim.Stop();
        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _txtTitle.text = LanguageManager.Instance.GetValue(1006001);
        _txtBtnConfirm.text = LanguageManager.Instance.GetValue(1006003);
    }

    public override void AfterHide()
    {
        base.AfterHide();

        if (_fxObjectGetMoney != null)
        {
            _fxObjectGetMoney.Stop();
            _fxObjectGetMoney = null;
        }
    }

    private void OnBtnClick(Button btn)
    {
        if (btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
            // The callback runs as soon as the out clip starts, before Hide and before the next
            // tip is dequeued, so it still belongs to the tip being closed.
            if (_confirmHandle != null)
            {
                _confirmHandle();
            }
        }
        else if (btn == _btnConfirm)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
            if (_confirmHandle != null)
            {
                _confirmHandle();
            }

        }
    }

    private void PlayAnimIn()
    { 
        _anim.Play(ANIM_NAME_IN);
    }

    public void HideByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
    }

    private void OnAnimOutEnd()
    {
        // Hide comes first so ShowNextTips can show the panel again for the next queued tip. With
        // an empty queue the dialog just stays hidden.
        Hide();
        ShowNextTips();
    }

    private void SetShowTips(string itemName, string itemIconPath, int count, string centerDes, string des, OnConfirmHandle handle = null)
    {
        _txtItemName.text = itemName;
        _imgIcon.sprite = UITools.LoadSprite(itemIconPath);
        // The count goes through a localized format string rather than being shown raw.
        _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1006004, count.ToString());
        _txtTips.text = centerDes;
        _txtDes.text = des;
        // Replaces the previous tip's callback, so a handler only fires for its own tip.
        _confirmHandle = handle;
    }

    private void SetShowTips(BonusTips bonusTips)
    {
        SetShowTips(bonusTips.ItemName, bonusTips.ItemIconPath, bonusTips.Count, bonusTips.CenterDes, bonusTips.Des, bonusTips.ConfirmHandle);
    }

    public void PaddingTips(string itemName, string itemIconPath, int count, string centerDes, string des, OnConfirmHandle handle = null)
    {
        BonusTips tips = new BonusTips(itemName, itemIconPath, count, centerDes, des, handle);
        _queueTips.Enqueue(tips);
        CheckTipsAndShow();
    }

    public void PaddingTips(BounsTipsType tipsType, int count, OnConfirmHandle handle = null)
    {
        BonusTips tips = new BonusTips(tipsType, count, handle);
        _queueTips.Enqueue(tips);
        CheckTipsAndShow();
    }

    private void CheckTipsAndShow()
    {
        // While a tip is visible the new one waits in the queue; OnAnimOutEnd picks it up after
        // the current tip closes.
        if (!_isVisible)
        {
            ShowNextTips();
        }
    }

    private void ShowNextTips()
    {
        if (_queueTips.Count > 0)
        {
            this.Show();
            _curBonusTips = _queueTips.Dequeue();
            SetShowTips(_curBonusTips);

            // If the in clip is still playing, the effect is delayed 0.5 s so it starts partway
            // into the clip. Otherwise it plays at once at the effect anchor.
            if (_anim.IsPlaying(ANIM_NAME_IN))
            {
                TimerManager.Instance.AddDelayInvoke(0.5f, () =>
                {
                    _fxObjectGetMoney = FxControlManager.Instance.PlayFx(2001001, _fxGetMoneyPos, Vector3.zero);
                });
            }
            else
            {
                _fxObjectGetMoney = FxControlManager.Instance.PlayFx(2001001, _fxGetMoneyPos, Vector3.zero);
            }
        }
    }
}
