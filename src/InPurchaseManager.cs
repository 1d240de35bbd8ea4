/*
 * Turns payment result strings into rewards or failure notices. PurchaseResult parses the message
 * and sends successes to GetGoods and failures to ShowFailTips. GetGoods looks the product up
 * among recharge contents and credits coins only for consumable money items. ShowFailTips maps the
 * failure code to a localized notice.
 */
using UnityEngine;

public class InPurchaseManager : BaseSinglton<InPurchaseManager>
{

    /// <summary>
    /// 商品属性
    /// </summary>
    public enum GOODSPROPERTY
    {
        money = 1,//金币
    }

    /// <summary>
    /// 商品类型 
    /// </summary>
    public enum GOODSTYPE
    {
        consume = 1,//消耗商品
        nonconsume = 2,//非消耗商品
        subscription = 3,//订阅商品
    }

    /// <summary>支付失败类型</summary>
    private enum PurchaseFailType
    {
        Fail = 0,
        Cancel = 1,
        Unknown = 3,
    }

    public override void Init()
    {
        base.Init();

    }

    /// <summary>
    /// Normal results look like type_id: "succ_101" grants product 101, while "fail_1" shows the
    /// cancel notice for code 1. Messages that do not split into exactly two parts are ignored, and
    /// a non-numeric second part makes int.Parse throw.
    /// </summary>
    public void PurchaseResult(string resultMsg, bool isCheckPay = false)
    {
        if (!isCheckPay)
        {
            var spl = resultMsg.Split('_');
            if(spl.Length == 2)
            {
                var type = spl[0];
                var productID = int.Parse(spl[1]);
                if (type.Equals("succ"))
                {
                    GetGoods(productID);
                }
                else
                {
                    ShowFailTips(productID);
                }
            }
        }
        else
        {
            // In check-pay mode the whole message is the product ID, with no prefix.
            var prod_id = int.Parse(resultMsg);

            GetGoods(prod_id);
        }
    }

    /// <summary>
    /// 玩家获取商品（支付回调）
    /// </summary>
    /// <param name="productID"></param>
    private void GetGoods(int productID)
    {
        RechargeContent rechargeContent = null;
        // Linear scan by Id; an unknown ID grants nothing and shows no message.
        var rechargeContents = ContentManager.Instance.DataToList<RechargeContent>(ContentManager.Instance.DicRechargeContents);
        for (int i = 0; i< rechargeContents.Count;i++)
        {
            if (rechargeContents[i].Id == productID)
            {
                rechargeContent = rechargeContents[i];
                break;
            }
        }
        if (rechargeContent != null)
        {
            var goodType = (InPurchaseManager.GOODSTYPE)rechargeContent.GoodsType;//商品类型
            // Non-consumable and subscription goods fall through without any reward here.
            if (goodType == InPurchaseManager.GOODSTYPE.consume)
            {
                var propertyType = (InPurchaseManager.GOODSPROPERTY)rechargeContent.GoodsProperty;//商品属性
                if(propertyType == InPurchaseManager.GOODSPROPERTY.money)//金币
                {
                    BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValueToFormat(6003003, rechargeContent.GoodsCount.ToString()), isRight: true);

                    SaveDataManager.Instance.AddMoney(rechargeContent.GoodsCount);
                }
            }
        }

    }

    /// <summary>
    /// 显示失败提示
    /// </summary>
    private void ShowFailTips(int failCode)
    {
        // Codes other than 0, 1 and 3, such as 2, still cast to the enum but match no case, so no
        // notice appears.
        var failType = (PurchaseFailType)failCode;
        switch(failType)
        {
            case PurchaseFailType.Fail:
                BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(6003004));
                break;
            case PurchaseFailType.Cancel:
                BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(6003005));
                break;
            case PurchaseFailType.Unknown:
                BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(6003006));
                break;
        }
    }
}
