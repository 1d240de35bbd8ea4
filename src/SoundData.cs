/*
 * Read-only record that pairs an AudioSource with its music-or-sound category and the volume it
 * was created with. OriginalVolume stays fixed, so SoundLoader.SetVolume scales from it instead of
 * compounding earlier changes.
 */
using UnityEngine;

public class SoundData
{
    private AudioSource _audioSource;
    /// <summary>AudioSource组件实例</summary>
    public AudioSource AudioSource
    {
        get { return _audioSource; }
    }
    private SoundType _soundType;
    public SoundType SoundType
    {
        get { return _soundType; }
    }

    private float _originalVolume;
    public float OriginalVolume
    {
        get { return _originalVolume; }
    }

    public SoundData(AudioSource audioSource,SoundType soundType,float originalVolume)

    {
        _audioSource = audioSource;
        _soundType = soundType;
        _originalVolume = originalVolume;
    }


}
