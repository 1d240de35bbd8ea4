/*
 * Persistent music player that swaps between two configured BGM ids. Each call clears the other
 * id's AudioSource, orders its own id and plays it at once, and BaseSinglton supplies the
 * singleton plumbing.
 */
using UnityEngine;

public class BgmSounds : BaseSinglton<BgmSounds>
{
    private SoundLoader _soundLoader;

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        _soundLoader = SoundLoader.BuildBind(gameObject);
    }

    /// <summary>
    /// 构建方法
    /// </summary>
    public override void Build()
    {
        base.Build();
    }

    /// <summary>
    /// 播放主界面BGM
    /// </summary>
    public void PlayMainMenuBgm()
    {
        // ClearSoundData destroys the other AudioSource, so only one of the two tracks exists at a
        // time.
        _soundLoader.ClearSoundData(2001002);
        _soundLoader.OrderSound(2001001);
        _soundLoader.Play(2001001, 0f);
    }

    /// <summary>
    /// 播放任务界面BGM
    /// </summary>
    public void PlayMissionBgm()
    {
        _soundLoader.ClearSoundData(2001001);
        _soundLoader.OrderSound(2001002);
        _soundLoader.Play(2001002, 0f);
    }

}
