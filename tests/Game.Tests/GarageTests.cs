/*
 * Runs the garage screen end to end in a hosted game. Each test starts with GameHost.Start(6) and
 * often adds coins through SaveDataManager, then taps UI paths with Device.Tap. It then checks the
 * Device.Screen text dump, scene lookups and saved vehicle data. OpenGarage reaches the garage
 * from the main menu, and Tap waits two seconds so the screen settles before the next assertion.
 * Shown checks whether a panel is present and Interactable reads a button's state. Car 1001 is the
 * one driven at the start; 1002 is the next one to the right.
 */
using CitySimulation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The garage: the vehicle select screen, buying, trying, upgrading and repairing vehicles.
public class GarageTests
{
    // The first run up to the main menu, then the given mode's button opens the garage.
    private static void OpenGarage(string modeButton = "BtnLevelMode", int money = 0)
    {
        // Coins are added after the start but before the mode button is tapped, so the garage
        // opens with that balance already in place; the default adds 0.
        GameHost.Start(6);
        SaveDataManager.Instance.AddMoney(money);
        Tap(modeButton);
    }

    private static void Tap(string path)
    {
        Device.Tap(path);
        // The two-second wait lets the tapped screen open or refresh before the caller reads it.
        EngineHost.Wait(2);
    }

    private static bool Shown(string panel)
    {
        // Looks for the bracketed panel entry in the screen dump, so only panels directly under
        // UICanvas match.
        return Device.Screen().Contains("[UICanvas/" + panel + "]");
    }

    private static bool Interactable(string path)
    {
        return GameHost.Find(path).GetComponent<Button>().interactable;
    }

    [Fact]
    public void ArrowsPageThroughTheVehiclesWithoutChangingTheDrivenOne()
    {
        OpenGarage();
        string first = Device.Screen();
        Assert.Contains("\"Ambulance\"", first);
        Assert.Contains("ButtonPart/BtnStart \"Go\"", first);
        // The first car has nothing to its left, so the left arrow is not in the scene at all
        // rather than merely disabled.
        Assert.Null(GameHost.Find("GaragePanel/BtnArrowLeft"));

        Tap("GaragePanel/BtnArrowRight");

        string second = Device.Screen();
        Assert.Contains("\"Rapid Ambulance\"", second);
        Assert.Contains("BtnBuy \"3000\" \"Buy\"", second);
        Assert.Contains("BtnFreeUse", second);
        Assert.DoesNotContain("BtnStart", second);
        // Paging only previews the unowned car, so the saved driven car stays 1001.
        Assert.Equal(1001, SaveDataManager.Instance.CurDriveVehicleId);

        Tap("GaragePanel/BtnArrowRight");
        Assert.Contains("\"Heavy Ambulance\"", Device.Screen());
        // 左边的车未拥有, 不能免费试驾
        Assert.Null(GameHost.Find("ButtonPart/BtnFreeUse"));
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void BuyingBeforeTheTutorialMissionOnlyTellsToFinishItThenTooLittleMoneyOpensTheShopAndEnoughOwnsTheCar()
    {
        // 3000 coins is exactly the second car's price, so the first attempt fails on the mission
        // gate rather than on the balance.
        OpenGarage(money: 3000);
        Tap("GaragePanel/BtnArrowRight");
        Tap("ButtonPart/BtnBuy");
        // While the mission guide is unfinished, Buy only shows this plot line: no coins leave and
        // the car stays unowned.
        Assert.Equal("Finish your first mission before buying a new vehicle", GameHost.Find("PlotPanel/DialogBox/TxtContent").GetComponent<Text>().text);
        Assert.False(SaveDataManager.Instance.GetVehicleInfo(1002).IsOwn);
        Assert.Equal(3000, SaveDataManager.Instance.Money);
        Assert.Null(GameHost.Find("ButtonPart/BtnStart"));
        Tap("PlotPanel/BtnNext");

        PlayerPrefsTools.SetIsCompleteMissionGuide(true);
        // With the guide marked done, 3000 - 1 = 2999 is one coin short, so Buy opens the recharge
        // window instead of buying.
        SaveDataManager.Instance.CutMoney(1);
        Tap("ButtonPart/BtnBuy");
        Assert.True(Shown("RechargeWindowPanel"));
        Assert.False(SaveDataManager.Instance.GetVehicleInfo(1002).IsOwn);
        Assert.Equal(2999, SaveDataManager.Instance.Money);

        SaveDataManager.Instance.AddMoney(1);
        // Back at exactly 3000, the purchase goes through: 3000 - 3000 leaves 0, and the button
        // part swaps Buy for Start.
        Tap("ButtonPart/BtnBuy");
        Assert.True(SaveDataManager.Instance.GetVehicleInfo(1002).IsOwn);
        Assert.Equal(0, SaveDataManager.Instance.Money);
        Assert.NotNull(GameHost.Find("ButtonPart/BtnStart"));
        Assert.Null(GameHost.Find("ButtonPart/BtnBuy"));
    }

    [Fact]
    public void LevelModeStartLoadsThePreviewedCarAndOpensTheTaskList()
    {
        OpenGarage(money: 3000);
        // The guide flag is set after the garage has opened, yet the purchase below still
        // succeeds, so the gate is read when Buy is tapped.
        PlayerPrefsTools.SetIsCompleteMissionGuide(true);
        Tap("GaragePanel/BtnArrowRight");
        Tap("ButtonPart/BtnBuy");

        // In level mode, Start loads the previewed car into VehicleManager, saves it as the driven
        // car and opens the task list.
        Tap("ButtonPart/BtnStart");

        Assert.True(Shown("TaskPanel"));
        Assert.Equal(1002, VehicleManager.Instance.CurVehicleData.VehicleId);
        Assert.Equal(1002, SaveDataManager.Instance.CurDriveVehicleId);
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void TrialByVideoDrivesTheUnownedCarUntilTheGarageOpensAgain()
    {
        // Keeps the string returned by this start so that the restart below can load the same
        // progress.
        string data = GameHost.Start(6);
        Tap("BtnFreeMode");
        Tap("GaragePanel/BtnArrowRight");

        // BtnFreeUse gives the unowned car a trial flag without buying it; the extra wait after
        // Start lets the driving screen with its gas button load.
        Tap("ButtonPart/BtnFreeUse");
        Assert.True(SaveDataManager.Instance.GetVehicleInfo(1002).IsTryOwn);
        Tap("ButtonPart/BtnStart");
        EngineHost.Wait(3);

        Assert.NotNull(GameHost.Find("UICanvas/ControlDialog/BtnGas"));
        Assert.Equal(1002, VehicleManager.Instance.CurVehicleData.VehicleId);
        Assert.False(SaveDataManager.Instance.GetVehicleInfo(1002).IsOwn);

        EngineHost.Quit();
        // Restarting from the kept data and reopening the garage clears the trial: the flag is
        // false, the driven car falls back to 1001 and Start reads Go again.
        GameHost.Start(6, data);
        Tap("BtnFreeMode");
        Assert.False(SaveDataManager.Instance.GetVehicleInfo(1002).IsTryOwn);
        Assert.Equal(1001, VehicleManager.Instance.CurVehicleData.VehicleId);
        Assert.Contains("ButtonPart/BtnStart \"Go\"", Device.Screen());
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void UpgradingCutsMoneyRaisesTheLevelAndStartsNoGuide()
    {
        // 350 coins covers one power upgrade: 350 - 200 = 150 remain, and power goes from level 0
        // to 1.
        OpenGarage(money: 350);
        Assert.True(Interactable("BtnUpgradePower/BtnUpgrade"));

        Tap("BtnUpgradePower/BtnUpgrade");

        VehicleInfo info = SaveDataManager.Instance.GetVehicleInfo(1001);
        Assert.Equal(1, info.PowerLv);
        Assert.Equal(150, SaveDataManager.Instance.Money);
        // An upgrade made outside the guide leaves the upgrade guide state at None.
        Assert.Equal(GameConfig.GuideUpgradeState.None, GameConfig.IsCompleteUpgradeGuide);
        Assert.Contains("\"110\"", Device.Screen());
        // 钱只够耐久升级
        Assert.False(Interactable("BtnUpgradePower/BtnUpgrade"));
        Assert.False(Interactable("BnUpgradeControl/BtnUpgrade"));
        Assert.True(Interactable("BtnUpgradeDurable/BtnUpgrade"));
    }

    [Fact]
    public void UpgradeGuideStepsPowerControlDurableThenEnds()
    {
        GameHost.Start(6);
        SaveDataManager.Instance.AddMoney(1000);
        // Setting the upgrade guide to its Power step before the garage opens lets the guide take
        // over the upgrade buttons.
        PlayerPrefsTools.SetIsCompleteUpgradeGuide(GameConfig.GuideUpgradeState.Power);
        Tap("BtnLevelMode");
        EngineHost.Wait(2);
        // Closes up to five plot lines, stopping early once no Next button is left.
        for (int i = 0; i < 5 && GameHost.Find("PlotPanel/BtnNext") != null; i++)
        {
            Tap("PlotPanel/BtnNext");
        }
        // During the Power step only the power button is enabled; the durable one stays locked.
        Assert.True(Interactable("BtnUpgradePower/BtnUpgrade"));
        Assert.False(Interactable("BtnUpgradeDurable/BtnUpgrade"));

        Tap("BtnUpgradePower/BtnUpgrade");
        // Upgrading power moves the state to Control and locks power; after the control and
        // durable upgrades the state is None.
        Assert.Equal(GameConfig.GuideUpgradeState.Control, GameConfig.IsCompleteUpgradeGuide);
        Assert.False(Interactable("BtnUpgradePower/BtnUpgrade"));
        Tap("BnUpgradeControl/BtnUpgrade");
        Tap("BtnUpgradeDurable/BtnUpgrade");

        Assert.Equal(GameConfig.GuideUpgradeState.None, GameConfig.IsCompleteUpgradeGuide);
        // The three guided upgrades took 1000 - 450 = 550 coins, and with the guide over, power is
        // enabled again.
        Assert.Equal(450, SaveDataManager.Instance.Money);
        Assert.True(Interactable("BtnUpgradePower/BtnUpgrade"));
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void MaxLevelHidesTheUpgradeButtonOnlyForThatCar()
    {
        // 10000 coins pays for five power upgrades; at level 5 the power button is removed for
        // this car.
        OpenGarage(money: 10000);
        for (int i = 0; i < 5; i++)
        {
            Tap("BtnUpgradePower/BtnUpgrade");
        }
        Assert.Equal(5, SaveDataManager.Instance.GetVehicleInfo(1001).PowerLv);
        Assert.Null(GameHost.Find("BtnUpgradePower/BtnUpgrade"));

        Tap("GaragePanel/BtnArrowRight");
        // The next car, which is unowned, still shows its power button but disabled, so the
        // max-level state applies per car.
        Assert.NotNull(GameHost.Find("BtnUpgradePower/BtnUpgrade"));
        Assert.False(Interactable("BtnUpgradePower/BtnUpgrade"));
    }

    [Fact]
    public void RepairPopupPaysOrPlaysAVideoAndAsksForMoneyWhenShort()
    {
        OpenGarage(money: 100);
        // Leaves the garage with a raw tap and wait, so durability can be lowered on the current
        // car before the garage is reopened.
        Device.Tap("TopMenu/Layout/BtnBack");
        EngineHost.Wait(2);
        // Halving durability prices the repair at 150; the in-game test's 95% loss at 285 fits the
        // same 3 coins per missing percent.
        VehicleManager.Instance.CurVehicleImpact.AddDurableByPercent(-0.5f);
        Tap("BtnLevelMode");
        Assert.Contains("BtnRepair \"150\"", Device.Screen());

        Tap("ButtonPart/BtnRepair");
        // The popup's pay button with only 100 coins, short of 150, opens the recharge window and
        // charges nothing.
        Tap("BtnLayout/BtnRepair");
        Assert.True(Shown("RechargeWindowPanel"));
        Assert.Equal(100, SaveDataManager.Instance.Money);

        // The video repairs for free: the saved durability coefficient returns to 100 and the
        // repair button disappears.
        Tap("BtnLayout/BtnWatchAd");
        Assert.Equal(100f, SaveDataManager.Instance.GetVehicleInfo(1001).CurDurableCoef);
        Assert.Null(GameHost.Find("ButtonPart/BtnRepair"));
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void LowDurabilityWarnsOnceAndTheInGameRepairPaysForTheMissingPart()
    {
        GameHost.Start(6);
        PlayerPrefsTools.SetIsCompleteMissionGuide(true);
        SaveDataManager.Instance.AddMoney(1000);
        Tap("BtnFreeMode");
        Tap("ButtonPart/BtnStart");
        EngineHost.Wait(3);

        // Losing 95% durability while driving raises the warning window and saves a warn flag for
        // car 1001.
        VehicleManager.Instance.CurVehicleImpact.AddDurableByPercent(-0.95f);
        EngineHost.Wait(1);
        Assert.True(Shown("WarnWindowPanel"));
        Assert.True(SaveDataManager.Instance.GetDurableWarn(1001));
        Tap("WarnWindowPanel/Window/BtnClose");
        Assert.False(Shown("WarnWindowPanel"));

        // The repair prices only the missing 95% at 285, leaving 1000 - 285 = 715; durability
        // returns to 1 and the warn flag is cleared.
        Tap("ControlDialog/BtnRepair");
        Assert.Contains("\"285\"", Device.Screen());
        Tap("BtnLayout/BtnRepair");

        Assert.Equal(715, SaveDataManager.Instance.Money);
        Assert.Equal(1f, VehicleManager.Instance.CurVehicleImpact.CurSurplusDruablePercent);
        Assert.False(SaveDataManager.Instance.GetDurableWarn(1001));
        Assert.False(Shown("RepairTipsPanel"));
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void UpgradeConfirmRunsTheUpgradeWithAToastOrAsksForMoney()
    {
        GameHost.Start(6);
        SaveDataManager.Instance.AddMoney(199);
        int runs = 0;
        // The confirm dialog receives a cost and an action; 199 is one short of 200, so confirming
        // opens recharge, closes the dialog and never runs the action.
        UpgradeMakeSureDialog.Instance.ShowUpgradeInfo(VehiclePropertyType.Power, 200, "+10", () => runs++);
        EngineHost.Wait(1);
        Assert.Contains("\"Raises the vehicle's acceleration and top speed\"", Device.Screen());

        Tap("UpgradeMakeSurePanel/Window/BtnUpgrade");
        Assert.Equal(0, runs);
        Assert.True(Shown("RechargeWindowPanel"));
        Assert.False(Shown("UpgradeMakeSurePanel"));

        SaveDataManager.Instance.AddMoney(1);
        // At exactly 200 the action runs once, and a single frame is enough for the completion
        // toast to appear.
        UpgradeMakeSureDialog.Instance.ShowUpgradeInfo(VehiclePropertyType.Durable, 200, "+10", () => runs++);
        Device.Tap("UpgradeMakeSurePanel/Window/BtnUpgrade");
        EngineHost.Frame();
        Assert.Equal(1, runs);
        Assert.Contains("\"Upgrade complete\"", Device.Screen());
    }

    // 主菜单的车库页 (MainMenuDialog 未注册, 故直接绑定到它的面板上)
    [Fact]
    public void GarageTabSelectsOwnedCarsRepairsAfterAskingAndShowsTheStarLicence()
    {
        GameHost.Start(6);
        SaveDataManager.Instance.AddMoney(3000);
        // Builds the menu prefab under UICanvas and binds its GaragePanel child to a new sub
        // dialog by hand.
        GameObject menu = UtilsTools.CreateGameObject("NewUIDialog/MainMenuPanel", GameHost.Find("UICanvas").transform);
        GarageSubDialog garage = new GarageSubDialog();
        garage.BindSubDialog(menu.transform.Find("GaragePanel").gameObject);
        garage.ShowByAnim();
        EngineHost.Wait(1);
        Assert.Contains("\"No repair needed\"", Device.Screen());
        // Select is disabled for the car already driven, and the undamaged car shows no repair
        // cost.
        Assert.False(Interactable("GaragePanel/ButtonPart/BtnSelect"));

        Tap("GaragePanel/BtnArrowRight");
        // Buying the 3000 car spends every coin, and selecting it makes it the current vehicle.
        Tap("GaragePanel/ButtonPart/BtnBuy");
        Tap("GaragePanel/ButtonPart/BtnSelect");
        Assert.Equal(1002, VehicleManager.Instance.CurVehicleData.VehicleId);

        VehicleManager.Instance.CurVehicleImpact.AddDurableByPercent(-0.5f);
        // Durability is saved before the page is hidden and shown again, so the refreshed page
        // reads the damaged state.
        VehicleManager.Instance.CurVehicleImpact.SaveDurableInfo();
        garage.Hide();
        garage.ShowByAnim();
        EngineHost.Wait(1);
        // With 0 coins, Repair goes straight to recharge; with 200 it asks first, and Yes spends
        // all 200 and restores full durability.
        Tap("GaragePanel/ButtonPart/BtnRepair");
        Assert.Equal(0, SaveDataManager.Instance.Money);
        Assert.True(Shown("RechargeWindowPanel"));
        SaveDataManager.Instance.AddMoney(200);
        Tap("GaragePanel/ButtonPart/BtnRepair");
        Assert.Contains("\"Spend coins to repair the vehicle?\"", Device.Screen());
        Tap("MakeSurePanel/Window/BtnYes");
        Assert.Equal(0, SaveDataManager.Instance.Money);
        Assert.Equal(1f, VehicleManager.Instance.CurVehicleImpact.CurSurplusDruablePercent);

        Tap("GaragePanel/BtnArrowRight");
        Tap("GaragePanel/BtnArrowRight");
        // The third car has no Buy button; it comes with the star licence, and asking for the
        // licence early only shows a reminder.
        Assert.Contains("\"Finish every level to earn the star licence\"", Device.Screen());
        Assert.Null(GameHost.Find("GaragePanel/ButtonPart/BtnBuy"));
        Tap("StarDriverPart/BtnGetStarDriverPermission");
        Assert.Contains("\"Finish the required missions to get the licence\"", Device.Screen());
        Assert.Equal("", GameHost.Errors.ToString());
    }
}
