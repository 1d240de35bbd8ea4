/*
 * Creates, on first use, a persistent manager that owns the single AudioListener and builds
 * configured AudioSources for every SoundLoader. Loaders register themselves and then call
 * LoadSound for each id. The manager looks up the row, loads the clip from Resources and adds an
 * AudioSource to the loader's object. It mirrors the sound and music switches from
 * PlayerPrefsTools, and on a change it mutes or unmutes only the matching category across all
 * registered loaders.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System;

/// <summary>
/// 游戏音频管理类
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance = null;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        GameObject go = new GameObject("(Singleton)SoundManager");
                        DontDestroyOnLoad(go);
                        _instance = go.AddComponent<SoundManager>();
                        // Init subscribes to the switch events, and the double check under the
                        // lock keeps it to one run.
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }
    private static readonly object _lock = new object();

    private bool _soundIsOn;
    public bool SoundIsOn
    {
        get { return _soundIsOn; }
    }

    private bool _musicIsOn;
    public bool MusicIsOn
    {
        get { return _musicIsOn; }
    }
    /// <summary>
    /// Registered loaders. An entry whose object Unity has destroyed compares equal to null and is
    /// removed during the next switch change.
    /// </summary>
    private List<SoundLoader> _listSoundLoader = new List<SoundLoader>();

    public GameObject AudioListenerObj;
    /// <summary>
    /// 构建方法
    /// </summary>
    void Build()
    {
    }

    /// <summary>
    /// 初始化方法
    /// </summary>
    void Init()
    {
        // The listener lives on its own persistent object, so it survives scene changes and can be
        // reparented to whichever camera is active.
        AudioListenerObj = new GameObject("AudioListener");
        AudioListenerObj.AddComponent<AudioListener>();
        DontDestroyOnLoad(AudioListenerObj);

        // These cached copies let each handler ignore events that leave its own switch unchanged.
        _soundIsOn = PlayerPrefsTools.SoundSwitchIsOn;
        _musicIsOn = PlayerPrefsTools.MusicSwitchIsOn;

        PlayerPrefsTools.ChangeSoundSwitchEvent += OnChangeSoundSwitchHandle;
        PlayerPrefsTools.ChangeMusicSwitchEvent += OnChangeMusicSwitchHandle;
    }

    /// <summary>
    /// 第一步：模块调用该方法，将loader添加到_listSoundLoader列表里面
    /// </summary>
    /// <param name="loader"></param>
    public void RegisterSoundLoader(SoundLoader loader)
    {
        _listSoundLoader.Add(loader);
    }


    /// <summary>
    /// 第二步：模块调用该方法，加载模块指定的语音资源
    /// </summary>
    /// <param name="id"></param>
    /// <param name="loader"></param>
    public SoundData LoadSound(int id, SoundLoader loader)
    {
        SoundContent content = UtilsTools.FindSoundContent(id);
        return CreateSoundData(content, loader.gameObject);
    }

    /// <summary>
    /// 第三步：加载内容
    /// 根据content创建一个soundData数据对象,并将结果返回
    /// </summary>
    /// <param name="content"></param>
    /// <param name="root"></param>
    private SoundData CreateSoundData(SoundContent content, GameObject root)
    {
        // Resources.Load returns null for a missing path or for an asset that is not a clip, and
        // that case becomes an exception naming the row id.
        AudioClip audioClip = Resources.Load(content.AudioPath, typeof(AudioClip)) as AudioClip;
        if (audioClip == null)
            throw new Exception("找不到Id:" + content.Id + "的音频资源");
        AudioSource audio=null;

        // Mute is the inverse of the matching switch, so a clip loaded while music is off starts
        // muted.
        switch (content.SoundType)
        {
            case SoundType.Music:
                audio = CreateAudioSource(content, audioClip, root, !_musicIsOn);
                break;
            case SoundType.Sound:
                audio = CreateAudioSource(content, audioClip, root, !_soundIsOn);
                break;
        }

        // The volume read back from the new source becomes OriginalVolume, the base for later
        // scaling.
        return new SoundData(audio, content.SoundType, audio.volume);
    }
    private AudioSource CreateAudioSource(SoundContent content,AudioClip audioClip,GameObject root,bool isMute)
    {

        AudioSource audio = root.AddComponent<AudioSource>();
        audio.clip = audioClip;
        audio.mute = isMute;
        audio.playOnAwake = content.IsPlayAwake;
        audio.loop = content.IsLoop;
        audio.volume = content.Volume;
        return audio;
    }

    public void RecycleSoundLoader(SoundLoader loader)
    {
        _listSoundLoader.Remove(loader);
    }
    private void OnChangeMusicSwitchHandle()
    {
        if (PlayerPrefsTools.MusicSwitchIsOn != _musicIsOn)
        {
            _musicIsOn = PlayerPrefsTools.MusicSwitchIsOn;
            SwitchMusic(_musicIsOn);
        }
    }

    private void OnChangeSoundSwitchHandle()
    {
        if (PlayerPrefsTools.SoundSwitchIsOn != _soundIsOn)
        {
            _soundIsOn = PlayerPrefsTools.SoundSwitchIsOn;
            SwitchSound(_soundIsOn);
        }
    }

    void SwitchSound(bool isOn)
    {
        // Iterates backwards, so removing a destroyed loader does not shift entries that are still
        // to be visited.
        for (int i = _listSoundLoader.Count - 1; i >= 0; i--)
        {
            if (_listSoundLoader[i] != null)
                _listSoundLoader[i].SetSoundMute(!isOn);
            else
                _listSoundLoader.Remove(_listSoundLoader[i]);
        }
    }

    private void SwitchMusic(bool isOn)
    {
        for (int i = _listSoundLoader.Count - 1; i >= 0; i--)
        {
            if (_listSoundLoader[i] != null)
                _listSoundLoader[i].SetMusicMute(!isOn);
            else
                _listSoundLoader.Remove(_listSoundLoader[i]);
        }
    }

    /// <summary>
    /// 关联听觉监听器和当前相机.
    /// </summary>
    /// <param name="camera">Camera.</param>
    public void LinkAudioListenerToCamera(Camera camera)
    {
        if (AudioListenerObj.transform.parent == camera.transform)
            return;
        
        // SetParent keeps world position by default, so the local position is zeroed to put the
        // listener on the camera.
        AudioListenerObj.transform.SetParent(camera.transform);
        AudioListenerObj.transform.localPosition = Vector3.zero;
    }

    public void BrokenLinkAudioListenerFormCamrea(Camera camera)
    {
        // Detaches only when this camera is the current parent. If another camera has since taken
        // the listener, unlinking the first camera leaves it where it is.
        if (AudioListenerObj.transform.parent == camera.transform)
            AudioListenerObj.transform.SetParent(null);
    }

}
