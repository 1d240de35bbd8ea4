/*
 * Lazily builds a single manager that owns the platform SDK object and routes its asynchronous
 * results back to callers. Each request method stores the caller's callback in a one-slot field
 * and then calls the SDK. LorroFenSdkCallback on the Global GameObject later parses the reply and
 * calls the matching Invoke method, which runs the stored callback if one exists. Callbacks are
 * never cleared, and a new request of the same kind replaces the earlier callback, so only the
 * most recent caller is notified.
 */
using System;

public class LorroFenSdkManager
{
    public static bool ENABLE = true;
    private ILorroFenSdk _curLorroFenSdk;

    private static LorroFenSdkManager _instace = null;
    private static readonly object _lock = new object();

    //回调定义
    public static int INTERSECT_CUSTOM_EXIT = 1;
    public static int INTERSECT_CUSTOM_FIRST = 2;
    public static int INTERSECT_CUSTOM_STARTLEVEL = 3;
    public static int INTERSECT_CUSTOM_PAUSE = 4;
    public static int INTERSECT_CUSTOM_ENDLEVEL = 5;

    	
	private Action<int> _onShowVideoCallback;
    private Action<int> _onIntersectCallback;
    private Action<string> _onMarketCallback;
    private Action<string> _onPayCallBack;
    private Action<string> _onCheckPayCallBack;
    private Action<string> _onUseRedemptionCodeCallBack;
	
	

    public static LorroFenSdkManager Instance
    {
        get
        {
            // The unlocked test skips the lock once the manager is built, and the second test
            // inside the lock stops two threads from both creating it. Because Init creates a
            // GameObject, the first access must happen on Unity's main thread.
            if (_instace == null)
            {
                lock (_lock)
                {
                    if (_instace == null)
                    {
                        _instace = new LorroFenSdkManager();
                        _instace.Init();
                    }
                }
            }
            return _instace;
        }
    }

    public void Build()
    {
    }

    private void Init()
    {
        _curLorroFenSdk = new LorroFenSdk();

        _curLorroFenSdk.Init();
        // The callback receiver is created after the SDK's own Init and kept across scene loads,
        // so replies still arrive after a scene change.
        UnityEngine.GameObject globalGameObject = new UnityEngine.GameObject("Global");
        UnityEngine.Object.DontDestroyOnLoad(globalGameObject);
        globalGameObject.AddComponent<LorroFenSdkCallback>();
    }

    /// <summary>
    /// 当前YunBuSdk
    /// </summary>
    public ILorroFenSdk CurLorroFenSdk
    {
        // Replacing the SDK affects only later requests, because each request method reads this
        // field when it is called; stored callbacks remain.
        set { _curLorroFenSdk = value; }
        get { return _curLorroFenSdk; }
    }

    public void InvokeShowVideoCallback(int data)
    {
        if (_onShowVideoCallback != null) {
            _onShowVideoCallback(data);
        }
    }

    public void InvokeIntersectCallback(int data)
    {
        if (_onIntersectCallback != null) {
            _onIntersectCallback(data);
        }
    }

    public void InvokeMarketCallback(string productID)
    {
        if (_onMarketCallback != null)
        {
            _onMarketCallback(productID);
        }
    }

    public void InvokePayCallback(string productID)
    {
        if (_onPayCallBack != null)
        {
            _onPayCallBack(productID);
        }
    }

    public void InvokeCheckPayCallback(string productID)
    {
        if (_onCheckPayCallBack != null)
        {
            _onCheckPayCallBack(productID);
        }
    }

    public void InvokeRedeemCallback(string productID)
    {
        if (_onUseRedemptionCodeCallBack != null)
        {
            _onUseRedemptionCodeCallBack(productID);
        }
    }

    public void GotoMarket(Action<string> onFinish)
    {
        _onMarketCallback = onFinish;
        _curLorroFenSdk.GotoMarket();
    }

    /// <summary>
    /// 展示广告
    /// </summary>
    /// <param name="pageType">自定义广告位标签</param>
    /// <param name="state">自定义广告位显示/隐藏的状态</param>
    /// <param name="onFinish">回调</param>
    public void ShowVideo(string pageType, bool state, Action<int> onFinish)
    {
        // The callback is stored before the SDK call, so a reply that arrives during that call
        // still finds it.
        _onShowVideoCallback = onFinish;
        _curLorroFenSdk.ShowVideo(pageType, state);
    }

    /// <summary>
    /// 展现插屏
    /// </summary>
    /// <param name="pageType">自定义广告位标签</param>
    /// <param name="state">自定义广告位显示/隐藏的状态</param>
    public void ShowInterstitial(string pageType, bool state, Action<int> onFinish)
    {
        _onIntersectCallback = onFinish;
        _curLorroFenSdk.ShowInterstitial(pageType, state);
    }

    public void Pay(string productid, string productname, string productdesc, int price, Action<string> onFinish)
    {
        _onPayCallBack = onFinish;
        _curLorroFenSdk.Pay(productid, productname, productdesc, price);
    }

    public void CheckPay(Action<string> onFinish)
    {
        _onCheckPayCallBack = onFinish;
		_curLorroFenSdk.CheckPay();
    }

    public void UseRedemptionCode(string code, Action<string> onFinish)
    {
        _onUseRedemptionCodeCallBack = onFinish;
        _curLorroFenSdk.UseRedemptionCode(code);
    }
}
