/*
 * Checks the novice guide flows in a hosted run, mostly by showing dialogs or calling guide
 * managers directly. It then reads texts, dialog visibility and the guide flags kept in
 * PlayerPrefsTools. Tap waits half a second by default, and EndPlot waits past the plot box's
 * two-second lock before pressing Next. Several tests reset IsCompleteGuide to false first, so a
 * later true shows that the flow under test set it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The novice guide: first run, control-mode chooser, drive tutorial, old step guide, help pages and the
// guide settlement window; the mission guide button of the main menu.
public class GuideTests
{
    private static void Tap(string path, float wait = 0.5f)
    {
        Device.Tap(path);
        EngineHost.Wait(wait);
    }

    // Taps through the plot dialog (its Next button allows a tap 2 s after each line).
    private static void EndPlot()
    {
        // 2.2 s clears the two-second lock with some margin; the one-second wait after the tap
        // lets the next line or step appear.
        EngineHost.Wait(2.2f);
        Tap("PlotPanel/BtnNext", 1);
    }

    private static string Text(string path)
    {
        return GameHost.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void FirstRunSetsKeyControlsAndTheMainMenuGuideButtonOpensTheLevelGarage()
    {
        GameHost.Start(6);
        // A new run chooses button steering, and the guide button labelled Level mode opens the
        // garage on car 1001.
        Assert.Equal(ControlMode.ButtonSteer, SaveDataManager.Instance.CurControlMode);
        Assert.Equal("Level mode", Text("MainMenuPanel/GuidePanel/Button/TxtBtn"));

        Tap("MainMenuPanel/GuidePanel/Button", 2);
        Assert.NotNull(GameHost.Find("GaragePanel/ButtonPart/BtnStart"));
        Assert.Equal(1001, BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.VehicleId);

        // Once the mission guide is done, showing the main menu again drops the guide panel.
        PlayerPrefsTools.SetIsCompleteMissionGuide(true);
        BaseDialog<NewMainMenuDialog>.Instance.Show();
        Assert.Null(GameHost.Find("MainMenuPanel/GuidePanel"));
    }

    [Fact]
    public void ControlModeChooserSavesTheModeAndOnlyTheSkipPathEndsTheGuide()
    {
        GameHost.Start(6);
        PlayerPrefsTools.SetIsCompleteGuide(false);
        BaseDialog<ControlDialog>.Instance.Show();
        // Show(false) is the normal chooser: picking G-Sensor saves the mode and closes the
        // chooser, but the guide stays unfinished.
        GuideControlModeDialog.Instance.Show(false);
        Assert.Equal("Steering wheel", Text("ItemLayout/SteeringWheel/Text"));
        Tap("ItemLayout/G-Sensor");
        Assert.Equal(ControlMode.GravitySensor, SaveDataManager.Instance.CurControlMode);
        Assert.False(GuideControlModeDialog.Instance.IsVisble);
        Assert.False(PlayerPrefsTools.IsCompleteGuide);

        // Show(true) is the skip path: picking line steering also marks the guide complete, hides
        // the driving controls and returns to the main menu.
        GuideControlModeDialog.Instance.Show(true);
        Tap("ItemLayout/LineSlider", 2);
        Assert.Equal(ControlMode.LineSteer, SaveDataManager.Instance.CurControlMode);
        Assert.True(PlayerPrefsTools.IsCompleteGuide);
        Assert.False(BaseDialog<ControlDialog>.Instance.IsVisble);
        Assert.NotNull(GameHost.Find("MainMenuPanel/MenuPart/BtnLevelMode"));
    }

    [Fact]
    public void DriveTutorialLeadsThroughItsTargetsAndPickupsToTheGuideReward()
    {
        GameHost.Start(6);
        PlayerPrefsTools.SetIsCompleteGuide(false);
        Transform player = BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform;
        BaseDialog<ControlDialog>.Instance.Show();
        NoviceGuideManager guide = BaseSinglton<NoviceGuideManager>.Instance;
        // Starts the drive tutorial directly, as if a control mode had just been chosen.
        guide.AfterChooseControlMode();
        Assert.Equal("First, drive forward to the marker", Text("PlotPanel/DialogBox/TxtContent"));
        EndPlot();

        // the forward zone reached through the vehicle's trigger
        player.GetComponent<VehicleImpact>().SendMessage("OnTriggerEnter", GameHost.Find("InSitu/MoveForward").AddComponent<BoxCollider>());
        EngineHost.Wait(0.5f);
        Assert.Equal("Well done! Now try reversing", Text("PlotPanel/DialogBox/TxtContent"));
        EndPlot();

        // Jumps the tutorial to its first destination; each DriveGuide call counts as arriving at
        // that target, and moving the car to the coin and repair kit spawn points collects them.
        guide.GuideDrive.GuideAccordingToSort(NoviceGuideManager.GuideDriveState.Destination1);
        Assert.Contains("Drive to the marked spot", Device.Screen());
        guide.DriveGuide(GameHost.Find("GoAround/Destination1").transform);
        player.position = GameConfig.Collect_Money_Init_Pos;
        EngineHost.Wait(1);
        Assert.Contains("Collect the repair kit", Device.Screen());
        player.position = GameConfig.Collect_Repair_Init_Pos;
        EngineHost.Wait(1);
        Assert.Contains("Drive to the hospital", Device.Screen());
        guide.DriveGuide(GameHost.Find("GoAround/Destination4").transform);
        int money = SaveDataManager.Instance.Money;
        guide.DriveGuide(GameHost.Find("GoAround/Destination5").transform);
        EngineHost.Wait(1);

        // Arriving at the last destination pays 200 coins, marks the guide complete and clears
        // GuideDrive; confirming the reward window returns to the main menu.
        Assert.Equal(money + 200, SaveDataManager.Instance.Money);
        Assert.Equal("200", Text("InfoBonus/TxtValue"));
        Assert.True(PlayerPrefsTools.IsCompleteGuide);
        Assert.Null(guide.GuideDrive);
        Tap("GuideInfoPanel/Window/BtnLayout/BtnConfirm", 4);
        Assert.NotNull(GameHost.Find("MainMenuPanel/MenuPart/BtnLevelMode"));
    }

    [Fact]
    public void StepGuideOpensTheMenuEntersTheGuideTaskAndEndsOnGearD()
    {
        GameHost.Start(6);
        new GameObject("Basketry_Door");
        Tap("BtnFreeMode", 1);
        Tap("BtnStart", 4);
        // The step guide runs over a free-mode drive: it opens the menu, chooses the guide task
        // and enters it.
        BaseSinglton<GuideManager>.Instance.StartGuide();
        EndPlot();
        Tap("GuideOpenMainmenu/BtnMainmenu", 2);
        EndPlot();
        Tap("GuideOpenEnterTask/Step1/Viewport/Content/BtnChoooseTask", 1.5f);
        Assert.True(BaseDialog<NormalPickPatientTaskInfoDialog>.Instance.IsVisble);
        Tap("GuideOpenEnterTask/Step2/BtnEnterTask", 6);
        // Entering the task starts a mission; the gear step stays hidden behind the shipment
        // screen, so the test hides that screen and shows the driving controls by hand.
        Assert.NotNull(BaseSinglton<MissionManager>.Instance.CurMission);
        // the gear step waits until the driving screen comes back after the loading mini-game
        Assert.False(BaseDialog<GuideDialog>.Instance.GuideSelectGearToD.IsVisble);
        BaseDialog<ShipmentDialog>.Instance.Hide();
        BaseDialog<ControlDialog>.Instance.Show();
        EngineHost.Wait(1);
        EndPlot();
        Assert.Equal("Next", Text("ExplainInfo/BtnOk/TxtBtn"));

        // Choosing gear D is the last step: the guide is complete and its dialog closes.
        Tap("GuideSelectGearToD/GearSelect/GearD");
        Assert.True(PlayerPrefsTools.IsCompleteGuide);
        Assert.False(BaseDialog<GuideDialog>.Instance.IsVisble);
    }

    [Fact]
    public void StepGuideExitSkipsTheGuide()
    {
        GameHost.Start(6);
        PlayerPrefsTools.SetIsCompleteGuide(false);
        BaseSinglton<GuideManager>.Instance.StartGuide();
        // The exit button ends the step guide at once, marking it complete and closing both the
        // guide and plot dialogs.
        Tap("GuidePanel/GuideExit/BtnExit");
        Assert.True(PlayerPrefsTools.IsCompleteGuide);
        Assert.False(BaseDialog<GuideDialog>.Instance.IsVisble);
        Assert.False(BaseDialog<PlotDialog>.Instance.IsVisble);

        // 之后关闭所有界面（控制方式选择的跳过路径）回到主菜单
        GuideControlModeDialog.Instance.Show(true);
        Tap("ItemLayout/LineSlider", 2);
        Assert.NotNull(GameHost.Find("MainMenuPanel/MenuPart/BtnLevelMode"));
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void HelpPagesChainToTheLastOneWhichClosesAndCallsBack()
    {
        GameHost.Start(6);
        bool ended = false;
        // Help content 1001 has two pages here: the button reads Next on the first page and Got it
        // on the last.
        BaseDialog<GuideExplainDialog>.Instance.ShowGuideExplain(UtilsTools.FindGuideExplainContent(1001), () => ended = true);
        EngineHost.Wait(1);
        string first = Text("ExplainInfo/TxtContent");
        Assert.Equal("Next", Text("ExplainInfo/BtnOk/TxtBtn"));

        Tap("ExplainInfo/BtnOk", 1);
        Assert.NotEqual(first, Text("ExplainInfo/TxtContent"));
        Assert.Equal("Got it", Text("ExplainInfo/BtnOk/TxtBtn"));
        Assert.False(ended);
        // Only the tap on the last page closes the dialog and runs the callback.
        Tap("ExplainInfo/BtnOk", 1);
        Assert.True(ended);
        Assert.False(BaseDialog<GuideExplainDialog>.Instance.IsVisble);
    }

    [Fact]
    public void SettlementShowsTheTaskRewardWithBonusOrNothingForASkippedGuide()
    {
        GameHost.Start(6);
        PlayerData.Instance.SetCurTask(1001);
        int money = SaveDataManager.Instance.Money;
        // With a mission and a bonus of 50, the window shows the task reward plus 50 but pays
        // nothing itself.
        BaseDialog<GuideInfoDialog>.Instance.ShowAndBindMission(new NormalMission(), 50);
        Assert.Equal("x" + (PlayerData.Instance.CurTaskInfo.Content.RewardParam + 50), Text("InfoBonus/TxtValue"));
        Assert.Equal(money, SaveDataManager.Instance.Money);
        BaseDialog<GuideInfoDialog>.Instance.Hide();

        PlayerPrefsTools.SetIsCompleteGuide(false);
        // With no mission, as for a skipped guide, no bonus line appears and the guide is marked
        // complete.
        BaseDialog<GuideInfoDialog>.Instance.ShowAndBindMission();
        Assert.Null(GameHost.Find("InfoBonus/TxtValue"));
        Assert.Equal(money, SaveDataManager.Instance.Money);
        Assert.True(PlayerPrefsTools.IsCompleteGuide);
    }
}
