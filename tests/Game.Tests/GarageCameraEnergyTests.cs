/*
 * Checks the garage area's three cameras and the energy regeneration timer by booting the game,
 * driving it with simulated input and reading camera transforms, UI text and save data. The energy
 * tests move the save's RecordTime back, through reflection or the Data property. They then send
 * OnApplicationFocus or restart the host on the same data folder, which makes the game count that
 * time as spent away.
 */
using System;
using System.Reflection;
using CitySimulation;
using UnityEngine;
using Xunit;

// The garage area's cameras (main-menu backdrop, showroom orbit, driving chase) and the energy timer.
public class GarageCameraEnergyTests
{
    /// <summary>
    /// The backdrop camera circles this centre at the centre's own height of 15.
    /// </summary>
    private static readonly Vector3 Pivot = new Vector3(-315, 15, 457);

    [Fact]
    public void MainMenuBackdropCameraCirclesThePivot()
    {
        GameHost.Start(6);
        Transform cam = CameraManager.Instance.CameraChooseVehicle.transform;

        Assert.True(CameraManager.Instance.CameraChooseVehicle.Camera.enabled);
        Assert.Equal(15f, cam.position.y, 3);
        // The orbit radius is 28.
        Assert.Equal(28f, Vector3.Distance(cam.position, Pivot), 2);
        Assert.True(cam.position.x > -314.5f);
    }

    [Fact]
    public void ShowroomCameraTurnsWithTheFingerAndKeepsTurningAfterRelease()
    {
        GameHost.Start(6);
        Device.Tap("BtnLevelMode");
        EngineHost.Wait(2);
        CameraExhibitionVehicle cam = CameraManager.Instance.CameraExhibitionVehicle;
        Assert.True(cam.Camera.enabled);
        Assert.Same(cam.RenderTexture, GameHost.Find("GaragePanel/VehicleRenderTexture").GetComponent<UnityEngine.UI.RawImage>().texture);
        Projector_CameraFollow shadow = CameraManager.Instance.Projector_CameraFollow;
        // The shadow projector sits at its target's position offset by (0, 5, -7).
        Assert.True(Vector3.Distance(shadow.Target.position + new Vector3(0, 5, -7), shadow.transform.position) < 0.01f);

        float yaw = cam.transform.eulerAngles.y;
        Device.Hold("GaragePanel/TouchRotaSpace");
        // A drag of 5 % of the screen width turns the camera 18 degrees, so a full-width drag
        // would be 360.
        Device.Drag("GaragePanel/TouchRotaSpace", Screen.width * 0.05f, 0);
        EngineHost.Frame();
        Assert.Equal(yaw + 18f, cam.transform.eulerAngles.y, 2);
        Assert.False(cam.IsOpenFreeMove);

        Device.Release("GaragePanel/TouchRotaSpace");
        yaw = cam.transform.eulerAngles.y;
        EngineHost.Frame();
        // One frame after release the camera keeps turning under the release motion, with free
        // movement still off.
        Assert.True(cam.IsOpenShowAct);
        Assert.True(cam.transform.eulerAngles.y > yaw);
        // Within four seconds that motion ends and free movement resumes.
        EngineHost.Wait(4);
        Assert.False(cam.IsOpenShowAct);
        Assert.True(cam.IsOpenFreeMove);
        // Errors captures stderr since Fresh, so no game error may appear during the whole turn.
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void ChaseCameraSitsBehindTheCarAndClimbsWhenABuildingBlocksTheView()
    {
        GameHost.Start(6);
        Device.Tap("BtnFreeMode");
        EngineHost.Wait(2);
        Device.Tap("ButtonPart/BtnStart");
        EngineHost.Wait(4);
        CameraFollowDrive cam = CameraManager.Instance.CameraFollowDrive;
        Transform car = VehicleManager.Instance.CurVehicleController.transform;

        Assert.True(cam.Camera.enabled);
        Assert.Same(car, cam.Target);
        // The expected spot is 8 back along the camera's view and 4 up from the car.
        Vector3 behind = car.position - cam.transform.forward * 8 + Vector3.up * 4;
        Assert.True(Vector3.Distance(behind, cam.transform.position) < 0.1f);

        GameObject wall = new GameObject("Building");
        wall.layer = LayersName.LayerBuilding;
        // A box on the building layer, placed halfway between the car and the camera.
        wall.transform.position = car.position - cam.transform.forward * 4 + Vector3.up * 2;
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 3, 1);
        EngineHost.Wait(3);

        // With the view blocked, the camera settles 15 above the car.
        Assert.Equal(car.position.y + 15, cam.transform.position.y, 1);
    }

    [Fact]
    public void EnergyCountsDownAndCatchesUpTheTimeTheAppWasAway()
    {
        GameHost.Start(6);
        // Spending 3 of 5 starts the 600-second count, and three seconds in it reads 595 to 599.
        SaveDataManager.Instance.CutEnergy(3);
        EngineHost.Wait(3);
        Assert.True(EnergyConfig.isCounting);
        Assert.InRange(EnergyConfig.EnergyTotalSecond, 595, 599);
        Assert.Contains("\"2/5\"", Device.Screen());

        // 离开 1140 秒, 离开时倒计时还剩 30 秒: 回来时补 2 点, 下一点在 90 秒后
        TimerManager.Instance.SendMessage("OnApplicationFocus", false);
        // The countdown left on leaving is stored in prefs. The time away comes from the save's
        // private RecordTime, set 1140 s back.
        PlayerPrefsTools.SaveEnergyCountDownTime = 30;
        object save = typeof(SaveDataManager).GetField("_saveDataContent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SaveDataManager.Instance);
        save.GetType().GetField("RecordTime").SetValue(save, DateTime.Now.AddSeconds(-1140));
        TimerManager.Instance.SendMessage("OnApplicationFocus", true);
        EngineHost.Wait(3);

        // The first 30 s finish one point, and the remaining 1110 finish another 600 with 510
        // spent of the next, leaving 90. Two points are added to the 2 left, giving 4.
        Assert.Equal(4, SaveDataManager.Instance.Energy);
        // 90 minus the three seconds waited gives 86 to 89.
        Assert.InRange(EnergyConfig.EnergyTotalSecond, 86, 89);
    }

    [Fact]
    public void SpendingAtFullCountsDownFromTenMinutesAlsoAcrossARestart()
    {
        // 满体力时离开了 1000 秒
        string data = GameHost.Start(6);
        SaveDataManager.Instance.Data.RecordTime = DateTime.Now.AddSeconds(-1000);
        // EditorSaveData writes the moved RecordTime, so the restart on the same folder reads it.
        SaveDataManager.Instance.EditorSaveData();
        EngineHost.Quit();
        GameHost.Start(6, data);

        SaveDataManager.Instance.CutEnergy(1);
        EngineHost.Wait(1.1f);
        // Energy was full, so the time away earns nothing: the count starts at ten minutes and
        // shows 09:59 after 1.1 s.
        Assert.Contains("\"09:59\"", Device.Screen());

        // 10 秒后退出, 50 秒后再开: 还剩约 540 秒
        EngineHost.Wait(9);
        EngineHost.Quit();
        // After the quit, RecordTime is pushed 50 s further back to stand for the time before the
        // next start.
        SaveDataManager.Instance.Data.RecordTime = SaveDataManager.Instance.Data.RecordTime.AddSeconds(-50);
        SaveDataManager.Instance.EditorSaveData();
        GameHost.Start(6, data);
        // No point has been regained yet, so energy stays at 4.
        Assert.Equal(4, SaveDataManager.Instance.Energy);
        // 600 minus about 10 s played and 50 s away leaves about 540.
        Assert.InRange(EnergyConfig.EnergyTotalSecond, 530, 540);
    }
}
