/*
 * Drives one row of the recharge shop. Init resolves the child widgets under ComTran once. A
 * caller then assigns the product through AlneNorSetRechargeContent before SetCom fills the row
 * from it. A product shows either a priced purchase panel (Expend) or a free panel (Free), whose
 * LimitButton plays a video and grants money or energy depending on ProductSort. Clicks from both
 * buttons go to OnClickBtn, and Show re-applies the localized labels; when the free button's count
 * reaches zero, the row hides itself and notifies RechargeDialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 充值Item
/// </summary>
public class RechargeItem : BaseComponet
{
    private Text _txtPrice;//钻石价格
    private Text _txtOldPrice;//老价格
    private Text _txtBtnBuy;
    private Text _txtGoodsCount;

    private MultiImageButton _btnBuy;

    private Text _txtBtnFreeGet;
    private LimitButton _btnFreeGet;
    private Text _txtFreeGet;

    private Transform _transExpend;
    private Transform _transFreeGet;

    private Image _imgHot;
    private Text _txtHot;

    private Image _imgMoney;
    private Image _imgEnergy;

    private RechargeContent _rechargeContent;
    private AlneNorProduct _alneNorRechargeContent;

    public RechargeItem(UIComType type, Transform father) : base(type, father)
    {
    }

    public override void Init()
    {
        base.Init();
        // Every Find below assumes the named child exists; a renamed or missing child makes Find
        // return null and Init throw on GetComponent.
        _transExpend = ComTran.Find("Expend");
        _txtPrice = _transExpend.Find("TxtPrice").GetComponent<Text>();
        _txtOldPrice = _transExpend.Find("TxtPrice/TxtOldPrice").GetComponent<Text>();

        _txtGoodsCount = _transExpend.Find("TxtValue").GetComponent<Text>();
        _txtBtnBuy = _transExpend.Find("BtnBuy/TxtBtn").GetComponent<Text>();

        _btnBuy = _transExpend.Find("BtnBuy").GetComponent<MultiImageButton>();
        // The delegate passes the button itself, so one handler can tell the two buttons apart by
        // reference.
        _btnBuy.onClick.AddListener(delegate
        {
            OnClickBtn(_btnBuy);
        });

        _transFreeGet = ComTran.Find("Free");
        _txtFreeGet = _transFreeGet.Find("TxtInfo").GetComponent<Text>();
        _btnFreeGet = _transFreeGet.Find("BtnFreeGet").GetComponent<LimitButton>();
        // Subscribed once in Init rather than in SetCom, so refreshing the row repeatedly does not
        // stack this handler.
        _btnFreeGet.OnCountZeroEvent += OnCountZero;

        _imgHot = ComTran.Find("UIHot").GetComponent<Image>();
        _txtHot = ComTran.Find("UIHot/TxtInfo").GetComponent<Text>();

        _imgMoney = ComTran.Find("ImgMoney").GetComponent<Image>();
        _imgEnergy = ComTran.Find("ImgEnergy").GetComponent<Image>();
    }

    /// <summary>
    /// 广告次数用完
    /// </summary>
    void OnCountZero()
    {
        // Hides the whole row first, then lets RechargeDialog react to the exhausted free uses.
        ComGo.SetActive(false);
        BaseDialog<RechargeDialog>.Instance.AdIsUseUp();

    }

    public override void SetCom()
    {
        base.SetCom();
        // Requires AlneNorSetRechargeContent to have been assigned first; otherwise the row keeps
        // its previous look and only a log line is written.
        if (_alneNorRechargeContent != null)
        {
            #region 充值显示初始化
            // ProductSort picks the icon and free-button mode: 1 shows the money icon with a
            // RechargeMoney limit type, and 2 shows the energy icon with NoLimit; any other value
            // leaves icons and button untouched.
            if (_alneNorRechargeContent.ProductSort == 1)
            {
                _imgMoney.gameObject.SetActive(true);
                _imgEnergy.gameObject.SetActive(false);
                if (_alneNorRechargeContent.IsFree)
                {
                    _btnFreeGet.SetButtonType(LimitButton.LimitButtonType.RechargeMoney);
                    // The free button's action is registered through LimitClick and is routed to
                    // OnClickBtn, the same as the buy button.
                    _btnFreeGet.LimitClick(delegate
                    {
                        OnClickBtn(_btnFreeGet);
                    });
                    _btnFreeGet.SetText = LanguageManager.Instance.GetValue(1028005);
                }
            }
            else if (_alneNorRechargeContent.ProductSort == 2)
            {
                _imgMoney.gameObject.SetActive(false);
                _imgEnergy.gameObject.SetActive(true);

                if (_alneNorRechargeContent.IsFree)
                {
                    _btnFreeGet.SetButtonType(LimitButton.LimitButtonType.NoLimit);
                    _btnFreeGet.LimitClick(delegate
                    {
                        OnClickBtn(_btnFreeGet);
                    });
                    _btnFreeGet.SetText = LanguageManager.Instance.GetValue(1028006);
                }
            }

            if (_alneNorRechargeContent.IsHot)
            {
                _imgHot.gameObject.SetActive(true);
                _txtHot.text = LanguageManager.Instance.GetValue(6003013);
            }
            else
            {
                _imgHot.gameObject.SetActive(false);
            }

            // IsFree switches between the two panels, so the price and count texts are filled only
            // for paid products.
            if (_alneNorRechargeContent.IsFree)
            {
                _transExpend.gameObject.SetActive(false);
                _transFreeGet.gameObject.SetActive(true);
                _txtFreeGet.text = LanguageManager.Instance.GetValue(6003011);
            }
            else
            {
                _transExpend.gameObject.SetActive(true);
                _transFreeGet.gameObject.SetActive(false);

                // Price is shown with a dollar prefix, e.g. a Price of 0.99 gives "$0.99";
                // OldPrice is concatenated using its own default string form.
                _txtPrice.text = "$" + _alneNorRechargeContent.Price.ToString();
                _txtOldPrice.text = "$" + _alneNorRechargeContent.OldPrice;
                _txtBtnBuy.text = LanguageManager.Instance.GetValue(6003001);
                _txtGoodsCount.text = _alneNorRechargeContent.Count.ToString();
            }
            #endregion

        }
        else
        {
            Debug.Log("AlneNor set rechargecontent first");
        }

    }

    /// <summary>
    /// 刷新多语言
    /// </summary>
    public void Show()
    {
        // Labels on both panels are refreshed without checking IsFree, and ProductSort is read
        // from the product, so a product must be assigned before Show is called.
        _txtHot.text = LanguageManager.Instance.GetValue(6003013);
        _txtBtnBuy.text = LanguageManager.Instance.GetValue(6003001);
        _txtFreeGet.text = LanguageManager.Instance.GetValue(6003011);

        if (_alneNorRechargeContent.ProductSort == 1)
        {
            _btnFreeGet.SetText = LanguageManager.Instance.GetValue(1028005);
        }
        else if (_alneNorRechargeContent.ProductSort == 2)
        {
            _btnFreeGet.SetText = LanguageManager.Instance.GetValue(1028006);
        }
    }

    /// <summary>
    /// 回收
    /// </summary>
    public override void Recycle()
    {
        base.Recycle();
    }

    /// <summary>
    /// Both buttons arrive here; the comparison is by reference against the fields resolved in
    /// Init.
    /// </summary>
    void OnClickBtn(Button button)
    {
        if (button == _btnBuy)
        {
            if (_alneNorRechargeContent != null)
            {
                // For paid products this method grants nothing itself; it only passes the product
                // Id on.
                AlneNorAdManager.Instance.InPurchasing(_alneNorRechargeContent.Id);
            }
        }
        else if (button == _btnFreeGet)
        {
            // The reward is granted inside the video callback, and its value argument is not
            // inspected, so the grant happens whenever the callback runs.
            AlneNorAdManager.Instance.ShowVideo("video", (value) =>
            {
                if (_alneNorRechargeContent.ProductSort == 1)
                {
                    // Fixed rewards: a money product adds 200 money and an energy product adds 1
                    // energy, and both show the same 3-second notice.
                    SaveDataManager.Instance.AddMoney(200);
                    BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(8002005), false, 3.0f);
                }
                else if (_alneNorRechargeContent.ProductSort == 2)
                {
                    SaveDataManager.Instance.AddEnergy(1, false);
                    BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(8002005), false, 3.0f);
                }
            });
        }
    }

    #region 获取充值内容
    public RechargeContent SetRechargeContent
    {
        set
        {
            _rechargeContent = value;
        }
    }

    /// <summary>
    /// Write-only; SetCom must be called after this for the row to reflect the new product.
    /// </summary>
    public AlneNorProduct AlneNorSetRechargeContent
    {
        set
        {
            _alneNorRechargeContent = value;
        }
    }
    #endregion
}
