/*
 * Holds the AudioSources one GameObject uses, keyed by configured sound id, and plays, stops,
 * rescales and mutes them. BuildBind attaches at most one loader per object and registers it with
 * SoundManager, which calls SetSoundMute and SetMusicMute when the switches change. OnDestroy
 * unregisters the loader. OrderSound must come before Play, Stop or SetVolume for an id, because
 * those skip unknown ids silently, while GetAudioSource throws.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

public class SoundLoader : MonoBehaviour, ISoundLoader
{
    /// <summary>资源组中所有音频数据</summary>
    private Dictionary<int, SoundData> _dicSoundDatas = new Dictionary<int, SoundData>();
    /// <summary>资源组CODE值</summary>
    private int _code;

    /// <summary>
    /// 构建方法
    /// </summary>
    public static SoundLoader BuildBind(GameObject root)
    {
        // Returning an existing loader avoids a second registration and a second dictionary for
        // the same object.
        SoundLoader loader = root.GetComponent<SoundLoader>();
        if (loader != null)
            return loader;

        loader = root.AddComponent<SoundLoader>();
        SoundManager.Instance.RegisterSoundLoader(loader);
        return loader;
    }

    /// <summary>
    /// 根据ID指定所需的音频数据
    /// </summary>
    /// <param name="id"> </param>
    public void OrderSound(int id)
    {
        if (_dicSoundDatas.ContainsKey(id))
            return;
        else
        {
            // LoadSound adds the AudioSource to this loader's own GameObject, already muted to
            // match the current switches.
            SoundData data = SoundManager.Instance.LoadSound(id, this);
            _dicSoundDatas.Add(id, data);
        }
    }

    /// <summary>
    /// 播放音频
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="delay">延迟多少秒播放</param>
    public void Play(int id, float delay = 0f)
    {
        if (_dicSoundDatas.ContainsKey(id))
            _dicSoundDatas[id].AudioSource.PlayDelayed(delay);
    }

    /// <summary>
    /// 停止
    /// </summary>
    /// <param name="id"></param>
    public void Stop(int id)
    {
        if (_dicSoundDatas.ContainsKey(id))
            _dicSoundDatas[id].AudioSource.Stop();
    }

    /// <summary>
    /// 设置音量大小
    /// </summary>
    /// <param name="id">Id</param>
    /// <param name="percent">比例</param>
    public void SetVolume(int id, float percent)
    {
        // Scales from the configured volume, not the current one. With OriginalVolume 0.8, a
        // percent of 0.5 gives 0.4, and a later percent of 1 restores 0.8.
        if (_dicSoundDatas.ContainsKey(id))
            _dicSoundDatas[id].AudioSource.volume = percent * _dicSoundDatas[id].OriginalVolume;
    }

    /// <summary>
    /// 设置音效静音与否
    /// </summary>
    /// <param name="isMute"></param>
    public void SetSoundMute(bool isMute)
    {
        foreach (SoundData data in _dicSoundDatas.Values)
        {
            if (data.SoundType == SoundType.Sound)
                data.AudioSource.mute = isMute;
        }
    }

    public void SetMusicMute(bool isMute)
    {
        foreach (SoundData data in _dicSoundDatas.Values)
        {
            if (data.SoundType == SoundType.Music)
                data.AudioSource.mute = isMute;
        }
    }

    public AudioSource GetAudioSource(int id)
    {
        if (_dicSoundDatas.ContainsKey(id))
            return _dicSoundDatas[id].AudioSource;
        else
            throw new Exception("音效数据中找不到id:" + id + "的条目");
    }

    private void OnDestroy()
    {
        SoundManager.Instance.RecycleSoundLoader(this);
    }

    /// <summary>
    /// 清除指定id的数据
    /// </summary>
    /// <param name="soundId"></param>
    public void ClearSoundData(int soundId)
    {
        if (!_dicSoundDatas.ContainsKey(soundId))
            return;

        SoundData data = _dicSoundDatas[soundId];
        _dicSoundDatas.Remove(soundId);

        // The entry is removed before the component is destroyed, so later calls for this id do
        // nothing until it is ordered again.
        Destroy(data.AudioSource);
    }
}
