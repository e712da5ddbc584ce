/*
 * Plays sound effects and background music through two AudioSources, and keeps the music and sound
 * on/off settings in saved storage. Awake publishes the instance in the static share field, which
 * PlayButton and PlayButtonClose rely on, so those work only after Awake has run. Start then
 * applies the saved flags to each source's mute state.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;


public class SoundManager : SerializedMonoBehaviour
{
    public static SoundManager share;
    public AudioSource musicSource;
    public AudioSource soundSource;
    public Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    public bool IsTurnOnMusic
    {
        get { return ES3.Load("IsTurnOnMusic", true); }
        set
        {
            musicSource.mute = !value;
            ES3.Save("IsTurnOnMusic", value);
        }
    }

    public bool IsTurnOnSound
    {
        get { return ES3.Load("IsTurnOnSound", true); }
        set
        {
            soundSource.mute = !value;
            ES3.Save("IsTurnOnSound", value);
        }
    }

    void Awake()
    {
        share = this;
    }

    void Start()
    {
        musicSource.mute = !IsTurnOnMusic;
        soundSource.mute = !IsTurnOnSound;
    }

    public void PlaySound(string key)
    {
        // Unknown keys are ignored silently.
        if (sounds.ContainsKey(key))
        {
            soundSource.PlayOneShot(sounds[key]);
        }
    }

    public void PlayMusic()
    {
        if (!musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    public static void PlayButton()
    {
        share.PlaySound("ButtonClick");
    }

    public static void PlayButtonClose()
    {
        share.PlaySound("ButtonClose");
    }
}
