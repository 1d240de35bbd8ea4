/*
 * Drives the game's free-drive mode end to end through simulated taps, holds, drags, keys and
 * tilts, and checks the car, the HUD, street props and save data against expected numbers. Each
 * test begins from a fresh host, through FreeDrive or GameHost.Start, so no test sees another
 * test's state. Cars, Speed and Hud read the current singletons on every access, because each
 * fresh start replaces them. Drive pairs a gear tap with a timed hold of the gas, and most tests
 * use it to bring the car up to speed before measuring.
 */
using CitySimulation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Driving: free drive from the main menu, the HUD's pedals, gears and steering, durability, crashes,
// break-down and repair, lights and sound.
public class DrivingTests
{
    /// <summary>
    /// Expression-bodied, so it reads VehicleManager.Instance again on each use instead of keeping
    /// an instance that the next GameHost.Fresh would replace.
    /// </summary>
    private static VehicleManager Cars => VehicleManager.Instance;
    /// <summary>
    /// Signed speed: it goes negative in reverse. The tests multiply it by 3.6 to match the HUD's
    /// speed label.
    /// </summary>
    private static float Speed => Cars.CurVehicleController.speed;
    private static ControlDialog Hud => BaseDialog<ControlDialog>.Instance;

    // From the main menu through the garage's Go button to the driving HUD.
    private static void FreeDrive(bool missionGuideDone = false)
    {
        // Six seconds of frames lets scene 0 boot before the first tap.
        GameHost.Start(6);
        // Set after the boot and before the garage opens. With false, pause and repair stay
        // disabled, as the first test checks.
        PlayerPrefsTools.SetIsCompleteMissionGuide(missionGuideDone);
        Device.Tap("BtnFreeMode");
        EngineHost.Wait(2);
        Device.Tap("BtnStart");
        EngineHost.Wait(3);
    }

    private static void Drive(string gear, float seconds)
    {
        // The gear name is appended, so "GearD" becomes "GearSelect/GearD", which GameHost.Find
        // matches as a path suffix.
        Device.Tap("GearSelect/" + gear);
        Device.Hold("BtnGas");
        EngineHost.Wait(seconds);
        // The gas is released before returning, so later checks see a coasting car, not one that
        // is still accelerating.
        Device.Release("BtnGas");
    }

    [Fact]
    public void FreeDriveShowsTheHudInParkWithTheEngineRunning()
    {
        FreeDrive();

        Assert.True(Hud.IsVisble);
        string screen = Device.Screen();
        // The quotes around each expected label make only a whole label match, not part of a
        // longer one.
        Assert.Contains("\"Durability: 100.0%\"", screen);
        Assert.Contains("\"Speed\"", screen);
        Assert.Equal(TransmissionGearSelector.P, Cars.CurGearBox.TransmissionGearSelector);
        Assert.True(GameHost.Find("GearSelect/GearP/Select").activeSelf);
        Assert.True(Cars.CurVehicleData.AudioController.VehicleAudio.enabled);
        // The HUD's phone input must target the current controller, or the pedals and steering
        // would move nothing.
        Assert.Same(Cars.CurVehicleController, Cars.CarPhoneInput.Target);
        // Pause and repair wait for the mission guide.
        Assert.False(GameHost.Find("ControlDialog/BtnPause").GetComponent<Button>().interactable);
        Assert.False(GameHost.Find("ControlDialog/BtnRepair").GetComponent<Button>().interactable);

        // money counts up to the new value over a second
        Text money = GameHost.Find("ControlDialog/InfoMoney/TxtValue").GetComponent<Text>();
        SaveDataManager.Instance.AddMoney(100);
        EngineHost.Wait(0.5f);
        // Half a second into a one-second count the label shows some value between the old 0 and
        // the new 100.
        Assert.InRange(int.Parse(money.text), 1, 99);
        EngineHost.Wait(1);
        Assert.Equal("100", money.text);

        bool done = false;
        // The callback reads IsVisble when the hide animation finishes, so done is true only if
        // the dialog is already hidden by then.
        Hud.HideByAnim(() => done = Hud.IsVisble == false);
        EngineHost.Wait(1);
        Assert.True(done);
    }

    [Fact]
    public void GasMovesTheCarForwardInDAndBackwardInRAndTheBrakeStopsIt()
    {
        FreeDrive();
        Transform car = Cars.CurVehicleController.transform;
        // Start position and facing are taken in park, so the dot product measures travel along
        // the original heading.
        Vector3 start = car.position, forward = car.forward;

        Drive("GearD", 2);
        Assert.True(Speed > 5);
        Assert.True(Vector3.Dot(car.position - start, forward) > 5);
        // For example, a speed of 8.4 gives 30.24, which prints as "30" with F0.
        Assert.Contains("\"" + Mathf.Abs(Speed * 3.6f).ToString("F0") + "\"", Device.Screen());

        Device.Hold("BtnBrake");
        // The brake light turns on as soon as the button is held, before any frames run.
        Assert.True(Cars.CurVehicleData.VehicleLight.BrakeLight.activeSelf);
        EngineHost.Wait(2);
        // Precision 2: the speed must round to 0.00.
        Assert.Equal(0, Speed, 2);
        Device.Release("BtnBrake");
        Assert.False(Cars.CurVehicleData.VehicleLight.BrakeLight.activeSelf);

        Drive("GearR", 2);
        Assert.True(Speed < -3);
        Assert.NotNull(GameHost.Find("GearSelect/GearR/Select"));
        // Find skips inactive objects, so a null here means the D marker is hidden once R is
        // selected.
        Assert.Null(GameHost.Find("GearSelect/GearD/Select"));
    }

    [Fact]
    public void InDTheCarCreepsWithoutPedalsAndInPGasDoesNothingButHint()
    {
        FreeDrive();
        Animation anim = GameHost.Find("UICanvas/ControlDialog").GetComponent<Animation>();

        Device.Hold("BtnGas");
        // In P the gas only plays the hint animation, which stops on release, and the speed stays
        // 0.
        Assert.True(anim.IsPlaying("GearP_Tips_Auto"));
        EngineHost.Wait(1);
        Assert.Equal(0, Speed, 2);
        Device.Release("BtnGas");
        Assert.False(anim.IsPlaying("GearP_Tips_Auto"));

        Device.Tap("GearSelect/GearD");
        EngineHost.Wait(3);
        // With no pedal pressed, D alone creeps the car to between 1 and 3.5 after three seconds.
        Assert.InRange(Speed, 1, 3.5f);
    }

    [Fact]
    public void ParkingWhileBrakingReleasesTheBrakeAndIgnoresTheNextBrakeUp()
    {
        FreeDrive();
        Drive("GearD", 1);
        Device.Hold("BtnBrake");

        // The car is parked from code while the brake button is still held down.
        Cars.StopCurVehicleToGearP();

        // Parking clears both the brake state and the brake light at once.
        Assert.False(Cars.CarPhoneInput.IsBakeOn);
        Assert.False(Cars.CurVehicleData.VehicleLight.BrakeLight.activeSelf);
        Assert.True(GameHost.Find("GearSelect/GearP/Select").activeSelf);
        // A new press comes while the first press's release is still pending. That release is
        // swallowed, so the brake needs one more release to turn off.
        Device.Hold("BtnBrake");
        Device.Release("BtnBrake");  // the ignored up of the first press
        Assert.True(Cars.CarPhoneInput.IsBakeOn);
        Device.Release("BtnBrake");
        Assert.False(Cars.CarPhoneInput.IsBakeOn);
    }

    [Fact]
    public void SteeringButtonsRampToFullLockAndSnapBack()
    {
        FreeDrive();
        Drive("GearD", 1);
        float yaw = Cars.CurVehicleController.transform.eulerAngles.y;

        Device.Hold("Steering3/BtnRight");
        EngineHost.Wait(0.5f);
        // Half a second of holding lands between 0.3 and 0.7. A second later the axis reaches full
        // lock at 1, and 0.1 s after release it is back at 0.
        Assert.InRange(Cars.CarPhoneInput.SteerAxis, 0.3f, 0.7f);
        EngineHost.Wait(1);
        Assert.Equal(1, Cars.CarPhoneInput.SteerAxis, 3);
        Assert.True(Mathf.DeltaAngle(yaw, Cars.CurVehicleController.transform.eulerAngles.y) > 5);
        Device.Release("Steering3/BtnRight");
        EngineHost.Wait(0.1f);
        Assert.Equal(0, Cars.CarPhoneInput.SteerAxis, 3);
    }

    [Fact]
    public void SwitchingTheControlModeShowsOneWidgetAndItSteers()
    {
        FreeDrive();

        // Each switch removes the previous mode's widget from the active hierarchy, which the null
        // from Find proves.
        Hud.SwitchControlMode(ControlMode.LineSteer);
        Assert.Null(GameHost.Find("ControlDialog/Steering3"));
        Device.Hold("Steering2/SteerScrollBar");
        // Sliding the bar to 0, its left end, gives full left lock of -1.
        Device.Slide("Steering2/SteerScrollBar", 0);
        EngineHost.Wait(0.1f);
        Assert.Equal(-1, Cars.CarPhoneInput.SteerAxis, 3);
        Device.Release("Steering2/SteerScrollBar");
        // After release the line steer drifts back to centre within 4.5 s, instead of snapping
        // like the buttons.
        EngineHost.Wait(4.5f);
        Assert.Equal(0, Cars.CarPhoneInput.SteerAxis, 2);

        Hud.SwitchControlMode(ControlMode.EmulationSteer);
        Assert.Null(GameHost.Find("ControlDialog/Steering2"));
        ControlModeEmulation wheel = GameHost.Find("UICanvas/ControlDialog").GetComponent<ControlModeEmulation>();
        Vector3 at = GameHost.Find("Steering1/ImgSteering").transform.position;
        Vector2 press = new Vector2(at.x, at.y), center = wheel.SteerCenterPos;
        Device.Hold("Steering1/ImgSteering");
        // a quarter turn clockwise around the wheel's centre
        Vector2 d = press - center, to = center + new Vector2(d.y, -d.x) - press;
        Device.Drag("Steering1/ImgSteering", to.x, to.y);
        EngineHost.Wait(0.1f);
        // A 90-degree turn over the 470 degrees in the expected value gives about 0.19.
        Assert.Equal(90f / 470f, Cars.CarPhoneInput.SteerAxis, 2);
        Device.Release("Steering1/ImgSteering");

        Hud.SwitchControlMode(ControlMode.GravitySensor);
        Assert.Null(GameHost.Find("ControlDialog/Steering1"));
        EngineHost.Wait(0.1f);
        // With no tilt yet, the sensor mode reads exactly 0.
        Assert.Equal(0, Cars.CarPhoneInput.SteerAxis);
        // A tilt along x steers to the positive side.
        Device.Tilt(new Vector3(0.3f, 0, 0));
        EngineHost.Wait(0.1f);
        Assert.True(Cars.CarPhoneInput.SteerAxis > 0);
    }

    // Nothing in the game adds the joystick input; on a car that carries it, keys drive as the input axes say.
    [Fact]
    public void KeysDriveACarThatCarriesTheJoystickInput()
    {
        FreeDrive();
        Transform car = Cars.CurVehicleController.transform;
        Cars.CarPhoneInput.enabled = false;   // the HUD's input, which would set the same controls
        car.gameObject.AddComponent<CarJoystickInput>();
        // One E press shifts from P up to D within a single frame.
        Device.Key("E");
        EngineHost.Frame();
        Assert.Equal(TransmissionGearSelector.D, Cars.CurGearBox.TransmissionGearSelector);

        float yaw = car.eulerAngles.y;
        Device.Key("UpArrow", 3);
        Device.Key("D", 1);
        EngineHost.Wait(3);
        // The message carries the measured speed, so a failure shows how far short it fell.
        Assert.True(Speed > 5, "speed " + Speed);
        Assert.True(Mathf.DeltaAngle(yaw, car.eulerAngles.y) > 5);
    }

    [Fact]
    public void DrivingWearsTheCarAndACrashCostsItsImpulse()
    {
        FreeDrive();
        GameObject car = Cars.CurDriveVehicleObj;
        Drive("GearD", 3);
        float before = Cars.CurVehicleImpact.CurSurplusDruablePercent;
        // Three seconds of plain driving wear removes between 0.05 % and 1 %.
        Assert.InRange(before, 0.99f, 0.9995f);

        // The speed just before impact is kept, because the expected loss is based on it.
        float speed = Speed;
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 4, 1);
        // The wall is placed two metres ahead, so the car hits it early in the half-second wait.
        wall.transform.position = car.transform.position + car.transform.forward * 2;
        // For example, hitting at 12 leaves before − 0.12.
        EngineHost.Wait(0.5f);

        // the impulse that stops the car: speed × mass, of a total of 100 × mass
        Assert.Equal(before - speed / 100, Cars.CurVehicleImpact.CurSurplusDruablePercent, 2);
    }

    [Fact]
    public void DrivingIntoAStreetPropKnocksItAwayAndCostsDurability()
    {
        FreeDrive();
        AdBox adBox = Object.FindObjectOfType<AdBox>();   // the City's first prop, straight ahead
        Vector3 at = adBox.transform.position;
        Drive("GearD", 6);
        // A hit prop stops being kinematic so physics can throw it, and it must end up more than 5
        // m from where it stood.
        Assert.False(adBox.CurRigidbody.isKinematic);
        Assert.True(Vector3.Distance(at, adBox.transform.position) > 5);
        // A full-speed hit on the prop costs between 5 % and 50 % of durability.
        Assert.InRange(Cars.CurVehicleImpact.CurSurplusDruablePercent, 0.5f, 0.95f);

        // a loose prop, met from the side at about 40 km/h, costs only its share (Garbage: 0.001 of the impulse) and is cleared
        Cars.StopCurVehicleToGearP();
        Garbage garbage = Object.FindObjectOfType<Garbage>();
        // Starting 20 m on the prop's -x side and turned to yaw 90, the car faces +x and drives
        // straight at it side-on.
        Cars.CurDriveVehicleObj.transform.position = garbage.transform.position + 20 * Vector3.left;
        Cars.CurDriveVehicleObj.transform.eulerAngles = new Vector3(0, 90, 0);
        float before = Cars.CurVehicleImpact.CurSurplusDruablePercent;
        Drive("GearD", 4);
        // The loss here is capped at 0.005, the prop's small share of the impulse.
        Assert.InRange(Cars.CurVehicleImpact.CurSurplusDruablePercent, before - 0.005f, before);
        EngineHost.Wait(5);
        // Five seconds later the hit prop has been deactivated.
        Assert.False(garbage.gameObject.activeSelf);
    }

    [Fact]
    public void ARestoredStreetPropStandsStillAndAGentleBumpCostsWhatItDidWhenFresh()
    {
        // true enables the pause button, which the give-up step later needs.
        FreeDrive(true);
        AdBox adBox = Object.FindObjectOfType<AdBox>();   // 32 m straight ahead
        float full = Cars.CurVehicleImpact.CurSurplusDruablePercent;
        Device.Tap("GearSelect/GearD");   // creeping at 10 km/h
        EngineHost.Wait(15);
        // This first run creeps into the untouched prop. At that speed the prop stays kinematic,
        // so only this gentle bump is measured.
        float freshBump = full - Cars.CurVehicleImpact.CurSurplusDruablePercent;
        Assert.True(adBox.CurRigidbody.isKinematic);

        Cars.CurDriveVehicleObj.transform.position = Scenes.Center;
        Drive("GearD", 6);   // knocked away, falling on
        EngineHost.Wait(5);
        // Pausing, giving up and confirming leaves the drive, and by then the prop has been put
        // back with zero velocity.
        Device.Tap("ControlDialog/BtnPause");
        EngineHost.Wait(1);
        Device.Tap("Window/BtnRenounce");
        EngineHost.Wait(1);
        Device.Tap("MakeSurePanel/Window/BtnYes");
        EngineHost.Wait(2);
        Assert.Equal(Vector3.zero, adBox.CurRigidbody.velocity);

        Device.Tap("BtnFreeMode");
        EngineHost.Wait(2);
        Device.Tap("BtnStart");
        EngineHost.Wait(3);
        // Durability is read again before the second creep, so only that run's loss is compared.
        float restored = Cars.CurVehicleImpact.CurSurplusDruablePercent;
        Device.Tap("GearSelect/GearD");
        EngineHost.Wait(15);
        Assert.True(adBox.CurRigidbody.isKinematic);
        // The same creep into the same prop must cost the same to three places, which holds only
        // if the prop came back kinematic and in place.
        Assert.Equal(freshBump, restored - Cars.CurVehicleImpact.CurSurplusDruablePercent, 3);
    }

    [Fact]
    public void ARecoveredStreetPropWaitsItsWholeDelayAgainBeforeItIsClearedAndAClearedOneComesBack()
    {
        GameHost.Start(6);
        BaseImpactItem hydrant = Object.FindObjectOfType<FireHydrant>();   // 10 s; the others 4 or 5 s
        BaseImpactItem[] props = { hydrant, Object.FindObjectOfType<Bench>(), Object.FindObjectOfType<LightFire>(),
            Object.FindObjectOfType<Garbage>(), Object.FindObjectOfType<Mailbox>(), Object.FindObjectOfType<MetalBarrier>(),
            Object.FindObjectOfType<TrashBin>(), Object.FindObjectOfType<AdBox>() };
        // The hydrant's timer starts 6 s before the others, so at the recovery it has run 9.5 s of
        // its 10.
        hydrant.OpenAutoClean();
        EngineHost.Wait(6);
        foreach (BaseImpactItem prop in props) prop.OpenAutoClean();
        EngineHost.Wait(3.5f);   // each still short of its delay
        // Recovery comes mid-count. Afterwards each prop's next OpenAutoClean must wait its full
        // delay from zero, so none is gone 3.5 s later, the hydrant included.
        PlayerData.Instance.CityConfig.RecoverImpactItem();

        foreach (BaseImpactItem prop in props) prop.OpenAutoClean();
        EngineHost.Wait(3.5f);
        Assert.All(props, prop => Assert.True(prop.gameObject.activeSelf, prop.name));

        EngineHost.Wait(7);   // past every delay: each is cleared, and the recovery brings it back
        Assert.DoesNotContain(props, prop => prop.gameObject.activeSelf);
        // The recovery reactivates props that were already cleared.
        PlayerData.Instance.CityConfig.RecoverImpactItem();
        Assert.All(props, prop => Assert.True(prop.gameObject.activeSelf, prop.name));
    }

    [Fact]
    public void TheBrokenEffectKeepsItsColoursAndFadeTimesAndTakesTheDamageAsAlpha()
    {
        // No scene boot here: a fresh engine and fresh statics are enough for one component.
        GameHost.Fresh();
        TestEffectBroken effect = new GameObject("Smoke").AddComponent<TestEffectBroken>();
        effect.Fx = effect.gameObject.AddComponent<ParticleSystem>();
        UnityEngine.Gradient configured = new UnityEngine.Gradient();
        configured.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.blue, 1) },
            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        ParticleSystem.ColorOverLifetimeModule colorOver = effect.Fx.colorOverLifetime;
        colorOver.color = configured;

        // The damage 0.3 becomes every alpha key, while the colour keys and their times stay as
        // configured.
        effect.PlayBrokenEffect(0.3f);
        UnityEngine.Gradient played = effect.Fx.colorOverLifetime.color.gradient;
        Assert.Equal(configured.colorKeys, played.colorKeys);
        Assert.Equal(new[] { new GradientAlphaKey(0.3f, 0), new GradientAlphaKey(0.3f, 1) }, played.alphaKeys);
    }

    [Fact]
    public void LowDurabilityWarnsAndAnEmptyCarBreaksDownUntilRepaired()
    {
        FreeDrive(true);
        int id = Cars.CurVehicleData.VehicleId;
        Drive("GearD", 2);
        float healthy = Speed;
        Cars.StopCurVehicleToGearP();

        // Removing 95 × mass of a total of 100 × mass leaves 5 %, which raises the warning dialog
        // and sets the saved warn flag.
        Cars.CurVehicleImpact.ChangeDurable(-95 * Cars.CurVehicleImpact.CurRigidbody.mass);   // of 100 × mass
        Assert.True(WarnDialog.Instance.IsVisble);
        Assert.True(SaveDataManager.Instance.GetDurableWarn(id));

        // Writing 0 straight to the save and then refreshing loads it into the current car.
        SaveDataManager.Instance.SaveDurableInfo(id, 0);
        Cars.RefreshCurVehicleProperty();
        EngineHost.Wait(1);
        Assert.Contains("\"Durability: 0.0%\"", Device.Screen());
        Drive("GearD", 2);
        Assert.InRange(Speed / healthy, 0.1f, 0.3f);  // a quarter of the power, not a half

        Cars.StopCurVehicleToGearP();
        Device.Tap("ControlDialog/BtnRepair");
        EngineHost.Wait(1);
        // Watching the ad in the repair dialog restores full durability and clears the warn flag.
        Device.Tap("BtnWatchAd");
        EngineHost.Wait(1);
        Assert.Equal(1, Cars.CurVehicleImpact.CurSurplusDruablePercent, 3);
        Assert.False(SaveDataManager.Instance.GetDurableWarn(id));
        Drive("GearD", 2);
        // At full durability the same two-second run reaches the healthy speed to one decimal.
        Assert.Equal(healthy, Speed, 1);
    }

    [Fact]
    public void HalfDurabilityHalvesThePowerOfAnUpgradedCar()
    {
        FreeDrive();
        int id = Cars.CurVehicleData.VehicleId;
        Drive("GearD", 2);
        float healthy = Speed;
        Cars.StopCurVehicleToGearP();

        // durability level 5: a total of 150; 60 is 40 %
        for (int i = 0; i < 5; i++)
        {
            // Five single-level upgrades of the durability property.
            SaveDataManager.Instance.GetVehicleInfo(id).AddPropertyLv(1, VehiclePropertyType.Durable);
        }
        SaveDataManager.Instance.SaveDurableInfo(id, 60);
        Cars.RefreshCurVehicleProperty();
        Drive("GearD", 2);
        // At 40 % durability the run reaches about half of the fresh car's speed.
        Assert.InRange(Speed / healthy, 0.45f, 0.55f);
    }

    [Fact]
    public void TheForwardDriveGuideLeadsFromGearDToTheGas()
    {
        FreeDrive();
        Transform guide = GameHost.Find("UICanvas/ControlDialog").transform.Find("GuidePanel");

        Hud.GuideAccordingToSort(NoviceGuideManager.GuideDriveState.MoveForward);
        Assert.True(guide.Find("StepForward/Step1").gameObject.activeSelf);
        // The gear selector becomes the last sibling of the guide's parent, so it is drawn above
        // the guide.
        Assert.Same(GameHost.Find("ControlDialog/GearSelect").transform, guide.parent.GetChild(guide.parent.childCount - 1));

        Device.Tap("GearSelect/GearD");
        Assert.False(guide.Find("StepForward/Step1").gameObject.activeSelf);
        Assert.True(guide.Find("StepForward/Step2").gameObject.activeSelf);

        Device.Hold("BtnGas");
        Assert.False(guide.Find("StepForward/Step2").gameObject.activeSelf);
        // Once the gas is held, the guide panel's alpha drops to 0 at once.
        Assert.Equal(0, guide.GetComponent<CanvasGroup>().alpha);
        EngineHost.Wait(1);
        Device.Release("BtnGas");
        Assert.True(Speed > 2);
    }

    [Fact]
    public void ATrialCarIsDrivenAndGivenBackRepaired()
    {
        FreeDrive();

        // 1002 is tried, and 1001 is the car free drive starts with, as the checks after the
        // return show.
        Cars.TryVehicle(1002);
        EngineHost.Wait(1);
        Assert.Equal(1002, Cars.CurVehicleData.VehicleId);
        Assert.True(Cars.GetIsTryingVehicle);
        Cars.CurVehicleImpact.ChangeDurable(-50);
        // The damaged durability is written to the save before the car is given back.
        Cars.SaveCurVehicleDurableInfo();

        Cars.MissionBackFreeDriver();
        EngineHost.Wait(1);
        Assert.Equal(1001, Cars.CurVehicleData.VehicleId);
        Assert.Equal(1001, SaveDataManager.Instance.CurDriveVehicleId);
        Assert.False(Cars.GetIsTryingVehicle);
        // The trial car's saved coefficient is 110 despite the 50 lost while it was driven.
        Assert.Equal(110, SaveDataManager.Instance.GetVehicleInfo(1002).CurDurableCoef);
        // After the return only one car's data stays loaded.
        Assert.Single(Cars.DicVehicleData);
    }

    [Fact]
    public void PauseOpensThePauseDialogOnceTheMissionGuideIsDone()
    {
        FreeDrive(true);

        Device.Tap("ControlDialog/BtnPause");
        EngineHost.Wait(1);

        Assert.True(BaseDialog<NormalPickPatientPauseDialog>.Instance.IsVisble);

        // give up, then cancel: the game stays paused behind the pause screen
        Device.Tap("Window/BtnRenounce");
        EngineHost.Wait(1);
        Device.Tap("MakeSurePanel/Window/BtnNo");
        EngineHost.Wait(1);
        Assert.False(BaseDialog<MakeSureDialog>.Instance.IsVisble);
        // Cancelling the give-up leaves timeScale at 0.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TheEngineAndSirenFollowTheSoundSwitchAndTheGearResetsWhenTheCarIsShownAgain()
    {
        FreeDrive();
        AmbulanceAudioController audio = Cars.CurVehicleData.AudioController;
        // The siren must be playing for the mute, volume and stop checks to mean anything.
        audio.PlayAlarmSound();

        PlayerPrefsTools.SetSoundSwitch(false);
        Assert.True(audio.AlarmSound.Source.mute);
        PlayerPrefsTools.SetSoundSwitch(true);
        Assert.False(audio.AlarmSound.Source.mute);
        // Turning the sound back on restores a volume of 0.3.
        Assert.Equal(0.3f, audio.AlarmSound.Source.volume, 3);

        Cars.MissionBackFreeDriver();
        // Going back to free drive stops the siren.
        Assert.False(audio.AlarmSound.Source.isPlaying);

        Device.Tap("GearSelect/GearD");
        Cars.CurVehicleData.SetVisble(false);
        Cars.CurVehicleData.SetVisble(true);
        // D was selected, but hiding and showing the car puts it back in P.
        Assert.Equal(TransmissionGearSelector.P, Cars.CurGearBox.TransmissionGearSelector);
    }
}
