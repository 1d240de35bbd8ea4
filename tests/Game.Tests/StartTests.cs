/*
 * Checks how the game starts. The first run goes through the guide to the main menu and writes
 * SAVE.dat into the data folder that GameHost.Start returns. A later run from that folder shows
 * the saved money and energy. The Loading scene, started on its own, fills its bar and then
 * switches to the scene set as next.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start: scene 0 through the Loading scene to the City scene's first screen.
public class StartTests
{
    [Fact]
    public void FirstRunLeadsThroughTheGuideToTheMainMenuAndCreatesTheSave()
    {
        string data = GameHost.Start(6);

        Assert.True(File.Exists(Path.Combine(data, "SAVE.dat")));
        Assert.True(PlayerPrefsTools.IsCompleteGuide);
        Assert.NotNull(GameHost.Find("UICanvas/MainMenuPanel/MenuPart/BtnLevelMode"));
        // On a first run the current vehicle is 1001.
        Assert.Equal(1001, SaveDataManager.Instance.CurDriveVehicleId);
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void LaterRunOpensTheMainMenuWithTheSavedMoneyAndEnergy()
    {
        string data = GameHost.Start(6);
        SaveDataManager.Instance.AddMoney(350);
        // From 5 energy, cutting 2 leaves the "3/5" the restarted menu must show.
        SaveDataManager.Instance.CutEnergy(2);
        EngineHost.Quit();

        GameHost.Start(6, data);

        string screen = Device.Screen();
        Assert.Contains("\"350\"", screen);
        Assert.Contains("\"3/5\"", screen);
        // No gas button, so a restart opens the menu and not a drive.
        Assert.Null(GameHost.Find("UICanvas/ControlDialog/BtnGas"));
        Assert.Equal("", GameHost.Errors.ToString());
    }

    [Fact]
    public void LoadingSceneFillsItsBarAndOpensTheCity()
    {
        GameHost.Fresh();
        // Builds the engine step by step instead of GameHost.Start, with FirstIn registered with
        // an empty action, so the Loading scene can be loaded directly.
        EngineHost.RegisterScene(SceneNames.FirstIn, "FirstIn", () => { });
        EngineHost.Boot(Application.persistentDataPath);
        BaseSinglton<LanguageManager>.Instance.ChangeLanguageType(LanguageType.English);
        // The Loading scene reads NextScene, so here it is expected to end in Practice.
        SceneMoudle.SceneManager.NextScene = SceneNames.Practice;
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneNames.Loading);
        EngineHost.Frame();
        EngineHost.Frame();
        Image bar = GameHost.Find("LoadingScene/ImgProcess").GetComponent<Image>();
        Assert.NotNull(GameHost.Find("LoadingScene/LogoEN"));
        // With English chosen, only the English logo is shown.
        Assert.Null(GameHost.Find("LoadingScene/LogoCN"));

        float seen = 0;
        // Runs at most 300 frames and stops as soon as the active scene is no longer Loading. seen
        // keeps the last fill read while Loading was still active, and that fill must be above
        // 0.99.
        for (int i = 0; i < 300 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == SceneNames.Loading; i++)
        {
            seen = bar.fillAmount;
            EngineHost.Frame();
        }

        Assert.Equal(SceneNames.Practice, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.True(seen > 0.99f);
    }
}
