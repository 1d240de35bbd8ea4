/*
 * Controls the ambulance's sounds: the engine sound by enabling or disabling a VehicleAudio
 * component, and the siren through an AudioSource wrapped in Alarm. InitSetting applies the stored
 * sound switch to both, stops both and subscribes to switch changes. OnDestroy removes that
 * subscription.
 */
using System;
using UnityEngine;
using EVP;

public class AmbulanceAudioController : MonoBehaviour
{
    public VehicleAudio VehicleAudio;
    
    [Serializable]
    public class Alarm
    {
        public AudioSource Source;

        [Range(0,1)]
        public float Volume = 0.3f;

        public void Play()
        {
            // Volume is applied on each Play, so an inspector change takes effect at the next
            // start.
            Source.volume = Volume;
            Source.Play();
        }

        public void Stop()
        {
            Source.Stop();
        }

        public void SwitchSound(bool isOn)
        {
            // Muting leaves the source playing, so switching sound back on makes a siren that is
            // still running audible again.
            Source.mute = !isOn;
        }
    }
    
    [Serializable]
    public class Launch
    {
        
    }

    public Alarm AlarmSound = new Alarm();

    //初始化设置
    public void InitSetting()
    {
        var isOn = PlayerPrefsTools.SoundSwitchIsOn;
        VehicleAudio.SwitchSound(isOn);
        // Both sounds start stopped with the stored mute state already applied, so a later Play
        // respects the player's switch.
        StopVehicleSound();
        AlarmSound.SwitchSound(isOn);
        StopAlarmSound();
        
        PlayerPrefsTools.ChangeSoundSwitchEvent += OnSoundSwitchChange;
    }

    public void OnSoundSwitchChange()
    {
        var isOn = PlayerPrefsTools.SoundSwitchIsOn;
        VehicleAudio.SwitchSound(isOn);
        AlarmSound.SwitchSound(isOn);
    }

    /// <summary>
    /// 播放汽车声音
    /// </summary>
    public void PlayVehicleSound()
    {
        // The engine sound follows whether the VehicleAudio component is enabled.
        VehicleAudio.enabled = true;
    }

    /// <summary>
    /// 停止汽车声音
    /// </summary>
    public void StopVehicleSound()
    {
        VehicleAudio.enabled = false;
    }

    /// <summary>
    /// 播放警报声
    /// </summary>
    public void PlayAlarmSound()
    {
        AlarmSound.Play();
    }

    /// <summary>
    /// 停止警报声
    /// </summary>
    public void StopAlarmSound()
    {
        AlarmSound.Stop();
    }


    [ContextMenu("初始化组件")]
    private void InitSetCom()
    {
        // Context-menu helper that fills VehicleAudio from the same GameObject.
        VehicleAudio = gameObject.GetComponent<VehicleAudio>();
    }

    private void OnDestroy()
    {
        PlayerPrefsTools.ChangeSoundSwitchEvent -= OnSoundSwitchChange;
    }
}
