/*
 * Receives SDK results as strings on the persistent Global object that LorroFenSdkManager creates,
 * parses them and forwards them to that manager's Invoke methods. Most messages are split on '_'
 * and forwarded only when they have exactly two parts starting with succ; other results are logged
 * or dropped.
 */
using UnityEngine;
public class LorroFenSdkCallback : MonoBehaviour
{
    /**
       *视频播放完毕之后的回调
       */
    // data = succ_goodsID
    public void VedioPlayedCallback(string data)
    {
        // The goods ID is only logged, and the manager always receives 1; an ID containing '_'
        // gives more than two parts, and nothing is forwarded.
        string[] split = data.Split('_');
        if (split.Length == 2 && split[0].Equals("succ"))
        {
            Debug.Log("goods:" + data);
            LorroFenSdkManager.Instance.InvokeShowVideoCallback(1);
        }
    }

    public void GotoMarketCallback(string productID)
    {
        LorroFenSdkManager.Instance.InvokeMarketCallback(productID);
    }

    public void UseRedeemCodeCallBack(string data)
    {
        string[] split = data.Split('_');
        if (split.Length == 2 && split[0].Equals("succ"))
        {
            string result = split[1];
            LorroFenSdkManager.Instance.InvokeRedeemCallback(result);
        }
        else
        {
        }
    }

    //data = succ_productID || data = fail_productID
    public void PayCallBack(string result)
    {
        string[] split = result.Split('_');
        if (split.Length == 2)
        {
            if (split[0].Equals("succ"))
            {
                string productID = split[1];
                LorroFenSdkManager.Instance.InvokePayCallback(productID);
            }
            else
            {
                Debug.Log("pay:" + result);
            }
        }
    }

    //data = succ_productID || data = succ_productID#fail_productID
    public void CheckPayCallBack(string result)
    {
        // Only a single succ_ID is forwarded; a combined value such as succ_A#fail_B splits into
        // three parts and is ignored.
        string[] split = result.Split('_');
        if (split.Length == 2 && split[0].Equals("succ"))
        {
            string productID = split[1];
            LorroFenSdkManager.Instance.InvokeCheckPayCallback(productID);
        }
        else
        {   
        }
    }

    //退出回调
    public void ExitCallback(string result)
    {
        Debug.Log("ExitGame" + result);
    }

    public void TestModeCallBack(string result)
    {
        LorroFenAdManager.Instance.ShowToast("TestMode");
        // Each call flips the flag and ignores the argument, so two calls restore the previous
        // mode.
        GameConfig.TEST_MODE = !GameConfig.TEST_MODE;
    }
}
