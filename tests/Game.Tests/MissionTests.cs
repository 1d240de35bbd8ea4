/*
 * Plays missions through the game as a player would and checks the results. Each test starts the
 * game, taps UI paths through Device, lets time pass with EngineHost.Wait, and then checks three
 * things: the mission that MissionManager holds, the save data in SaveDataManager, and the text
 * that Device.Screen shows. The helpers build on one another: OpenLevelMap reaches the map,
 * EnterTask unlocks a task, taps its node and starts it, LoadAllCargo throws the cargo the job's
 * shipment config asks for, and DriveTo moves the truck into the next trigger. Each tap is
 * followed by a wait so the UI and game react before the next step or assertion reads them.
 */
using System.Linq;
using CitySimulation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Missions through the level map: entering a task, the cargo-loading mini-game, delivering, the
// countdown and its offers, the settle; the endless mode; task aims.
public class MissionTests
{
    /// <summary>
    /// Reads the singleton on each access, so after a retry it yields the new mission rather than
    /// the one a test captured earlier.
    /// </summary>
    private static MissionManager Missions => BaseSinglton<MissionManager>.Instance;

    // Main menu → Level mode → Go: the level map.
    private static void OpenLevelMap()
    {
        GameHost.Start(6);
        Device.Tap("BtnLevelMode");
        EngineHost.Wait(1);
        Device.Tap("GaragePanel/ButtonPart/BtnStart");
        EngineHost.Wait(2);
    }

    // A node of the level map: its enter button (the nodes run in task order, 1000 first).
    private static void TapNode(int index)
    {
        // Node paths count from 1 and the first node is task 1000. So TapNode(1) taps
        // "TackNormalItem#2", which is task 1001, and EnterTask(1001) passes 1001 - 1000 = 1.
        Device.Tap("TackNormalItem#" + (index + 1) + "/TackSpot/TackBottom/BtnEnterTask");
        EngineHost.Wait(1);
    }

    private static NormalMission EnterTask(int taskId)
    {
        OpenLevelMap();
        // Unlocked before the tap, because a tap on a locked, unsold node opens no info window, as
        // the locked-task test shows.
        SaveDataManager.Instance.UnlockTask(taskId);
        TapNode(taskId - 1000);
        Device.Tap("NormalPickPatientTaskInfoPanel/Window/BtnStart");
        EngineHost.Wait(2);
        // The cast throws InvalidCastException if the task started another mission type, and
        // yields null if no mission started.
        return (NormalMission)Missions.CurMission;
    }

    // Throws cargo as a player does: hold its button, move to the screen's middle (the button stands at the
    // corner), flick up, let go; it lands on the truck bed, whose trigger counts it (a longer flick throws it over).
    private static void LoadCargo(ShipmentCargosObj.ShipmentCargoType type, int count, float flick = 300)
    {
        // The button path comes from the enum name, e.g. BigBox gives "ThrowButton/BigBoxBtn".
        string button = "ThrowButton/" + type + "Btn";
        // A count of 0 throws nothing, so cargo types a job does not use are skipped.
        for (int i = 0; i < count; i++)
        {
            Device.Hold(button);
            Device.Drag(button, 640, 0);
            Device.Drag(button, 0, flick);
            Device.Release(button);
            // Gives each throw 1.5 s to land and be counted before the next one starts.
            EngineHost.Wait(1.5f);
        }
    }

    private static void LoadAllCargo(int shipmentGameId)
    {
        // The counts come from the shipment config of the job's game id, and each cargo is thrown
        // with the default flick of 300, which lands it on the bed.
        ShipmentConfigContent c = UtilsTools.FindShipmentConfigContent(shipmentGameId);
        LoadCargo(ShipmentCargosObj.ShipmentCargoType.BigBox, c.BigBoxCount);
        LoadCargo(ShipmentCargosObj.ShipmentCargoType.SmallBox, c.SmallBoxCount);
        LoadCargo(ShipmentCargosObj.ShipmentCargoType.RedOilDrum, c.RedOilDrumCount);
        LoadCargo(ShipmentCargosObj.ShipmentCargoType.WhiteOilDrum, c.WhiteOilDrumCount);
        LoadCargo(ShipmentCargosObj.ShipmentCargoType.Wood, c.WoodCount);
        EngineHost.Wait(5);   // 1 s check, black cut, the truck door closes
    }

    // Drives the truck into a job trigger.
    private static void DriveTo(Vector3 pos)
    {
        // Sets the position directly instead of driving; the 1 s wait lets the trigger at that
        // place fire.
        BaseSinglton<VehicleManager>.Instance.SetCurVehiclePosition(pos);
        EngineHost.Wait(1);
    }

    private static void NoErrors()
    {
        // The host's error log is compared as text, so any logged error fails the test and shows
        // its message.
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void EnteringATaskSpendsEnergyAndOpensTheLoadingGame()
    {
        NormalMission mission = EnterTask(1001);

        Assert.Equal(1001, mission.MissionId);
        // Energy starts at 5 (a later run shows "3/5" after cutting 2), so one entry leaves 4.
        Assert.Equal(4, SaveDataManager.Instance.Energy);
        Assert.Equal(1, SaveDataManager.Instance.GetTaskInfo(1001).EnterCount);
        Assert.Equal(Mission.MissionState.Execute, mission.CurMissionState);
        string screen = Device.Screen();
        // The shipment panel shows a loaded count "0" next to each cargo's "/need" text.
        Assert.Contains("[UICanvas/ShipmentPanel]\n  \"/1\"\n  \"0\"\n  \"/2\"\n  \"0\"", screen);
        Assert.Contains("Time left: 179", screen);
        // Entering the task also moves the truck to the ShipmentPos object.
        Assert.Equal(GameObject.Find("ShipmentPos").transform.position, BaseSinglton<VehicleManager>.Instance.CurDriveVehicleObj.transform.position);
        NoErrors();
    }

    [Fact]
    public void ALockedTaskDoesNotOpenAndStartWithoutEnergyOpensTheRechargePage()
    {
        OpenLevelMap();
        TapNode(1);
        // Tapping the locked 1001 node opens no info window.
        Assert.Null(GameHost.Find("NormalPickPatientTaskInfoPanel"));

        SaveDataManager.Instance.UnlockTask(1001);
        // Cutting 5 empties the starting energy of 5, so Start has nothing to spend.
        SaveDataManager.Instance.CutEnergy(5);
        TapNode(1);
        Device.Tap("NormalPickPatientTaskInfoPanel/Window/BtnStart");
        EngineHost.Wait(1);

        Assert.Null(Missions.CurMission);
        Assert.NotNull(GameHost.Find("RechargeWindowPanel"));
        // The entry count stays 0, so the energy check comes before an entry is recorded.
        Assert.Equal(0, SaveDataManager.Instance.GetTaskInfo(1001).EnterCount);
    }

    [Fact]
    public void ALockedTaskForSaleIsUnlockedForItsPriceFromItsInfoWindow()
    {
        OpenLevelMap();
        // Task 1002 is locked but for sale; the money left is 0 after unlocking, so 400 is exactly
        // its price.
        SaveDataManager.Instance.AddMoney(400);
        TapNode(2);
        Device.Tap("NormalPickPatientTaskInfoPanel/Window/BtnUnlock");
        EngineHost.Wait(1);
        // Buying goes through the confirm window; the unlock happens only after Yes.
        Device.Tap("MakeSurePanel/Window/BtnYes");
        EngineHost.Wait(1);
        Assert.True(SaveDataManager.Instance.GetTaskInfo(1002).IsUnlock);
        Assert.Equal(0, SaveDataManager.Instance.Money);
        Assert.Contains("NormalPickPatientTaskInfoPanel/Window/BtnStart", Device.Screen());
    }

    [Fact]
    public void TimeRunningOutOffersExtraTimeOnceThenFailsAndTryAgainReenters()
    {
        NormalMission mission = EnterTask(1001);
        // Setting 0.5 s left and waiting 1 s makes the time run out.
        mission.CountDown = 0.5f;
        EngineHost.Wait(1);
        Assert.Equal(Mission.MissionState.Failed, mission.CurMissionState);
        Device.Tap("NormalPickPatientExtraTimePanel/Window/BtnLayout/BtnWatchVideo");
        EngineHost.Wait(1);
        Assert.Equal(Mission.MissionState.Execute, mission.CurMissionState);
        // After the video, between 28 and 30 s are expected, with the 1 s wait after the tap
        // already counted.
        Assert.InRange(mission.CountDown, 28f, 30f);

        mission.CountDown = 0.5f;
        EngineHost.Wait(2);
        // On the second time-out no extra-time window opens, so the offer comes only once per
        // mission.
        Assert.DoesNotContain("NormalPickPatientExtraTimePanel", Device.Screen());
        Assert.Contains("Mission failed", Device.Screen());

        Device.Tap("NormalPickPatientFailedPanel/Window/BtnLayout/BtnFreeMoney");
        EngineHost.Wait(2);
        // The try-again button enters task 1001 again as a new mission object and counts a second
        // entry.
        Assert.NotSame(mission, Missions.CurMission);
        Assert.Equal(1001, Missions.CurMission.MissionId);
        Assert.Equal(2, SaveDataManager.Instance.GetTaskInfo(1001).EnterCount);
        NoErrors();
    }

    [Fact]
    public void ATimeOutWithNoExtraTimeLeftOffersTheBetterCar()
    {
        NormalMission mission = EnterTask(1001);
        // With the "ExtraTimeCount" pref at 0 no extra time is left, so a time-out shows the
        // recommend panel instead.
        PlayerPrefs.SetInt("ExtraTimeCount", 0);
        mission.CountDown = 0.5f;
        EngineHost.Wait(1);
        Assert.Contains("[UICanvas/NormalPickPatientRecommendPanel]", Device.Screen());
    }

    [Fact]
    public void GoingBackToTheMainMenuKeepsTheDamageTheCarTook()
    {
        EnterTask(1001);
        // A change of -0.5 takes half the durability, so a full car shows "Durability: 50.0%" in
        // free mode after going back.
        BaseSinglton<VehicleManager>.Instance.CurVehicleImpact.AddDurableByPercent(-0.5f);
        UtilsTools.MissionBackMainMenu(false);
        EngineHost.Wait(2);
        Device.Tap("BtnFreeMode");
        EngineHost.Wait(2);
        Assert.Contains("\"Durability: 50.0%\"", Device.Screen());
    }

    [Fact]
    public void LoadingDeliveringAndReturningSettlesMoneyRecordAndUnlocksTheNextTask()
    {
        NormalMission mission = EnterTask(1001);
        int videosLeft = 0;   // the double reward's videos are used up for today
        // Calls UseVideoTimes until it returns false, which spends all of today's double-award
        // videos; so the double-reward button is expected to be absent after the settle.
        while (PlayerPrefsTools.UseVideoTimes(LimitButton.LimitButtonType.DoubleAward, ref videosLeft)) { }
        LoadAllCargo(mission.CurJob.ShipmentGameId);
        // One shipment is done once all configured cargo is loaded; driving controls and the first
        // aim text appear only after that.
        Assert.Equal(1, mission.ShipmentCount);
        Assert.NotNull(GameHost.Find("ControlDialog/BtnGas"));
        Assert.Contains("Go to the patient", Device.Screen());
        Assert.True(mission.CurJob.TaskArrowObj.TaskArrow.gameObject.activeSelf);

        // The pick-up trigger at GetPosition counts the patient.
        DriveTo(mission.CurJob.GetPosition);
        Assert.Equal(1, mission.PickPatientCount);
        Assert.Contains("Take the patient back to the hospital", Device.Screen());

        // Reaching FinishPosition settles the task. From 0 money this gives 150, stores the run as
        // the record, and unlocks task 1002.
        DriveTo(mission.CurJob.FinishPosition);
        Assert.Equal(Mission.MissionState.Finish, mission.CurMissionState);
        TaskInfo info = SaveDataManager.Instance.GetTaskInfo(1001);
        Assert.Equal(150, SaveDataManager.Instance.Money);
        Assert.Equal(mission.CurRecord, info.Record);
        Assert.Equal(1, info.FinishCount);
        Assert.True(mission.IsNewRecord);
        Assert.True(SaveDataManager.Instance.GetTaskInfo(1002).IsUnlock);
        Assert.Contains("Mission complete", Device.Screen());
        Assert.Null(GameHost.Find("BtnLayout/BtnDoubleReward"));
        NoErrors();
    }

    [Fact]
    public void ANewPlayersTutorialMissionIsPlayedToItsRewardAndTheNextRunShowsTheSignIn()
    {
        // The data folder is kept so the game can be restarted from the same save later in the
        // test.
        string data = GameHost.Start(6);
        Device.Tap("MainMenuPanel/GuidePanel/Button");
        EngineHost.Wait(2);
        Device.Tap("GaragePanel/ButtonPart/BtnStart");
        EngineHost.Wait(2);
        Device.Tap("BtnEnterTask");
        EngineHost.Wait(1);
        Device.Tap("NormalPickPatientTaskInfoPanel/Window/BtnStart");
        EngineHost.Wait(2);
        var mission = (NormalMission)Missions.CurMission;
        Assert.Equal(1000, mission.MissionId);
        LoadAllCargo(mission.CurJob.ShipmentGameId);
        DriveTo(mission.CurJob.GetPosition);
        DriveTo(mission.CurJob.FinishPosition);
        // The extra wait gives the reward screen time to show "x100".
        EngineHost.Wait(3);
        Assert.Contains("Mission complete", Device.Screen());
        Assert.Contains("x100", Device.Screen());
        Assert.Equal(100, SaveDataManager.Instance.Money);
        NoErrors();

        EngineHost.Quit();
        // Restarting with the same data after the finished tutorial opens the sign-in panel.
        GameHost.Start(6, data);
        Assert.NotNull(GameHost.Find("UICanvas/SignInPanel"));
    }

    [Fact]
    public void OnAnEliteLevelDroppedCargoSendsTheTruckBackToReload()
    {
        NormalMission mission = EnterTask(1004);
        // Task 1004 is an elite level, so dropping cargo is handled by OnEliteLevelFail.
        Assert.True(Missions.IsEliteLevel);
        LoadAllCargo(mission.CurJob.ShipmentGameId);

        // Called directly in place of a real drop; it resets the shipment count to 0 and asks for
        // the cargo back.
        mission.OnEliteLevelFail();
        Assert.Equal(0, mission.ShipmentCount);
        Assert.Contains("Bring the dropped cargo back", Device.Screen());

        // While cargo is being reloaded, reaching FinishPosition brings back the throw buttons
        // instead of finishing. No patient is counted and the mission keeps running.
        DriveTo(mission.CurJob.FinishPosition);
        Assert.Equal(0, mission.PickPatientCount);
        Assert.False(mission.CurJob.IsReloadCargo);
        Assert.NotNull(GameHost.Find("ShipmentPanel/ThrowButton/WoodBtn"));
        Assert.Equal(Mission.MissionState.Execute, mission.CurMissionState);
        NoErrors();
    }

    [Fact]
    public void ACargoBeyondTheNeedThrownOverTheBedLeavesTheCountAsItWas()
    {
        EnterTask(1001);
        LoadCargo(ShipmentCargosObj.ShipmentCargoType.BigBox, 1);
        // A flick of 1000 throws the second big box past the bed. That box is beyond what task
        // 1001 needs, and the count does not change.
        LoadCargo(ShipmentCargosObj.ShipmentCargoType.BigBox, 1, 1000);
        Assert.Equal(12, BaseDialog<ShipmentDialog>.Instance._cargoShowItem.SettleCargos());   // the one big box counted: 12 coins
    }

    [Fact]
    public void AThrowIsArmedByAFlickUpAndLaunchedOnRelease()
    {
        EnterTask(1003);
        // A plain tap with no hold or flick launches no cargo, so no CargoSpot is active.
        Device.Tap("ThrowButton/WoodBtn");
        Assert.DoesNotContain(Object.FindObjectsOfType<CargoSpot>(), c => c.gameObject.activeInHierarchy);

        Device.Hold("ThrowButton/WoodBtn");
        Device.Drag("ThrowButton/WoodBtn", 0, 200);
        Device.Release("ThrowButton/WoodBtn");
        EngineHost.Wait(0.1f);
        // Single throws if no cargo or more than one cargo is active 0.1 s after release. A thrown
        // cargo has gravity on and is already moving.
        Rigidbody cargo = Object.FindObjectsOfType<CargoSpot>().Single(c => c.gameObject.activeInHierarchy).GetComponent<Rigidbody>();
        Assert.True(cargo.useGravity);
        Assert.True(cargo.velocity.magnitude > 0);
        NoErrors();
    }

    [Fact]
    public void ATaskAimsDoneStateReachesItsListenersOnce()
    {
        GameHost.Start(6);
        // The dialog is shown first so the aim's item appears on screen when the aim is created.
        BaseDialog<TaskAimDialog>.Instance.Show();
        TaskAim aim = BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(4001001);
        int changes = 0, dones = 0;
        // Any state change other than Done fails inside the handler.
        aim.OnStageChangeEvent += state => { Assert.Equal(TaskAim.TaskAimState.Done, state); changes++; };
        aim.OnAimDoneEvent += () => dones++;
        Assert.Contains("Go to the patient", Device.Screen());

        aim.TaskAimDone();
        // A second TaskAimDone on a finished aim raises neither event again.
        aim.TaskAimDone();
        // The done aim's item is removed within this 3 s wait.
        EngineHost.Wait(3);

        Assert.Equal(1, changes);
        Assert.Equal(1, dones);
        Assert.DoesNotContain("Go to the patient", Device.Screen());

        // items cleared within the second after an aim is done: the next aim's item stays
        BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(4001001).TaskAimDone();
        // Clearing and creating a new aim right after one is done checks that the done aim's
        // delayed removal does not take the new aim's item.
        BaseSinglton<TaskAimManager>.Instance.ClearAllTaskAim();
        BaseSinglton<TaskAimManager>.Instance.CreateTaskAim(4001001);
        EngineHost.Wait(3);
        Assert.Contains("Go to the patient", Device.Screen());
    }

    [Fact]
    public void EndlessModeIsBoughtThenScoresDeliveriesAndSettlesTheRecordWhenTimeRunsOut()
    {
        GameHost.Start(6);
        // 3000 is the whole price of endless task 2001, so the money is 0 after buying.
        SaveDataManager.Instance.AddMoney(3000);
        TaskInfo info = SaveDataManager.Instance.GetTaskInfo(2001);
        // The info dialog is opened straight from the TaskInfo, without going through the map.
        BaseDialog<EndlessPickPatientTaskInfoDialog>.Instance.ShowByAnim(info);
        EngineHost.Wait(1);
        Device.Tap("EndlessPickPatientTaskInfoPanel/Window/BtnBuy");
        EngineHost.Wait(1);
        Device.Tap("MakeSurePanel/Window/BtnYes");
        EngineHost.Wait(1);
        Assert.True(info.IsUnlock);
        Assert.Equal(0, SaveDataManager.Instance.Money);

        Device.Tap("EndlessPickPatientTaskInfoPanel/Window/BtnStart");
        EngineHost.Wait(2);
        var mission = (EndlessPickPatientMission)Missions.CurMission;
        LoadAllCargo(mission.Job.CurEndlessPickPatientContent.ShipmentGameId);
        float countDown = mission.CountDown;
        Missions.InvokeAddMissionTimeEvent(60);
        // Adding 60 s through the mission time event raises CountDown by 60, compared to one
        // decimal place.
        Assert.Equal(countDown + 60, mission.CountDown, 1);

        DriveTo(mission.Job.CurPatinentPos);
        // Reaching the patient marks the mission as carrying cached data; the hospital trigger
        // then scores the delivery as 10.
        Assert.True(mission.HaveCacheDate);
        DriveTo(mission.Job.HospitalTrigger.transform.position);
        Assert.Equal(10, mission.Score);
        EngineHost.Wait(2);

        mission.CountDown = 0.5f;
        // When time runs out the endless run settles. The score of 10 becomes both the record and
        // 10 money.
        EngineHost.Wait(2);
        Assert.Equal(10, info.Record);
        Assert.Equal(10, SaveDataManager.Instance.Money);
        Assert.NotNull(GameHost.Find("EndlessPickPatientSettlePanel"));
        NoErrors();
    }
}
