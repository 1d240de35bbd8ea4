// Stand-in of an outside ad / publisher SDK wrapper (LorroFen) that the game calls but does not
// hold. Toast, exit dialog, QQ, e-mail and vibrate requests are written to the console; a redeem
// code is never accepted.
using System;
using UnityEngine;

public class LorroFenAdManager
{
    private static LorroFenAdManager _instance;

    public static LorroFenAdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LorroFenAdManager();
            }
            return _instance;
        }
    }

    public void ShowToast(string text)
    {
        Debug.Log("LorroFen ShowToast: " + text);
    }

    public void ShowExit()
    {
        Debug.Log("LorroFen ShowExit");
    }

    public void SkipQQ(string qq)
    {
        Debug.Log("LorroFen SkipQQ: " + qq);
    }

    public void OpenEmail()
    {
        Debug.Log("LorroFen OpenEmail");
    }

    public void Vibrate()
    {
        Debug.Log("LorroFen Vibrate");
    }

    // 兑换码不会通过，onSuccess不会被调用
    public void Redeem(string code, Action<string> onSuccess)
    {
        Debug.Log("LorroFen Redeem " + code + ": not accepted");
    }
}
