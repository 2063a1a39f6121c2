/*
 * Keeps one background music source alive across scene loads and plays it only in scenes named in
 * levelsForPlay. A scene load fades it out and pauses it in an unlisted scene, or fades it in in a
 * listed one. The music-on and music-off settings events enable the AudioSource or pause and
 * disable it. Update carries out whichever fade FadeIn or FadeOut last set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundBackground : MonoBehaviour 
{
	private bool started = false;
    public List<string> levelsForPlay = new List<string>();
    private AudioSource audio;
    private bool fading = false;
    private bool fadeIn = false;
    private float fade_time = 0.3f;
    private float fade_coef = 3.33f;

	private void Awake()
	{
        audio = GetComponent<AudioSource>();
	}

    private void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSettingsMusicOn, OnMusicEnable);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSettingsMusicOff, OnMusicDisable);
    }

    void OnEnable()
    {
        if (!GameSettings.MusicEnable)
        {
            audio.Pause();
            audio.enabled = false;
        }
    }

    private void OnMusicEnable(EventMessage mes)
    {
        audio.enabled = true;
        // The music-on event restarts playback only when the current scene is listed.
        if (levelsForPlay.Contains(Application.loadedLevelName))
            audio.Play();
    }

    private void OnMusicDisable(EventMessage mes)
    {
        audio.Pause();
        audio.enabled = false;
    }

	void  Start () 
	{
        // Keeping the object across scenes lets OnLevelWasLoaded react to every load; the
        // listeners added below are removed in OnDestroy.
        DontDestroyOnLoad(gameObject);


        if (GameSettings.MusicEnable)
        {
            audio.Play();       
        }
        else
        {
            audio.Pause();
            audio.enabled =false;
        }

        fading = false;
        audio.playOnAwake = false;
        started = true;

        EventAggregator.AddListener(ESlotEvent.SlotEventSettingsMusicOn, OnMusicEnable);
        EventAggregator.AddListener(ESlotEvent.SlotEventSettingsMusicOff, OnMusicDisable);
	}

    public void FadeOut(float fade_time = 0.3f)
    {
        if (this == null)
            return;

        fadeIn = false;
        fading = true;
        fade_coef = audio.volume / fade_time;
        this.fade_time = fade_time;
    }

    public void FadeIn(float fade_time = 0.3f)
    {
        if (this == null)
            return;

        fadeIn = true;
        fading = true;
        // This rate would raise the volume from 0 to 1 in fade_time, so 0.3 s gives about 3.33 per
        // second; starting from a higher volume reaches 1 sooner, because Update adds to the
        // current volume.
        fade_coef = 1.0f / fade_time;
        this.fade_time = 0;
    }

    void Update()
    {
        if (fading)
        {
            if (fadeIn)
            {
                if (audio.volume >= 1)
                {
                    fading = false;
                }
                else
                {
                    audio.volume += Time.deltaTime * fade_coef;
                    // The clamp stops the last step from passing 1, and the check above then ends
                    // the fade.
                    audio.volume = Mathf.Clamp01(audio.volume);
                }
            }
            else
            {
                fade_time -= Time.deltaTime;
                if (fade_time <= 0)
                {
                    fading = false;
                    // A fade-out pauses the source rather than destroying it, so a later listed
                    // scene can resume it; the volume stays at its last small value, and FadeIn
                    // raises it from there.
                    audio.Pause();
                }
                else
                {
                    audio.volume = fade_time * fade_coef;
                }
            }
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (!levelsForPlay.Contains(Application.loadedLevelName))
        {
            FadeOut(0.5f);
        }
        else
        {
            // A track already playing keeps its position; one still fading out fades back in.
            if (!audio.isPlaying)
            {
                audio.Play();
                FadeIn(0.3f);
            }
            else if (fading)
            {
                FadeIn(0.3f);
            }
        }
    }
}
