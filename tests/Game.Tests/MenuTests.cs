/*
 * Covers the main menu screens in a hosted run: buttons are tapped through Device, then coins,
 * energy, dialog visibility, saved settings and the screen dump are checked. Save reads
 * SaveDataManager's private _saveDataContent through reflection, so tests can move stored login
 * times back and write them with EditorSaveData, as if the player had been away. FinishedGuideRun
 * builds such a prior run with the mission guide done and returns the string from its start, which
 * GameHost.Start(6, data) then loads. Tap waits one second by default.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu and its top bar, settings, about, redeem, the shop and purchases, sign-in,
// offline and random awards, the roulette and the small reward / confirm / story popups.
public class MenuTests
{
    private static void Tap(string path, float wait = 1)
    {
        Device.Tap(path);
        EngineHost.Wait(wait);
    }

    private static int Money => SaveDataManager.Instance.Money;

    // The save as the game keeps it, to move its stored times back as if the player had been away.
    private static SaveDataContent Save()
    {
        // If SaveDataManager has no private instance field by this name, GetField returns null and
        // this line throws.
        return (SaveDataContent)typeof(SaveDataManager).GetField("_saveDataContent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SaveDataManager.Instance);
    }

    // A first run that finished the mission guide, then quits; the next run starts from it.
    private static string FinishedGuideRun(Action<SaveDataContent> editSave = null)
    {
        string data = GameHost.Start(6);
        PlayerPrefsTools.SetIsCompleteMissionGuide(true);
        // The edit comes after Quit and is written with EditorSaveData, so the next start from the
        // returned string reads the changed values.
        EngineHost.Quit();
        if (editSave != null)
        {
            editSave(Save());
            SaveDataManager.Instance.EditorSaveData();
        }
        return data;
    }

    [Fact]
    public void MainMenuButtonsToastEndlessGrantFreeCoinsAndOpenTheGarage()
    {
        GameHost.Start(6);

        Tap("MenuPart/BtnEndlessMode");
        // Endless mode only shows a coming-soon toast.
        Assert.Contains("\"Coming soon\"", Device.Screen());

        Tap("MainMenuPanel/BtnFreeMoney");
        // One free-coin tap gives 200 coins, and the button's count reads 4 afterwards.
        Assert.Equal(200, Money);
        Assert.Contains("BtnFreeMoney \"4\" \"Free coins\"", Device.Screen());

        Tap("MainMenuPanel/GuidePanel/Button", 2);
        Assert.Contains("[UICanvas/GaragePanel]", Device.Screen());
    }

    [Fact]
    public void TopBarShowsEnergyOpensTheShopTabAndGoesBack()
    {
        GameHost.Start(6);
        SaveDataManager.Instance.CutEnergy(2);
        EngineHost.Frame();
        // The run starts at 5 of 5 energy, so cutting 2 shows 3/5 after one frame.
        Assert.Contains("\"3/5\"", Device.Screen());

        // The energy plus button opens the recharge window on its energy list only.
        Tap("TopMenu/Layout/InfoEnergy/BtnAddEnergy", 2);
        string screen = Device.Screen();
        Assert.Matches("RechargeEnergyList/RechargeItem#[0-9]/Free/BtnFreeGet", screen);
        Assert.DoesNotContain("RechargeMoneyList", screen);
        Tap("RechargeWindowPanel/Window/BtnClose", 2);

        Tap("MenuPart/BtnFreeMode", 2);
        Assert.Contains("\"Durability: 100.0%\"", Device.Screen());
        // Back from the garage closes it and returns to the main menu.
        Tap("GaragePanel/TopMenu/Layout/BtnBack", 2);
        Assert.False(ChooseVehicleDialog.Instance.IsVisble);
        Assert.True(NewMainMenuDialog.Instance.IsVisble);
    }

    [Fact]
    public void RouletteSpinsForAVideoGrantsAPrizeAndLosesItsMarkWhenUsedUp()
    {
        GameHost.Start(6);
        Tap("TopMenu/BtnRoatTable", 2);
        // The five-second wait covers the spin; the prize is coins or energy above the starting 5,
        // and the spin count drops to 4.
        Tap("RoatTablePanel/Window/BtnRoat", 5);
        Assert.True(Money > 0 || SaveDataManager.Instance.Energy > 5);
        Assert.Contains("\"Reward received\"", Device.Screen());
        Assert.Contains("BtnRoat \"4\"", Device.Screen());

        // Zeroing this PlayerPrefs counter and showing the main menu again removes the roulette
        // mark.
        PlayerPrefs.SetInt("VideoTimes_TurnTable", 0);
        Tap("RoatTablePanel/Window/BtnClose", 2);
        NewMainMenuDialog.Instance.Hide();
        NewMainMenuDialog.Instance.ShowByAnim();
        EngineHost.Wait(1);
        Assert.Null(GameHost.Find("BtnRoatTable/ImgRoat/ImgMark"));
    }

    [Fact]
    public void SettingsSaveControlModeTrafficAndSoundAndCloseDiscards()
    {
        GameHost.Start(6);
        Tap("TopMenu/BtnOption", 2);
        // Control1 maps to EmulationSteer, traffic at 0.1 shows as None and the music button turns
        // sound off; none of it is kept until Save.
        Tap("SettingControl/BtnControl1");
        Device.Slide("SliderTrafficFlow", 0.1f);
        Tap("SettingMusic/BtnMusic");
        Assert.Contains("BtnControl3 (off)", Device.Screen());
        Assert.Contains("\"None\"", Device.Screen());
        Tap("SettingWindowPanel/Window/BtnSave", 2);

        Assert.Equal(ControlMode.EmulationSteer, SaveDataManager.Instance.CurControlMode);
        Assert.Equal(0.1f, PlayerPrefsTools.TrafficFlow);
        Assert.False(PlayerPrefsTools.SoundSwitchIsOn);

        Tap("TopMenu/BtnOption", 2);
        // A choice followed by Close is dropped: the mode stays EmulationSteer and reopening shows
        // Control1 on.
        Tap("SettingControl/BtnControl4");
        Tap("SettingWindowPanel/Window/BtnClose", 2);
        Assert.Equal(ControlMode.EmulationSteer, SaveDataManager.Instance.CurControlMode);
        Tap("TopMenu/BtnOption", 2);
        Assert.Contains("BtnControl1 (on)", Device.Screen());
        Assert.Contains("BtnControl4 (off)", Device.Screen());
    }

    [Fact]
    public void SettingsLanguageChangeReopensTheMainMenuInChinese()
    {
        GameHost.Start(6);
        Tap("TopMenu/BtnOption", 2);
        // Saving with Chinese selected closes settings and rebuilds the main menu with Chinese
        // labels and the CN logo sprite.
        Tap("SettingLanguage/BtnCN");
        Tap("SettingWindowPanel/Window/BtnSave", 2);

        Assert.Equal(LanguageType.Chinese, LanguageManager.Instance.CurLanguageType);
        Assert.False(SettingDialog.Instance.IsVisble);
        Assert.Contains("BtnStore \"商店\"", Device.Screen());
        Assert.Equal("Image_GameLogo_CN", GameHost.Find("MainMenuPanel/ImgLogo").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void AboutOpensQQAndEmailAndARedeemCodeGrantsNothing()
    {
        GameHost.Start(6);
        // Console output is captured to check the contact and redeem actions, and the original
        // writer is restored in finally even if a tap throws.
        StringWriter console = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(console);
        try
        {
            Tap("TopMenu/BtnOption", 2);
            Tap("SettingWindowPanel/Window/BtnAboutMe", 2);
            Assert.Contains("\"Version: 1.0\"", Device.Screen());
            Tap("AboutQQ/TxtValue");
            Tap("AboutEmail/TxtValue");
            Tap("AboutWindowPanel/Window/BtnClose", 2);

            Tap("SettingWindowPanel/Window/BtnExchange", 2);
            Device.Type("RedeemWindowPanel/Window/InputField", "GIFT2024");
            Tap("RedeemWindowPanel/Window/BtnRedeem");
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Contains("SkipQQ: 1234567890", console.ToString());
        Assert.Contains("OpenEmail", console.ToString());
        Assert.Contains("Redeem GIFT2024", console.ToString());
        // The redeem request is only logged, and no coins are granted.
        Assert.Equal(0, Money);
    }

    [Fact]
    public void ShopPurchaseIsNeverPaidAndFreeItemsPayOutForVideos()
    {
        GameHost.Start(6);
        Tap("MenuPart/BtnStore", 2);
        Assert.DoesNotContain("RechargeEnergyList", Device.Screen());
        // Paid purchases fail in this run, so money stays 0 and a failure toast appears.
        Tap("RechargeMoneyList/RechargeItem/Expend/BtnBuy");
        Assert.Equal(0, Money);
        Assert.Contains("\"Purchase failed\"", Device.Screen());

        // Five free video claims at 200 each reach 1000, after which the free button is gone.
        for (int i = 0; i < 5; i++)
        {
            Tap("RechargeMoneyList/RechargeItem/Free/BtnFreeGet");
        }
        Assert.Equal(1000, Money);
        Assert.Null(GameHost.Find("RechargeMoneyList/RechargeItem/Free/BtnFreeGet"));

        Tap("PageSwitch/BtnEnergy");
        // The energy page's free claim adds one energy to the starting 5.
        Tap("RechargeEnergyList/RechargeItem/Free/BtnFreeGet");
        Assert.Equal(6, SaveDataManager.Instance.Energy);
    }

    /// <summary>
    /// Stub store that sells nothing: its product collection is empty, a purchase does nothing and
    /// no extension is provided.
    /// </summary>
    private class Store : UnityEngine.Purchasing.IStoreController, UnityEngine.Purchasing.IExtensionProvider
    {
        public UnityEngine.Purchasing.ProductCollection products => new UnityEngine.Purchasing.ProductCollection();
        public void InitiatePurchase(UnityEngine.Purchasing.Product product) { }
        public T GetExtension<T>() where T : UnityEngine.Purchasing.IStoreExtension => default;
    }

    [Fact]
    public void BuyingAProductTheStoreDoesNotSellReportsAFailure()
    {
        GameHost.Fresh();
        Store store = new Store();
        // IAPManager is set up with the stub, so buying coins finds no product and runs the
        // failure callback.
        IAPManager.instance.OnInitialized(store, store);
        bool failed = false;
        IAPManager.instance.BuyProductID("coins", item => { }, () => failed = true, () => { });
        Assert.True(failed);
    }

    [Fact]
    public void PurchaseResultGrantsOnlyAPaidKnownConsumable()
    {
        GameHost.Start(6);
        // Results are strings: a fail_ prefix shows a cancel toast, and succ_ with an unknown id
        // grants nothing.
        InPurchaseManager.Instance.PurchaseResult("fail_1");
        EngineHost.Frame();
        Assert.Contains("\"Purchase cancelled\"", Device.Screen());
        InPurchaseManager.Instance.PurchaseResult("succ_999");
        Assert.Equal(0, Money);

        // Product 103 gives 6000 coins with a toast; 102 passed with true adds 1000 more, for 7000
        // in total.
        InPurchaseManager.Instance.PurchaseResult("succ_103");
        EngineHost.Frame();
        Assert.Equal(6000, Money);
        Assert.Contains("\"Purchase complete, you got 6000\"", Device.Screen());
        InPurchaseManager.Instance.PurchaseResult("102", true);
        Assert.Equal(7000, Money);
    }

    [Fact]
    public void SignInPopsUpOnceADayAndMovesToTheNextDay()
    {
        string data = FinishedGuideRun();
        GameHost.Start(6, data);
        Assert.True(SignInDialog.Instance.IsVisble);
        // The first day pays 100 and locks the get button.
        Tap("SignInPanel/Window/Content/BtnGet");
        Assert.Equal(100, Money);
        Assert.True(PlayerDataManager.Instance.IsSigned);
        Assert.False(GameHost.Find("SignInPanel/Window/Content/BtnGet").GetComponent<Button>().interactable);
        Tap("SignInPanel/Window/Content/BtnBack");
        EngineHost.Quit();
        // Moving the stored login year back by one makes the next start a new day: the sign count
        // becomes 2 at 150 coins, and the video claim pays double, so 100 + 300 = 400.
        Save().LastLoginYear--;
        SaveDataManager.Instance.EditorSaveData();

        GameHost.Start(6, data);
        Assert.Equal(2, PlayerDataManager.Instance.SignNum);
        Assert.Contains("\"150 coins\"", Device.Screen());
        Tap("SignInPanel/Window/Content/BtnVideo");
        Assert.Equal(400, Money);
        Assert.True(PlayerDataManager.Instance.IsSigned);
    }

    [Fact]
    public void OfflineAwardFollowsSignInAndIsGrantedOnlyForAVideo()
    {
        // One hour away shows an offline award of 155 once the sign-in box closes; closing the
        // award pays nothing, and it does not return when the menu is shown again.
        string data = FinishedGuideRun(save => save.OffLineLastLoginTime = DateTime.Now.AddHours(-1));
        GameHost.Start(6, data);
        Tap("SignInPanel/Window/Content/BtnBack", 2);
        Assert.Contains("\"155\"", Device.Screen());
        Tap("OfflineAwardPanel/Window/BtnClose", 2);
        Assert.Equal(0, Money);
        Assert.False(OfflineAwardDialog.Instance.IsVisble);
        NewMainMenuDialog.Instance.Hide();
        NewMainMenuDialog.Instance.ShowByAnim();
        EngineHost.Wait(1);
        Assert.False(SignInDialog.Instance.IsVisble || OfflineAwardDialog.Instance.IsVisble);
        EngineHost.Quit();
        // Ten hours away, watching the video pays 300.
        Save().OffLineLastLoginTime = DateTime.Now.AddHours(-10);
        SaveDataManager.Instance.EditorSaveData();

        GameHost.Start(6, data);
        Tap("SignInPanel/Window/Content/BtnBack", 2);
        Tap("OfflineAwardPanel/Window/BtnLayout/BtnWatchAd", 2);
        Assert.Equal(300, Money);
    }

    [Fact]
    public void OfflineAwardNeedsMoreThanFiveMinutesAway()
    {
        // 200 seconds away is under five minutes, so no offline award appears.
        string data = FinishedGuideRun(save => save.OffLineLastLoginTime = DateTime.Now.AddSeconds(-200));
        GameHost.Start(6, data);
        Tap("SignInPanel/Window/Content/BtnBack", 2);
        Assert.False(OfflineAwardDialog.Instance.IsVisble);
    }

    [Fact]
    public void RandomAwardShowsAtLeastEveryThirdTimeNeverTwiceRunningAndGivesEnergyWhenOut()
    {
        GameHost.Start(6);
        // With energy at 0, at most three RandomShow calls are made before the award must be
        // visible.
        SaveDataManager.Instance.CutEnergy(5);
        int calls = 0;
        while (!RandomAwardDialog.Instance.IsVisble && calls < 3)
        {
            RandomAwardDialog.Instance.RandomShow();
            calls++;
        }
        Assert.True(RandomAwardDialog.Instance.IsVisble);
        EngineHost.Wait(1);
        Assert.Contains("\"3\"", Device.Screen());
        // The video adds 3 energy and closes the popup; an immediate further call does not show it
        // again.
        Tap("RandomAwardPanel/Window/BtnLayout/BtnWatchAd", 2);
        Assert.Equal(3, SaveDataManager.Instance.Energy);
        Assert.Contains("\"Reward received\"", Device.Screen());
        Assert.False(RandomAwardDialog.Instance.IsVisble);

        RandomAwardDialog.Instance.RandomShow();
        Assert.False(RandomAwardDialog.Instance.IsVisble);
    }

    [Fact]
    public void RewardPopupsQueueAndRunTheirHandlesAndNoMoneyVideoPaysThroughThem()
    {
        GameHost.Start(6);
        EvaluationDialog.Instance.ShowByAnim();
        // The evaluation button shows a x100 reward popup without paying it.
        Tap("EvaluationWindowPanel/Window/BtnGo");
        Assert.Contains("\"x100\"", Device.Screen());
        Assert.Equal(0, Money);
        int handled = 0;
        // Confirm on the bonus popup shows the amount but does not run the handle; only Close runs
        // it, once.
        GetBonusDialog.Instance.PaddingTips(BounsTipsType.FreeRewardMoney, 150, () => handled++);
        Tap("GetBonusWindowPanel/Window/BtnConfirm", 2);
        Assert.Equal(0, handled);
        Assert.Contains("\"You got 150 coins\"", Device.Screen());
        Tap("GetBonusWindowPanel/Window/BtnClose", 2);
        Assert.Equal(1, handled);
        Assert.False(GetBonusDialog.Instance.IsVisble);

        NoMoneyTipsDialog.Instance.Show();
        // The no-money video goes through the bonus popup, and that popup's confirm pays the 150.
        Tap("NoMoneyYipsPanel/Window/BtnVideo", 2);
        Tap("GetBonusWindowPanel/Window/BtnConfirm", 2);
        Assert.Equal(150, Money);
    }

    [Fact]
    public void ConfirmBoxRunsYesOrNoAndWarningOffersNoVideo()
    {
        GameHost.Start(6);
        string ran = "";
        // Yes runs only the yes action and Close only the no action, so two rounds give yesno.
        MakeSureDialog.Instance.ShowInfo("Sure?", () => ran += "yes", () => ran += "no");
        Tap("MakeSurePanel/Window/BtnYes", 2);
        MakeSureDialog.Instance.ShowInfo("Sure?", () => ran += "yes", () => ran += "no");
        Tap("MakeSurePanel/Window/BtnClose", 2);
        Assert.Equal("yesno", ran);
        Assert.False(MakeSureDialog.Instance.IsVisble);

        // The warning popup offers no video button.
        WarnDialog.Instance.ShowByAnim();
        EngineHost.Wait(1);
        Assert.Contains("\"Your vehicle is badly damaged, repair it soon\"", Device.Screen());
        Assert.Null(GameHost.Find("WarnWindowPanel/Window/BtnVideo"));
    }

    [Fact]
    public void StoryBoxUnlocksNextAfterTwoSecondsAndRunsItsEndOnce()
    {
        GameHost.Start(6);
        int ended = 0;
        // Next stays locked for about two seconds; after that, one tap ends the story and runs the
        // end callback once.
        PlotDialog.Instance.PaddingPlot(UtilsTools.FindPlotContent(1001), () => ended++);
        EngineHost.Wait(1);
        Button next = GameHost.Find("PlotPanel/BtnNext").GetComponent<Button>();
        Assert.False(next.interactable);
        EngineHost.Wait(2);
        Tap("PlotPanel/BtnNext", 2);
        Assert.False(PlotDialog.Instance.IsVisble);
        Assert.Equal(1, ended);
    }
}
