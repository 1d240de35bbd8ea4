// Stand-in of an outside billing / ad SDK's native bridge (LorroFen) behind the game's ILorroFenSdk.
// It answers as the native side would, by messages to the game's "Global" LorroFenSdkCallback: a
// video is reported watched ("succ_"), a payment, a pay check and a redeem code are reported failed
// ("fail_"), so nothing is granted. Other requests are written to the console.
using UnityEngine;

public class LorroFenSdk : ILorroFenSdk
{
    public void Init()
    {
        Debug.Log("LorroFen Init");
    }

    public void GotoMarket()
    {
        Debug.Log("LorroFen GotoMarket");
    }

    public void ShowVideo(string pageType, bool state)
    {
        Debug.Log("LorroFen ShowVideo " + pageType + ": watched to the end");
        SendToGame("VedioPlayedCallback", "succ_video");
    }

    public void ShowInterstitial(string pageType, bool state)
    {
        Debug.Log("LorroFen ShowInterstitial " + pageType + ": nothing shown");
    }

    public void Pay(string productid, string productname, string productdesc, int price)
    {
        Debug.Log("LorroFen Pay " + productid + ": not paid");
        SendToGame("PayCallBack", "fail_" + productid);
    }

    public void CheckPay()
    {
        Debug.Log("LorroFen CheckPay: nothing paid");
        SendToGame("CheckPayCallBack", "fail_");
    }

    public void UseRedemptionCode(string code)
    {
        Debug.Log("LorroFen UseRedemptionCode " + code + ": not accepted");
        SendToGame("UseRedeemCodeCallBack", "fail_" + code);
    }

    private void SendToGame(string method, string data)
    {
        GameObject global = GameObject.Find("Global");
        if (global != null)
        {
            global.SendMessage(method, data);
        }
    }
}
