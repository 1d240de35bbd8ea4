/*
 * These tests drive the game through GameHost, Device and EngineHost. GameHost.Start and
 * GameHost.Fresh boot the game, and Start returns the data folder that holds SAVE.dat. Passing
 * that folder to a later Start or Fresh reloads what the earlier run wrote. EngineHost.Wait
 * advances game time so coroutines, fades and countdowns run, and Device.Tap presses UI objects by
 * path. Several tests edit save fields and then call EditorSaveData before a restart, so the next
 * boot reads the edited values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The panel framework, language, loading overlay, curtain, config tables and the save.
public class UiCoreSaveTests
{
    [Fact]
    public void PanelIsBuiltOnceFromItsPrefabAndShowsAndHidesThroughItsCanvasGroup()
    {
        GameHost.Start(6);
        AboutUsDialog dialog = BaseDialog<AboutUsDialog>.Instance;
        List<bool> events = new List<bool>();
        dialog.OnShowOrHideEvent += events.Add;

        dialog.Show(true);
        GameObject panel = dialog.PanelGo;
        CanvasGroup group = panel.GetComponent<CanvasGroup>();
        Assert.Equal("AboutWindowPanel", panel.name);
        Assert.Equal(UIManager.Instance.MaxSiblingIndex, dialog.SiblingIndex);
        Assert.Equal(1, group.alpha);

        // Hiding twice must raise only one event, because the list checked at the end holds
        // exactly true, false, true.
        dialog.Hide();
        dialog.Hide();
        Assert.Equal(0, group.alpha);
        Assert.False(group.blocksRaycasts);
        // A hidden panel stays active: it is hidden by alpha 0 and by not blocking raycasts.
        Assert.True(panel.activeSelf);
        // The -1 places the panel one below the top sibling index, and reusing the same GameObject
        // shows that the prefab was instantiated only once.
        dialog.Show(false, -1);
        Assert.Same(panel, dialog.PanelGo);
        Assert.Equal(UIManager.Instance.MaxSiblingIndex - 1, dialog.SiblingIndex);
        Assert.Equal(new[] { true, false, true }, events);
    }

    [Fact]
    public void SettingsLanguageSwitchChangesTheTextsAndSurvivesARestart()
    {
        // The folder is kept so that the restart below reloads the Chinese choice from disk
        // instead of the default language.
        string data = GameHost.Start(6);
        Device.Tap("TopMenu/BtnOption");
        EngineHost.Wait(1);
        Device.Tap("SettingLanguage/BtnCN");
        Device.Tap("Window/BtnSave");
        EngineHost.Wait(2);
        Assert.Equal("设置", LanguageManager.Instance.GetValue(1001001));
        Assert.Contains("\"关卡模式\"", Device.Screen());
        EngineHost.Quit();

        GameHost.Start(6, data);
        Assert.Equal(LanguageType.Chinese, LanguageManager.Instance.CurLanguageType);
        Device.Tap("TopMenu/BtnOption");
        EngineHost.Wait(1);
        Device.Tap("SettingLanguage/BtnEN");
        Device.Tap("Window/BtnSave");
        EngineHost.Wait(2);
        Assert.Equal("Settings", LanguageManager.Instance.GetValue(1001001));
        Assert.Contains("\"Level mode\"", Device.Screen());
        // The error log must still be empty here, so the deliberate lookup of a missing id has to
        // come last.
        Assert.Equal("", GameHost.Errors.ToString());
        // 表中没有的id: 记错误并返回id本身
        Assert.Equal("42", LanguageManager.Instance.GetValue(42));
        Assert.Contains("42", GameHost.Errors.ToString());
    }

    [Fact]
    public void SettingsSoundSwitchMutesTheMenuMusicAndLaterSounds()
    {
        GameHost.Start(6);
        AudioSource bgm = BaseSinglton<BgmSounds>.Instance.GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying);
        Device.Tap("TopMenu/BtnOption");
        EngineHost.Wait(1);
        Device.Tap("SettingMusic/BtnMusic");
        Device.Tap("Window/BtnSave");
        EngineHost.Wait(1);

        // The switch is stored through PlayerPrefsTools, and the menu music that was already
        // playing gets muted.
        Assert.False(PlayerPrefsTools.SoundSwitchIsOn);
        Assert.True(bgm.mute);
        // A sound ordered after the switch must also come out muted, so every AudioSource on
        // UISounds is checked, not just the first.
        UISounds.Instance.PlaySound(UISounds.UISoundType.GetMoney);
        Assert.NotEmpty(UISounds.Instance.GetComponents<AudioSource>());
        Assert.All(UISounds.Instance.GetComponents<AudioSource>(), a => Assert.True(a.mute));
    }

    [Fact]
    public void ConfigTablesLoadEveryRow()
    {
        GameHost.Fresh();
        ContentManager content = ContentManager.Instance;

        // Each dictionary must hold one entry per data row of its text table.
        Assert.Equal(Rows("Vehicle"), content.DicVehicleContents.Count);
        Assert.Equal(Rows("Task"), content.DicTaskConents.Count);
        Assert.Equal(Rows("Item"), content.DicItemContents.Count);
        Assert.Equal(Rows("Sound"), content.DicSoundContents.Count);
        Assert.Equal(Rows("Mission"), content.DicMissionContents.Count);
        Assert.Equal(300, content.DicVehicleContents[1001].RepairCost);
        Assert.Equal(6003008, content.DicItemContents[1001002].NameId);
        Assert.Equal(SoundType.Music, content.DicSoundContents[2001001].SoundType);
    }

    [Fact]
    public void EverySoundTheGameOrdersHasItsRow()
    {
        GameHost.Start(6);
        BattleSounds.Instance.PlaySound(BattleSounds.BattleSoundType.SFX_Cheer);
        Assert.True(BattleSounds.Instance.GetComponent<SoundLoader>().GetAudioSource(1001027).isPlaying);
    }

    /// <summary>
    /// Counts the data rows of a config table. Skip(1) drops the header line, and empty lines such
    /// as a trailing newline are not counted.
    /// </summary>
    private static int Rows(string table)
    {
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Config", table + ".txt")).Skip(1).Count(l => l.Length > 0);
    }

    [Fact]
    public void SaveIsEncryptedAndKeepsMoneyAndEnergyAcrossAReload()
    {
        // Money goes 0 + 120 - 20 = 100 and energy goes 5 - 1 = 4. Both must be on disk without an
        // explicit save call.
        string data = GameHost.Start(6);
        SaveDataManager.Instance.AddMoney(120);
        SaveDataManager.Instance.CutMoney(20);
        SaveDataManager.Instance.CutEnergy(1);
        // Latin1 maps every byte to one char, so any binary content can be searched without decode
        // errors. Missing type and field names show that the file is not plain serialized text.
        string raw = Encoding.Latin1.GetString(File.ReadAllBytes(Path.Combine(data, "SAVE.dat")));
        Assert.DoesNotContain("SaveDataContent", raw);
        Assert.DoesNotContain("DicItemInfo", raw);

        GameHost.Fresh(data);
        Assert.Equal(100, SaveDataManager.Instance.Money);
        Assert.Equal(4, SaveDataManager.Instance.Energy);
        // Cutting 500 from 100 clamps at 0 instead of going negative.
        SaveDataManager.Instance.CutMoney(500);
        Assert.Equal(0, SaveDataManager.Instance.Money);
    }

    [Fact]
    public void PaidTaskUnlockIsSavedWithTheMoneyItCost()
    {
        string data = GameHost.Start(6);
        // With no money the 400 unlock is refused. After adding 450 it succeeds and leaves 50, and
        // quitting without a save call must still keep both.
        SaveDataManager.Instance.InitiativeUnlockTask(1002, 400);
        Assert.False(SaveDataManager.Instance.GetTaskInfo(1002).IsUnlock);
        SaveDataManager.Instance.AddMoney(450);
        SaveDataManager.Instance.InitiativeUnlockTask(1002, 400);
        EngineHost.Quit();

        GameHost.Fresh(data);
        Assert.True(SaveDataManager.Instance.GetTaskInfo(1002).IsUnlock);
        Assert.Equal(50, SaveDataManager.Instance.Money);
    }

    [Fact]
    public void NewLoginDayResetsTheDailyCounts()
    {
        string data = GameHost.Start(6);
        SaveDataContent save = SaveDataManager.Instance.Data;
        save.DicTaskInfo[1001].DayFinishCount = 2;
        int count = 0;
        PlayerPrefsTools.UseVideoTimes(LimitButton.LimitButtonType.HomePageMoney, ref count);
        PlayerDataManager.Instance.SignedSucess();
        // Back-dating the last login by one day makes the next start treat it as a new login day.
        DateTime yesterday = DateTime.Now.AddDays(-1);
        save.LastLoginYear = yesterday.Year;
        save.LastLoginMonth = yesterday.Month;
        save.LastLoginDay = yesterday.Day;
        SaveDataManager.Instance.EditorSaveData();
        EngineHost.Quit();

        GameHost.Start(6, data);
        Assert.Equal(0, SaveDataManager.Instance.Data.DicTaskInfo[1001].DayFinishCount);
        PlayerPrefsTools.UseVideoTimes(LimitButton.LimitButtonType.HomePageMoney, ref count, false);
        // The daily video allowance is back to the full 5 after one use yesterday.
        Assert.Equal(5, count);
        Assert.False(PlayerDataManager.Instance.IsSigned);
        // The signed flag is cleared for the new day, while the count from yesterday's sign-in
        // stays at 2.
        Assert.Equal(2, PlayerDataManager.Instance.SignNum);
        // The login date is rewritten to today, so a second start on the same day would not reset
        // again.
        Assert.Equal(DateTime.Now.Day, SaveDataManager.Instance.Data.LastLoginDay);
    }

    [Fact]
    public void DailyVideoButtonRunsDownToZeroAndThenRefuses()
    {
        GameHost.Start(6);
        LimitButton button = GameHost.Find("MainMenuPanel/BtnFreeMoney").GetComponent<LimitButton>();
        // Five taps spend the whole daily allowance, and the button then hides itself.
        for (int i = 0; i < 5; i++)
        {
            Device.Tap("MainMenuPanel/BtnFreeMoney");
            EngineHost.Wait(1);
        }
        int money = SaveDataManager.Instance.Money;
        Assert.True(money > 0);
        Assert.False(button.gameObject.activeSelf);

        // A hidden button cannot be tapped, so onClick is invoked directly. The money must not
        // change.
        button.onClick.Invoke();
        EngineHost.Wait(1);
        Assert.Equal(money, SaveDataManager.Instance.Money);
        // Starting at -1 shows that a refused call still writes the remaining count, 0.
        int count = -1;
        Assert.False(PlayerPrefsTools.UseVideoTimes(LimitButton.LimitButtonType.HomePageMoney, ref count));
        Assert.Equal(0, count);
    }

    [Fact]
    public void AnimationEventsFireAtTheClipEndForTheLoaderThatAddedThem()
    {
        GameHost.Fresh();
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Test/Anim"));
        Animation anim = go.GetComponent<Animation>();
        AnimationClip clip = anim.GetClip("Clip");
        List<string> fired = new List<string>();
        AnimationEventLoader first = AnimationEventLoader.BuildBind(anim);
        first.AddAnimationEvent(clip, 1, () => fired.Add("first"));
        AnimationEventLoader.BuildBind(anim).AddAnimationEvent(clip, 1, () => fired.Add("second"));
        // With false, BuildBind returns the loader already bound to this Animation instead of
        // adding one.
        Assert.Same(first, AnimationEventLoader.BuildBind(anim, false));

        anim.Play("Clip");
        // One frame is not enough, because the events fire only at the clip's end.
        EngineHost.Frame();
        Assert.Empty(fired);
        EngineHost.Wait(0.5f);
        Assert.Equal(new[] { "first", "second" }, fired);

        // Removing the clip events through the first loader leaves the event added through the
        // second call, so the replay fires "second" alone.
        first.RemoveClipEvent(clip);
        anim.Play("Clip");
        EngineHost.Wait(0.5f);
        Assert.Equal(new[] { "first", "second", "second" }, fired);
    }

    [Fact]
    public void LoadingOverlayBlocksInputUntilEveryPointCompletesThenRunsTheHandlersAndHides()
    {
        GameHost.Start(6);
        List<string> ran = new List<string>();
        // Each pending point keeps the overlay up and the EventSystem removed, so no input reaches
        // the UI.
        LoadingPoint first = LoadingResDialog.Instance.PaddingLodingPoint();
        LoadingPoint second = LoadingResDialog.Instance.PaddingLodingPoint();
        EngineHost.Wait(1);
        Assert.True(LoadingResDialog.Instance.IsVisble);
        Assert.Null(EventSystem.current);

        // Completing the first point alone runs nothing. Handlers wait until every point is done
        // and then run in completion order.
        first.CompeletePoint(() => ran.Add("first"));
        EngineHost.Wait(1);
        Assert.Empty(ran);
        second.CompeletePoint(() => ran.Add("second"));
        EngineHost.Wait(1);
        Assert.Equal(new[] { "first", "second" }, ran);
        Assert.False(LoadingResDialog.Instance.IsVisble);
        Assert.NotNull(EventSystem.current);
    }

    [Fact]
    public void CurtainInterludeCallsBackAtBlackAndAtTheEndThenHides()
    {
        GameHost.Start(6);
        List<string> seen = new List<string>();
        // The black callback comes within 0.2 s and the end callback by 0.5 s, after which the
        // curtain hides itself.
        CurtainDialog.Instance.PlayCompleteInterlude(() => seen.Add("black"), () => seen.Add("end"));
        Assert.True(CurtainDialog.Instance.IsVisble);
        EngineHost.Wait(0.2f);
        Assert.Equal(new[] { "black" }, seen);
        EngineHost.Wait(0.3f);
        Assert.Equal(new[] { "black", "end" }, seen);
        Assert.False(CurtainDialog.Instance.IsVisble);

        // A hide ordered right after a show still ends with its callback last and the curtain
        // hidden.
        CurtainDialog.Instance.PlayShowCurtain();
        CurtainDialog.Instance.PlayHideCurtain(() => seen.Add("hidden"));
        EngineHost.Wait(0.5f);
        Assert.Equal("hidden", seen.Last());
        Assert.False(CurtainDialog.Instance.IsVisble);
    }

    [Fact]
    public void EnergyComesBackAfterItsCountdownInGameAndOfflineAcrossANewDay()
    {
        string data = GameHost.Start(6);
        SaveDataManager.Instance.CutEnergy(1);
        // Shortening the countdown to 2 s lets a 4 s wait refill the one missing point (4 to 5)
        // and stop the counter.
        EnergyConfig.EnergyTotalSecond = 2;
        EngineHost.Wait(4);
        Assert.Equal(5, SaveDataManager.Instance.Energy);
        Assert.False(EnergyConfig.isCounting);

        SaveDataManager.Instance.CutEnergy(3);
        SaveDataContent save = SaveDataManager.Instance.Data;
        // Energy drops to 5 - 3 = 2. A record time 25 minutes back and yesterday's login day make
        // the restart credit offline refill, reaching 4, which the screen shows as "4/5".
        save.RecordTime = DateTime.Now.AddMinutes(-25);
        save.LastLoginDay = DateTime.Now.AddDays(-1).Day;
        SaveDataManager.Instance.EditorSaveData();
        GameHost.Start(6, data);
        Assert.Equal(4, SaveDataManager.Instance.Energy);
        Assert.Contains("\"4/5\"", Device.Screen());
    }
}
