/*
 * Static helpers shared across the game. Config lookups go through ContentManager's dictionaries
 * by id, and prefabs, sprites and textures load from Resources. Other helpers walk GameObject
 * hierarchies to set layers and tags or to save and restore child order, and build UI strings. The
 * flow part pauses and resumes time and returns from a mission to the main menu: it may show an
 * interstitial ad, optionally waits behind a curtain, tears the mission down and parks the
 * vehicle, then swaps the panels.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通用工具: 配置查找 资源加载 层级 任务退出
/// </summary>
public static class UtilsTools
{
    /// <summary>
    /// Keys into DicItemContents that the money and repair name and icon properties below read.
    /// </summary>
    private const int ITEM_MONEY_ID = 1001001;
    private const int ITEM_REPAIR_ID = 1001003;

    #region 配置查找

    /// <summary>
    /// A missing id is only logged. The method still returns default(T), which is null for these
    /// content classes, so callers get null rather than an exception.
    /// </summary>
    private static T Find<T>(Dictionary<int, T> dic, int id) where T : BaseContent
    {
        T content;
        if (!dic.TryGetValue(id, out content))
        {
            Debug.LogError("不存在Id:" + id + "的" + typeof(T).Name + "配置");
        }
        return content;
    }

    public static VehicleContent FindVehicleContent(int id) => Find(ContentManager.Instance.DicVehicleContents, id);
    public static TaskContent FindTaskContent(int id) => Find(ContentManager.Instance.DicTaskConents, id);
    public static MissionContent FindMissionContent(int id) => Find(ContentManager.Instance.DicMissionContents, id);
    public static JobPickPatientContent FindJobPickPatientContent(int id) => Find(ContentManager.Instance.DicJobPickPatientContents, id);
    public static JobEndlessPickPatientContent FindJobEndlessPickPatientContent(int id) => Find(ContentManager.Instance.DicJobEndlessPickPatientContents, id);
    public static ShipmentConfigContent FindShipmentConfigContent(int id) => Find(ContentManager.Instance.DicShipmentConfigContents, id);
    public static PlotContent FindPlotContent(int id) => Find(ContentManager.Instance.DicPlotContents, id);
    public static CameraViewConfigContent FindCameraViewConfigContent(int id) => Find(ContentManager.Instance.DicCameraViewConfigContents, id);
    public static SoundContent FindSoundContent(int id) => Find(ContentManager.Instance.DicSoundContents, id);
    public static GuideExplainContent FindGuideExplainContent(int id) => Find(ContentManager.Instance.DicGuideExplainContents, id);
    public static FxContent FindFxContent(int id) => Find(ContentManager.Instance.DicFxContents, id);

    /// <summary>
    /// Scans every collect-prop row on each call and returns a new list in the dictionary's
    /// enumeration order. The list is empty when no row has the given type.
    /// </summary>
    public static List<CollectPropConfigContent> GetCollectPropConfigList(CollectPropType type)
    {
        List<CollectPropConfigContent> list = new List<CollectPropConfigContent>();
        foreach (CollectPropConfigContent content in ContentManager.Instance.DicCollectPropConfigContents.Values)
        {
            if (content.CollectPropType == type)
            {
                list.Add(content);
            }
        }
        return list;
    }

    public static Dictionary<MapIconType, MapIconContent> GetMapIconContentsByType()
    {
        Dictionary<MapIconType, MapIconContent> dic = new Dictionary<MapIconType, MapIconContent>();
        foreach (MapIconContent content in ContentManager.Instance.DicMapIconContents.Values)
        {
            // Indexer assignment, so if two rows share a MapIconType, the row enumerated later
            // replaces the earlier one instead of throwing.
            dic[content.MapIconType] = content;
        }
        return dic;
    }

    /// <summary>
    /// These use the dictionary indexer rather than Find, so a missing item row throws
    /// KeyNotFoundException.
    /// </summary>
    public static string MoneyName => LanguageManager.Instance.GetValue(ContentManager.Instance.DicItemContents[ITEM_MONEY_ID].NameId);
    public static string MoneyIconPath => ContentManager.Instance.DicItemContents[ITEM_MONEY_ID].IconPath;
    public static string RepairName => LanguageManager.Instance.GetValue(ContentManager.Instance.DicItemContents[ITEM_REPAIR_ID].NameId);
    public static string RepairIconPath => ContentManager.Instance.DicItemContents[ITEM_REPAIR_ID].IconPath;

    #endregion

    #region 资源

    public static GameObject LoadGameObject(string resPath)
    {
        return CreateGameObject(resPath);
    }

    public static GameObject CreateGameObject(string resPath, Transform parent = null)
    {
        GameObject prefab = Resources.Load<GameObject>(resPath);
        // With a null parent the clone sits at the scene root. Unlike UIManager's loader, this
        // keeps the "(Clone)" suffix on the name. A path that loads nothing gives Instantiate a
        // null prefab, which throws.
        return Object.Instantiate(prefab, parent);
    }

    public static Sprite LoadSprite(string resPath)
    {
        return Resources.Load<Sprite>(resPath);
    }

    public static Texture LoadTexture(string resPath)
    {
        return Resources.Load<Texture>(resPath);
    }

    #endregion

    #region 物体与层级

    /// <summary>
    /// 递归设置层 except及其子物体不变
    /// </summary>
    public static void SetLayer(GameObject go, int layer, GameObject except = null)
    {
        // Checked before the layer is set, so except and its whole subtree keep their layers. With
        // the default null, every object in the tree is changed.
        if (go == except) return;
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer, except);
        }
    }

    /// <summary>
    /// 递归设置标签
    /// </summary>
    public static void SetTag(GameObject go, string tag)
    {
        // Unity throws if the tag is not defined in the project's tag list.
        go.tag = tag;
        foreach (Transform child in go.transform)
        {
            SetTag(child.gameObject, tag);
        }
    }

    public static void SetBecomeLastHierarchy(Transform tran)
    {
        tran.SetAsLastSibling();
    }

    /// <summary>
    /// 记录子物体的原始顺序
    /// </summary>
    public static void SaveChildsDefaultHierarchy(Transform root, Dictionary<int, Transform> dic)
    {
        // Keys are the children's sibling indices at save time: children A, B, C become {0: A, 1:
        // B, 2: C}.
        dic.Clear();
        for (int i = 0; i < root.childCount; i++)
        {
            dic.Add(i, root.GetChild(i));
        }
    }

    public static void RecoverDefaultHierarchy(Dictionary<int, Transform> dic)
    {
        // Needs keys 0 to Count-1, as SaveChildsDefaultHierarchy writes them. Trace from the order
        // C, A, B: A moves to 0 (A, C, B), then B moves to 1 (A, B, C), then C stays at 2.
        for (int i = 0; i < dic.Count; i++)
        {
            dic[i].SetSiblingIndex(i);
        }
    }

    public static Transform FindRootParentTransform(Transform tran)
    {
        // Returns tran itself when it has no parent.
        return tran.root;
    }

    public static float GetSpeed(Rigidbody rigidbody)
    {
        // Speed in world units per second; the direction of travel is ignored.
        return rigidbody.velocity.magnitude;
    }

    #endregion

    #region 界面

    /// <summary>
    /// "分:秒" 各两位
    /// </summary>
    public static string ConverToDoubleBit(int minute, int second)
    {
        // Example: 5 and 7 give "05:07". Values of 100 or more keep all their digits, so 125
        // minutes gives "125:07".
        return minute.ToString("00") + ":" + second.ToString("00");
    }

    public static string SetTxtColor(string colorHex, string txt)
    {
        // Same output as UITools.SetTxtColor.
        return "<color=" + colorHex + ">" + txt + "</color>";
    }

    /// <summary>
    /// 原生广告区域 {宽, 高, 左下x, 左下y} 屏幕像素
    /// </summary>
    public static float[] GetNativeAdPosAndSize(Vector3 leftDown, Vector3 rightUp)
    {
        Camera uiCamera = UIManager.Instance.UiCamera;
        Vector3 ld = uiCamera.WorldToScreenPoint(leftDown);
        Vector3 ru = uiCamera.WorldToScreenPoint(rightUp);
        // Both corners are world positions projected through the UI camera. Corners at screen
        // (100, 200) and (500, 350) give {400, 150, 100, 200}.
        return new float[] { ru.x - ld.x, ru.y - ld.y, ld.x, ld.y };
    }

    #endregion

    #region 游戏流程

    public static void PauseGame()
    {
        // WaitForSeconds runs on scaled time, so this also holds back TimerManager.AddDelayInvoke
        // calls until time resumes.
        Time.timeScale = 0;
    }

    public static void ResumeGame()
    {
        // Always restores 1, not whatever scale was set before the pause.
        Time.timeScale = 1;
    }

    /// <summary>
    /// 结束当前任务 回到主菜单
    /// </summary>
    /// <param name="isShowInterstitial">是否尝试插屏</param>
    /// <param name="interstitialPercent">插屏概率 百分比</param>
    /// <param name="isPlayCurtain">是否在转场黑幕中切换</param>
    public static void MissionBackMainMenu(bool isShowInterstitial = true, int interstitialPercent = 100, bool isPlayCurtain = false)
    {
        // Integer Random.Range(0, 100) yields 0 to 99, so 100 always passes, 0 never does and 30
        // passes on 30 of the 100 values. No ad is tried until every guide is done, or once no-ads
        // is bought.
        if (isShowInterstitial && GameConfig.IsCompleteAllGuide && !GameConfig.HasBuyNoAds && Random.Range(0, 100) < interstitialPercent)
        {
            AlneNorAdManager.Instance.ShowInterstitial("interstitial");
        }

        if (isPlayCurtain)
        {
            // BackMainMenu runs as the curtain's completion callback, so the teardown happens
            // behind the curtain instead of right away.
            BaseDialog<CurtainDialog>.Instance.PlayCompleteInterlude(BackMainMenu);
        }
        else
        {
            BackMainMenu();
        }
    }

    /// <summary>
    /// 花金币主动解锁任务：金币不足时关闭任务窗口打开充值，否则确认后解锁并刷新窗口
    /// </summary>
    public static void InitiativeUnlockTask(TaskInfo taskInfo, System.Action hideDialog, System.Action refreshDialog)
    {
        int unlockMoney = taskInfo.Content.InitiativeUnlockParam;

        // Strict less-than, so holding exactly the cost is enough to unlock.
        if (SaveDataManager.Instance.Money < unlockMoney)
        {
            hideDialog();
            RechargeDialog.Instance.ShowByAnim(RechargeDialog.ProductSort.Money, LanguageManager.Instance.GetValue(6003009), RechargeDialog.ShowFrom.MoneyNotEnough);
        }
        else
        {
            string makeSureDes = LanguageManager.Instance.GetValueToFormat(1007010, unlockMoney.ToString());
            // Nothing is spent until the player confirms. The refresh runs after the save call, so
            // the reopened view reads the new unlock state.
            MakeSureDialog.Instance.ShowInfo(makeSureDes, () =>
            {
                SaveDataManager.Instance.InitiativeUnlockTask(taskInfo.TaskId, unlockMoney);
                refreshDialog();
            });
        }
    }

    private static void BackMainMenu()
    {
        // Runs first so scaled time flows again even when leaving from a paused mission.
        ResumeGame();

        MissionManager missionManager = BaseSinglton<MissionManager>.Instance;
        if (missionManager.CurMission != null)
        {
            if (missionManager.CurMissionType == MissionType.NormalPickPatientMission)
            {
                // Only normal pick-patient missions restore the AI traffic flow, and they do it
                // before the mission is destroyed.
                missionManager.RecoverAICarFlow();
            }
            missionManager.DestroyCurMission();
        }
        BaseSinglton<RoadCenter>.Instance.RefreshToDataTrafficFlow();
        // Empties the aim list and TaskAimDialog's items so the next task starts with none.
        BaseSinglton<TaskAimManager>.Instance.ClearAllTaskAim();

        //车辆停回展示点
        CitySimulation.VehicleManager vehicleManager = BaseSinglton<CitySimulation.VehicleManager>.Instance;
        // Durability is saved while the vehicle is still in its mission state, before it returns
        // to free driving and its engine is switched off.
        vehicleManager.SaveCurVehicleDurableInfo();
        vehicleManager.MissionBackFreeDriver();
        vehicleManager.FlameoutCurVehicle();
        CityConfig cityConfig = PlayerData.Instance.CityConfig;
        // RandomVehiclePos is called before CurVehicleShowPos is read, and that position then sets
        // both the vehicle and the choose-vehicle camera.
        cityConfig.RandomVehiclePos();
        cityConfig.CurVehicleShowPos.SetVehiclePos(vehicleManager.CurDriveVehicleObj.transform);
        cityConfig.CurVehicleShowPos.SetCameraPos(BaseSinglton<CameraManager>.Instance.CameraChooseVehicle.transform);
        cityConfig.RecoverImpactItem();

        // Every visible registered panel is hidden first, then the main menu opens with its
        // animation and the menu music starts.
        UIManager.Instance.HideAllDialog();
        BaseDialog<NewMainMenuDialog>.Instance.ShowByAnim();
        BaseSinglton<BgmSounds>.Instance.PlayMainMenuBgm();
    }

    #endregion
}
