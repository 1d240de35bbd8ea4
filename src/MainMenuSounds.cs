/*
 * Lazily creates one main-menu sound object whose SoundLoader orders a single BGM id and exposes
 * play and stop for it. The object is not marked to survive scene loads, so after it is destroyed
 * the next Instance read builds and initializes a fresh one.
 */
using UnityEngine;

public class MainMenuSounds : MonoBehaviour
{
    private static MainMenuSounds _instance = null;
    private static readonly object _lock = new object();

    SoundLoader _soundLoader;
    public static MainMenuSounds Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        var obj = new GameObject("MainMenuSounds");
                        _instance = obj.AddComponent<MainMenuSounds>();
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }

    void Init()
    {
        _soundLoader = SoundLoader.BuildBind(gameObject);
        _soundLoader.OrderSound(2001001);
    }

    public void PlayBGMMainMenu()
    {
        _soundLoader.Play(2001001, 0);
    }
    public void StopBgm()
    {
        _soundLoader.Stop(2001001);
    }
}
