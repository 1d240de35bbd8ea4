/*
 * Startup object of the first scene. Awake keeps it across scene loads, builds the global modules
 * and sets the first-run and offline-award flags; Start then loads the city scene.
 */
using System;
using System.IO;
using UnityEngine;

//首场景(FirstIn)入口脚本类: 初始化全局模块后进入城市场景
public class FirstInStartIn : MonoBehaviour
{
    //离线超过该秒数才有离线奖励 (见 OfflineAwardDialog)
    private const int OFFLINE_AWARD_MIN_SECONDS = 300;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        BaseSinglton<TimerManager>.Instance.Build();
        LorroFenSdkManager.Instance.Build();

        //配置表需在存档之前载入
        ContentManager content = ContentManager.Instance;
        BaseSinglton<LanguageManager>.Instance.Build();
        UIContent.Instance.Init();

        //存档
        FirstIn.IsFirstIn = !File.Exists(SaveDataManager.PATH_DATA);
        GameConfig.LastLoginTime = SaveDataManager.Instance.OffLineLastLoginTime;
        GameConfig.LoginTime = DateTime.Now;
        // If the last login was 600 s ago, 600 > 300, so the award shows. A freshly created save
        // never shows it.
        GameConfig.IsNeedOfflineAwardShow = !FirstIn.IsFirstIn
            && (GameConfig.LoginTime - GameConfig.LastLoginTime).TotalSeconds > OFFLINE_AWARD_MIN_SECONDS;

        //体力恢复计时 (Start 时补算离线时间, 之后每5秒记录时间)
        gameObject.AddComponent<EnergyConfig>();
    }

    void Start()
    {
        SceneMoudle.SceneManager.Instance.LoadSceneByIndex(SceneNames.City);
    }
}
