/*
 * Runs the game through the engine host and checks the city pickups: where money and repair spawn
 * and when they expire, what driving into each kind gives, and closing a kind. It also checks the
 * shipment coin's flight back into its pool, the minimap's modes and cameras, and the global map's
 * legend, pinch zoom and pan limits. Most tests use WaitFast so that the spawn and life timers run
 * out in a short wait.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// City pickups (money, repair, time), their fly-to-player effect, shipment coins, the minimap and the global map.
public class CollectTests
{
    /// <summary>
    /// Only components whose object is active in the hierarchy count, so hidden or pooled pickups
    /// are left out.
    /// </summary>
    private static T[] Live<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    // Game time runs ten times faster while the spawn and life timers count down.
    private static void WaitFast(float gameSeconds)
    {
        Time.timeScale = 10;
        // Game time runs at ten times speed, so 125 game seconds take a wait of 12.5.
        EngineHost.Wait(gameSeconds / 10);
        // Put back so that later waits in the same test run at normal speed.
        Time.timeScale = 1;
    }

    [Fact]
    public void FirstRunSpawnsMoneyAndRepairAtConfigPointsAndSpawnedOnesExpire()
    {
        GameHost.Start(6);
        // Made by hand at a fixed point; it is left out of the spawned money checked below and
        // must outlive them.
        GameObject guideMoney = BaseSinglton<CollectPropManager>.Instance.CreateNewCollectMoney(new Vector3(5, 0.6f, 5));
        WaitFast(125);

        CollectMoney[] money = Live<CollectMoney>().Where(m => m.gameObject != guideMoney).ToArray();
        Assert.InRange(money.Length, 1, 5);
        Assert.NotEmpty(Live<CollectRepair>());
        // The time kind was never opened in this test.
        Assert.Empty(Live<CollectTime>());
        var points = UtilsTools.GetCollectPropConfigList(CollectPropType.Money);
        // Each spawned money lies within its config point's Range on both x and z.
        Assert.All(money, m => Assert.Contains(points, p => Mathf.Abs(m.transform.position.x - p.Position.x) <= p.Range && Mathf.Abs(m.transform.position.z - p.Position.z) <= p.Range));

        Vector3 first = money[0].transform.position;
        WaitFast(181);
        // After 181 more game seconds the first one has either expired or respawned somewhere
        // else.
        Assert.True(!money[0].gameObject.activeSelf || money[0].transform.position != first);
        Assert.True(guideMoney.activeSelf);
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void DrivingIntoPickupsGivesMoneyDurabilityAndTimeThenTheEffectFliesToThePlayer()
    {
        GameHost.Start(6);
        Transform player = BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform;
        VehicleImpact impact = BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.VehicleImpact;
        float added = 0;
        BaseSinglton<MissionManager>.Instance.AddMissionTimeEvent += t => added += t;
        // Lowers durability so that the repair pickup later has room to raise it.
        impact.ChangeDurable(-90 * impact.CurRigidbody.mass);
        float durable = impact.CurSurplusDruablePercent;
        BaseSinglton<CollectPropManager>.Instance.OpenCollectProp(CollectPropType.Time);
        WaitFast(125);

        CollectMoney money = Live<CollectMoney>()[0];
        player.position = money.transform.position;
        EngineHost.Wait(0.2f);
        // One money pickup adds 10 and leaves durability as it was.
        Assert.Equal(10, SaveDataManager.Instance.Money);
        Assert.Equal(durable, impact.CurSurplusDruablePercent);
        Assert.False(money.gameObject.activeSelf);
        GameObject effect = GameHost.Find("EffectCollectMoneyGet(Clone)");
        Assert.NotNull(effect);
        EngineHost.Wait(4);
        Assert.False(effect.activeSelf);

        player.position = Live<CollectRepair>()[0].transform.position;
        EngineHost.Wait(0.2f);
        // Repair raises the percentage by 0.1, compared to 3 decimal places.
        Assert.Equal(durable + 0.1f, impact.CurSurplusDruablePercent, 3);

        player.position = Live<CollectTime>()[0].transform.position;
        EngineHost.Wait(0.2f);
        // Time pickup reports 60 through AddMissionTimeEvent, summed into added.
        Assert.Equal(60, added);
    }

    [Fact]
    public void ClosingAKindRemovesItsPacksAndStopsSpawningIt()
    {
        GameHost.Start(6);
        BaseSinglton<CollectPropManager>.Instance.OpenCollectProp(CollectPropType.Time);
        WaitFast(125);
        Assert.NotEmpty(Live<CollectTime>());

        BaseSinglton<CollectPropManager>.Instance.CloseCollectProp(CollectPropType.Time);
        // Closing removes the live pickups at once, before any wait.
        Assert.Empty(Live<CollectTime>());
        WaitFast(125);
        Assert.Empty(Live<CollectTime>());
        // Other kinds keep spawning.
        Assert.NotEmpty(Live<CollectMoney>());
    }

    [Fact]
    public void ShipmentCoinJumpsThenFliesToTheCoinsMountAndGoesBackToThePool()
    {
        GameHost.Start(6);
        CoinsObj coin = CoinsObj.New();
        coin.Obj.SetActive(true);
        EngineHost.Wait(0.2f);
        // Right after activation the coin moves upward.
        Assert.True(coin.Obj.GetComponent<Rigidbody>().velocity.y > 0);

        EngineHost.Wait(3.4f);
        Assert.True(coin.Obj.GetComponent<Rigidbody>().isKinematic);
        EngineHost.Wait(1);
        Assert.False(coin.Obj.activeSelf);
        // After going inactive, the same instance is handed out again by New.
        Assert.Same(coin, CoinsObj.New());
    }

    [Fact]
    public void MinimapSwitchesModesAndRendersOnlyWhileUnfolded()
    {
        GameHost.Start(6);
        new GameObject("Basketry_Door");
        Device.Tap("BtnFreeMode");
        EngineHost.Wait(1);
        Device.Tap("BtnStart");
        EngineHost.Wait(4);
        MiniMapManager map = BaseSinglton<MiniMapManager>.Instance;
        GameObject cameras = EngineHost.RootObjects().First(r => r.name == "CameraMap(Clone)");
        Text mode = GameHost.Find("MiniMapBlock/TxtMiniMapMode").GetComponent<Text>();
        Assert.Equal("3D follow", mode.text);

        Device.Tap("MiniMapBlock/BtnRight");
        Assert.Equal(MiniMapManager.MiniMapMode.LookDownFollow2D, map.CurMode);
        // From 3D follow, one step right gives 2D follow; two steps left then pass through 3D
        // follow to 2D overview.
        Assert.Equal("2D follow", mode.text);
        Device.Tap("MiniMapBlock/BtnLeft");
        Device.Tap("MiniMapBlock/BtnLeft");
        Assert.Equal("2D overview", mode.text);
        Assert.True(cameras.activeSelf);
        // Minimap image shows what the look-down camera renders.
        Assert.Same(GameHost.Find("MiniMapDialog/MiniMapRenderTex").GetComponent<RawImage>().texture, cameras.transform.Find("CameraMapLookDown").GetComponent<CameraMapLookDown>().Camera.targetTexture);

        Device.Tap("MiniMapBlock/BtnShrink");
        // Shrinking turns the map cameras off, unfolding turns them on, and hiding the control
        // dialog turns them off again.
        Assert.False(cameras.activeSelf);
        Device.Tap("MiniMapDialog/BtnUnfold");
        Assert.True(cameras.activeSelf);
        BaseDialog<ControlDialog>.Instance.Hide();
        Assert.False(cameras.activeSelf);
    }

    private static GameObject Icon(MapIconType type)
    {
        GameObject go = new GameObject(type.ToString());
        // Kept inactive while MapIcon is added, so its Awake and OnEnable run only after IconType
        // is set.
        go.SetActive(false);
        go.AddComponent<MapIcon>().IconType = type;
        go.SetActive(true);
        return go;
    }

    private static string Legend()
    {
        Transform content = GameHost.Find("GobalMapDialog/MapIconContent").transform;
        // Legend entries in hierarchy order, hidden ones left out.
        return string.Join(",", content.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text));
    }

    [Fact]
    public void GlobalMapListsPresentIconTypesInOrderAndPinchZoomAndPanStayWithinLimits()
    {
        GameHost.Start(6);
        GameObject money = BaseSinglton<CollectPropManager>.Instance.CreateNewCollectMoney(GameConfig.Collect_Money_Init_Pos);
        BaseDialog<GobalMapDiaolg>.Instance.Show();
        Assert.True(BaseSinglton<MiniMapManager>.Instance.IsOpenGobalMap);
        Icon(MapIconType.Hospital);
        // Hospital was added after the money yet is listed before Coins, so the legend follows a
        // fixed type order, not the order of creation.
        Assert.Equal("My vehicle,Hospital,Coins", Legend());
        money.SetActive(false);
        // Hiding the only money icon removes Coins from the legend.
        Assert.Equal("My vehicle,Hospital", Legend());

        RectTransform image = GameHost.Find("MapMask/MiniMapRenderTexGlobal").GetComponent<RawImage>().rectTransform;
        Device.Pinch("GobalMapDialog/MapMask", 2);
        // 200 pixels between the fingers widen by 200: 200 / 720 of the screen's height, twice that in scale
        Assert.Equal(1 + 2 * 200f / 720, image.localScale.x, 3);
        Device.Pinch("GobalMapDialog/MapMask", 10);
        // A tenfold pinch stops at a scale of 3.
        Assert.Equal(3f, image.localScale.x);
        Device.Hold("GobalMapDialog/MapMask");
        Device.Drag("GobalMapDialog/MapMask", 3000, 0);
        Device.Release("GobalMapDialog/MapMask");
        // 3 × 600 wide on an 800 wide canvas: it pans at most 500 either way
        Assert.Equal(500f, image.anchoredPosition.x, 3);

        Device.Tap("GobalMapDialog/BtnClose");
        Assert.False(BaseSinglton<MiniMapManager>.Instance.IsOpenGobalMap);
        BaseDialog<GobalMapDiaolg>.Instance.Show();
        // Reopening the map starts again at a scale of 1.
        Assert.Equal(1f, image.localScale.x);
    }
}
