/*
 * Loads four setting switches from the stored sound, music, frame-rate and damage-display settings
 * at Start. Any switch left unassigned is skipped. Each click handler writes the switch's new
 * value back to SoundManager or SaveData.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class SettingDialog : DialogBase
{
    public SettingSwitch soundSwitch;
    public SettingSwitch musicSwitch;
    public SettingSwitch highFpsSwitch;
    public SettingSwitch showDamageSwitch;

    void Start() {
        base.Start();
        if (soundSwitch != null) {
            soundSwitch.Init(SoundManager.share.IsTurnOnSound);
        }
        
        if (musicSwitch != null) {
            musicSwitch.Init(SoundManager.share.IsTurnOnMusic);
        }

        if (highFpsSwitch != null) {
            highFpsSwitch.Init(SaveData.HighFps);
        }

        if (showDamageSwitch != null) {
            showDamageSwitch.Init(SaveData.ShowDamage);
        }
    }
    
    public void SoundSwitchClick(bool isOn) {
        SoundManager.share.IsTurnOnSound = isOn;
    }

    public void MusicSwitchClick(bool isOn) {
        SoundManager.share.IsTurnOnMusic = isOn;
    }

    public void HighFpsSwitchClick(bool isOn) {
        SaveData.HighFps = isOn;
        // The frame rate is applied right away as well as saved: 60 when on, 30 when off.
        Application.targetFrameRate = isOn ? 60 : 30;
    }

    public void ShowDamageSwitchClick(bool isOn) {
        SaveData.ShowDamage = isOn;
    }

    
}
