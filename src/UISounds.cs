/*
 * Lazily creates one persistent interface-sound object, orders five configured ids on its
 * SoundLoader and maps each UISoundType to one of them for play and stop. The object is marked
 * DontDestroyOnLoad, so these clips load once and serve every later scene.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
    public enum UISoundType
    {
        BtnClick,
        GetMoney,
        RingDown,
        UpgradeSuccess,
        MedicalMiniGame
    }

    private static UISounds _instance = null;
    private static readonly object _lock = new object();
    SoundLoader _soundLoader;
    public static UISounds Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        var obj = new GameObject("UISounds");
                        // The object is marked before AddComponent and Init, so the AudioSources
                        // that Init adds sit on an object that persists.
                        DontDestroyOnLoad(obj);
                        _instance = obj.AddComponent<UISounds>();
                        // Init orders all five ids up front, so PlaySound never loads a clip on
                        // demand.
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }

    public void Build()
    {
    }

    void Init()
    {
        _soundLoader = SoundLoader.BuildBind(gameObject);
        _soundLoader.OrderSound(1001001);
        _soundLoader.OrderSound(1001002);
        _soundLoader.OrderSound(1001003);
        _soundLoader.OrderSound(1001004);
        _soundLoader.OrderSound(1001005);
    }
    /// <summary>
    /// delay is passed to AudioSource.PlayDelayed in seconds. Two quick clicks restart the one
    /// BtnClick source instead of overlapping two sounds.
    /// </summary>
    public void PlaySound(UISoundType uiSoundType, float delay = 0)
    {
        switch (uiSoundType)
        {
            case UISoundType.BtnClick:
                _soundLoader.Play(1001001, delay);
                break;
            case UISoundType.GetMoney:
                _soundLoader.Play(1001002, delay);
                break;
            case UISoundType.RingDown:
                _soundLoader.Play(1001003, delay);
                break;
            case UISoundType.UpgradeSuccess:
                _soundLoader.Play(1001004, delay);
                break;
            case UISoundType.MedicalMiniGame:
                _soundLoader.Play(1001005, delay);
                break;

        }
    }


    /// <summary>
    /// A type with no case falls through the switch, and nothing stops.
    /// </summary>
    public void StopSound(UISoundType uiSoundType)
    {
        switch (uiSoundType)
        {
            case UISoundType.BtnClick:
                _soundLoader.Stop(1001001);
                break;
            case UISoundType.GetMoney:
                _soundLoader.Stop(1001002);
                break;
            case UISoundType.RingDown:
                _soundLoader.Stop(1001003);
                break;
            case UISoundType.UpgradeSuccess:
                _soundLoader.Stop(1001004);
                break;
            case UISoundType.MedicalMiniGame:
                _soundLoader.Stop(1001005);
                break;

        }
    }

}
