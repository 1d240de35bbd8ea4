/*
 * Lazily creates one battle-sound object whose SoundLoader orders a fixed set of configured sound
 * ids, then maps each BattleSoundType to one of those ids for playing and stopping. The first read
 * of Instance builds the GameObject, adds the component and runs Init, so every later call finds
 * the clips already ordered. While the crowd atmosphere is switched on, Update counts down a
 * random delay whenever the scream clip is silent and replays the scream when the delay runs out.
 * The object is not marked to survive scene loads; once Unity destroys it, the overloaded null
 * check makes the next Instance read build a fresh one.
 */
using UnityEngine;

public class BattleSounds : MonoBehaviour
{
    // 人群噪声最大/最小延迟时间
    const float TIME_NOSIE_DELAY_TIME_MIN = 5f;
    const float TIME_NOSIE_DELAY_TIME_MAX = 10f;

    public enum BattleSoundType
    {
        BGM_Settle,
        BGM_RoundEnd,
        SFX_AudiencesScream,
        SFX_AudienceNoise,
        SFX_AudienceLose,
        SFX_BattleSceneIn,
        SFX_Cheer,
        SFX_CrossHit,
        SFX_HookHit,
        SFX_WeakHit,
        SFX_GuardSuccess
    }

    /// <summary>
    /// Filled on the first read of Instance; _lock guards the double-checked creation.
    /// </summary>
    private static BattleSounds _instance = null;
    private static readonly object _lock = new object();
    SoundLoader _soundLoader;

    /// <summary>
    /// Changed only by OpenSceneAtmosphere and CloseSceneAtmosphere, and gates the scream timer in
    /// Update.
    /// </summary>
    bool _isOpenSceneAtmosphere;
    float _noiseDelayTime;
    /// <summary>
    /// Seconds left before the next automatic scream. It starts at 0, so the first scream after
    /// OpenSceneAtmosphere plays on the first Update in which the scream clip is silent.
    /// </summary>
    float _screamDelayTime;
    /// <summary>
    /// Bounds in seconds for the float Random.Range draw. A draw of 7.3 means the next scream waits
    /// 7.3 seconds of silence.
    /// </summary>
    const float TIME_SCREAM_DELAY_TIME_MIN = 5f;
    const float TIME_SCREAM_DELAY_TIME_MAX = 10f;

    public static BattleSounds Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    // The second check inside the lock stops a caller that waited on the lock from
                    // creating a second object.
                    if (_instance == null)
                    {
                        var obj = new GameObject("BattleSounds");
                        _instance = obj.AddComponent<BattleSounds>();
                        // Init must run before the instance is handed out, because PlaySound,
                        // StopSound and Update all use the _soundLoader that Init sets.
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
        // BuildBind reuses a SoundLoader already on this object or adds and registers one, so the
        // player's mute switches reach these clips.
        _soundLoader = SoundLoader.BuildBind(gameObject);
        // Each OrderSound loads a clip and adds its AudioSource once. Play and Stop silently
        // ignore any id not ordered here.
        _soundLoader.OrderSound(2001002);
        _soundLoader.OrderSound(2001003);
       
        _soundLoader.OrderSound(1001024);
        _soundLoader.OrderSound(1001025);
        _soundLoader.OrderSound(1001015);
        _soundLoader.OrderSound(1001016);
        _soundLoader.OrderSound(1001027);
        _soundLoader.OrderSound(1001017);
        _soundLoader.OrderSound(1001018);
        _soundLoader.OrderSound(1001019);
        _soundLoader.OrderSound(1001023);

        _soundLoader.OrderSound(2001004);
        _isOpenSceneAtmosphere = false;
    }
 

    /// <summary>
    /// delay is in seconds and is passed to AudioSource.PlayDelayed. Each id has one AudioSource,
    /// so playing a clip that is already sounding restarts it rather than layering a second copy.
    /// </summary>
    public void PlaySound(BattleSoundType battleSoundType, float delay=0)
    {
        switch (battleSoundType)
        {
            case BattleSoundType.BGM_RoundEnd:
                _soundLoader.Play(2001003, delay);
                break;
            case BattleSoundType.BGM_Settle:
                _soundLoader.Play(2001002, delay);
                break;
            case BattleSoundType.SFX_AudienceLose:
                _soundLoader.Play(1001015, delay);
                break;
            case BattleSoundType.SFX_AudienceNoise:
                _soundLoader.Play(1001024, delay);
                break;
            case BattleSoundType.SFX_AudiencesScream:
                _soundLoader.Play(1001025, delay);
                break;
            case BattleSoundType.SFX_BattleSceneIn:
                _soundLoader.Play(1001016, delay);
                break;
            case BattleSoundType.SFX_Cheer:
                _soundLoader.Play(1001027, delay);
                break;
            case BattleSoundType.SFX_CrossHit:
                _soundLoader.Play(1001017, delay);
                break;
            case BattleSoundType.SFX_HookHit:
                _soundLoader.Play(1001018, delay);
                break;
            case BattleSoundType.SFX_GuardSuccess:
                _soundLoader.Play(1001019, delay);
                break;
            case BattleSoundType.SFX_WeakHit:
                _soundLoader.Play(1001023, delay);
                break;
        }
    }

    /// <summary>
    /// Stops the single AudioSource for the mapped id. A type with no matching case does nothing.
    /// </summary>
    public void StopSound(BattleSoundType battleSoundType)
    {
        switch (battleSoundType)
        {
            case BattleSoundType.BGM_RoundEnd:
                _soundLoader.Stop(2001003);
                break;
            case BattleSoundType.BGM_Settle:
                _soundLoader.Stop(2001002);
                break;
            case BattleSoundType.SFX_AudienceLose:
                _soundLoader.Stop(1001015);
                break;
            case BattleSoundType.SFX_AudienceNoise:
                _soundLoader.Stop(1001024);
                break;
            case BattleSoundType.SFX_AudiencesScream:
                _soundLoader.Stop(1001025);
                break;
            case BattleSoundType.SFX_BattleSceneIn:
                _soundLoader.Stop(1001016);
                break;
            case BattleSoundType.SFX_Cheer:
                _soundLoader.Stop(1001027);
                break;
            case BattleSoundType.SFX_CrossHit:
                _soundLoader.Stop(1001017);
                break;
            case BattleSoundType.SFX_HookHit:
                _soundLoader.Stop(1001018);
                break;
            case BattleSoundType.SFX_GuardSuccess:
                _soundLoader.Stop(1001019);
                break;
            case BattleSoundType.SFX_WeakHit:
                _soundLoader.Stop(1001023);
                break;
        }
    }

    private void Update()
    {
        // GetAudioSource throws for an id that was never ordered, and Init orders 1001025. The
        // countdown runs only while the scream is silent, so the delay measures the gap after a
        // scream ends. With a draw of 6 seconds at 60 frames per second, about 360 silent frames
        // pass before the next scream.
        if (_isOpenSceneAtmosphere && !_soundLoader.GetAudioSource(1001025).isPlaying)
        {
            _screamDelayTime -= Time.deltaTime;
            if (_screamDelayTime <= 0f)
            {
                PlaySound(BattleSoundType.SFX_AudiencesScream);
                // Redraws right after playing. Because the clip is now sounding, the following
                // frames skip the countdown until it finishes.
                RandomNextScreamDelayTime();
            }
        }
    }

    void RandomNextNosieDelayTime()
    {
        _noiseDelayTime = Random.Range(TIME_NOSIE_DELAY_TIME_MIN, TIME_NOSIE_DELAY_TIME_MAX);
    }

    void RandomNextScreamDelayTime()
    {
        _screamDelayTime = Random.Range(TIME_SCREAM_DELAY_TIME_MIN, TIME_SCREAM_DELAY_TIME_MAX);
    }

    /// <summary>
    /// Leaves _screamDelayTime as it is, so reopening resumes whatever countdown was left.
    /// </summary>
    public void OpenSceneAtmosphere()
    {
        _isOpenSceneAtmosphere = true;
    }

    /// <summary>
    /// Stops future automatic screams but lets a scream that is already playing finish.
    /// </summary>
    public void CloseSceneAtmosphere()
    {
        _isOpenSceneAtmosphere = false;
    }
}
