/*
 * Wraps Unity IAP behind a lazily created singleton that registers products, starts purchases and
 * forwards store results to caller callbacks. Init builds a product catalogue from IAPItem
 * entries, mapping each shared productId to its Apple and Google store IDs, and hands it to
 * UnityPurchasing, which later calls OnInitialized to store the controller. BuyProductID keeps the
 * caller's success and failure callbacks in fields, so the store's later ProcessPurchase or
 * OnPurchaseFailed call reaches the callbacks of the most recent purchase request. ProcessPurchase
 * maps the purchased ID back to its IAPItem through GetItem.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// <para>IAP接入统一管理</para>
/// </summary>
public class IAPManager : IStoreListener
{

    /// <summary>
    /// Static, so the initialized controller is shared by every IAPManager instance; IsInitialized
    /// requires both it and the extension provider to be set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static string kProductIDConsumable = "consumable"; // General handle for the consumable product.
    public static string kProductIDNonConsumable = "nonconsumable"; // General handle for the non-consumable product.
    public static string kProductIDSubscription = "subscription"; // General handle for the subscription product.

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original"; 

    /// <summary>
    /// Catalogue that GetItem searches; it is assigned only in InitializePurchasing, so Init must
    /// run before any purchase result arrives.
    /// </summary>
    private List<IAPItem> _items;
    private Action<IAPItem> _onPurchaseSuccess;
    private Action _onPurchaseFailed;

    public static IAPManager _instance;
    public static IAPManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IAPManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 初始化，service开始时调用一次
    /// </summary>
    /// <param name="items"></param>
    public void Init(List<IAPItem> items)
    {
        // Setup runs only while no store controller has been stored yet.
        if(m_StoreController == null)
        {
            InitializePurchasing(items);
        }
    }

    /// <summary>
    /// 初始化商品配置
    /// </summary>
    /// <param name="items"></param>
    private void InitializePurchasing(List<IAPItem> items)
    {
        if (IsInitialized())
        {
            return;
        }

        _items = items;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (var i = 0; i < items.Count; i++)
        {
            var item = items[i];
            // The IDs table tells each store which of its own product IDs stands for productId, so
            // game code works with productId alone.
            builder.AddProduct(item.productId, item.productType, new IDs()//product  builderID
            {
                { item.idAppleStore , AppleAppStore.Name},
                { item.idGooglePlayStore, GooglePlay.Name }
            });
        }

        // Initialization is asynchronous; the result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// 唤起购买
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="onPurchaseSuccess"></param>
    /// <param name="onPurchaseFailed"></param>
    /// <param name="onInitializeFail"></param>
    public void BuyProductID(string productId, Action<IAPItem> onPurchaseSuccess, Action onPurchaseFailed, Action onInitializeFail)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // Callbacks are kept only when a purchase actually starts, and they replace those
                // from any earlier request.
                _onPurchaseSuccess = onPurchaseSuccess;
                _onPurchaseFailed = onPurchaseFailed;
                m_StoreController.InitiatePurchase(product);

                Debug.Log("购买成功");
            }
            else
            {
                // Unknown or unavailable products fail at once through onPurchaseFailed, without
                // contacting the store.
                Debug.Log("购买失败");
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                //购买失败回调
                onPurchaseFailed();
            }
        }
        else
        {
            // Before the store has initialized, onInitializeFail is called instead of the purchase
            // callbacks.
            Debug.Log("网络链接失败");
            Debug.Log("BuyProductID FAIL. Not initialized.");

            //网络链接失败回调
            onInitializeFail();
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is started only on iPhone and macOS players through the Apple extension; the
        // callback only logs the result, and restored products come back through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            System.Action<bool> callback = (result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            };

            apple.RestoreTransactions(callback);
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Linear search returning the first item whose productId matches, or null when none does.
    /// </summary>
    public IAPItem GetItem(string productId)
    {
        for (var i = 0; i < _items.Count; i ++)
        {
            if (_items[i].productId.Equals(productId))
            {
                return _items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Known products go to the stored success callback and unknown ones to the failure callback;
    /// in both cases the purchase is reported as Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        IAPItem item = GetItem(productId);
        if (item != null)
        {
            if (_onPurchaseSuccess != null)
            {
                _onPurchaseSuccess(item);
            }
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            if (_onPurchaseFailed != null)
            {
                _onPurchaseFailed();
            }
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The log uses the store-specific ID; the stored failure callback, if any, is invoked.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        if (_onPurchaseFailed != null)
        {
            _onPurchaseFailed();
        }
    }

    #endregion
}
