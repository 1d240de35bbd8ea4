/*
 * Holds one in-app product's shared ID, per-store IDs and product type.
 */
using UnityEngine.Purchasing;

/// <summary>
/// 内购商品配置
/// </summary>
public class IAPItem
{
    public string productId;
    public string idGooglePlayStore;
    public string idAppleStore;
    public ProductType productType;
}
