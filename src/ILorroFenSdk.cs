/*
 * The native billing / ad SDK bridge that LorroFenSdkManager drives. Its answers come back as
 * messages to LorroFenSdkCallback on the "Global" object.
 */
public interface ILorroFenSdk
{
    void Init();
    void GotoMarket();
    void ShowVideo(string pageType, bool state);
    void ShowInterstitial(string pageType, bool state);
    void Pay(string productid, string productname, string productdesc, int price);
    void CheckPay();
    void UseRedemptionCode(string code);
}
