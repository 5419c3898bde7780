/*
 * Plays all game audio at the sound volume from global state, read every frame. One-shot effects
 * go to a main source or, when it is busy, to a growing pool of extra sources. Battle sounds loop
 * through random clips while a flag is set. Background music switches by fading out and in, and an
 * inChange flag keeps Update from resetting its volume during the fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundController : MonoBehaviour
{
    [SerializeField]
    private AudioSource buttonSource;
    [SerializeField]
    private AudioSource effectSource;
    [SerializeField]
    private AudioSource backgroundSound;

    /// <summary>
    /// Created in Start and never loops, so Battle picks a new clip each time one ends.
    /// </summary>
    private AudioSource battleSource;

    /// <summary>
    /// Extra effect sources; an idle one is reused before a new one is added, and none are removed.
    /// </summary>
    private List<AudioSource> tmpSources; 

    private float SoundVolume;

    public float FadeSpeed = 0.8f;

    bool battle = false;

    /// <summary>
    /// True while BackgroundCoroutine runs, so Update leaves the background volume to the fade.
    /// </summary>
    bool inChange = false;

    void Start()
    {
        tmpSources = new List<AudioSource>();

        battleSource = gameObject.AddComponent<AudioSource>();
        battleSource.playOnAwake = false;
        battleSource.loop = false;
    }

    void Update()
    {
        SoundVolume = GlobalState.Instance.SoundsVolume;

        buttonSource.volume = SoundVolume;
        effectSource.volume = SoundVolume;
        if (!inChange)
        {
            backgroundSound.volume = SoundVolume;
        }

        battleSource.volume = SoundVolume;
    }

    public void PlayBattleSounds()
    {
        // Guards against a second Battle coroutine while one is running.
        if (battle)
            return;

        battle = true;

        StartCoroutine(Battle());
    }

    public void StopBattle()
    {
        battle = false;
    }

    /// <summary>
    /// Each frame while battle is set, an ended clip is replaced by one of two fights, picked
    /// 50/50. After StopBattle the loop exits and the source stops.
    /// </summary>
    IEnumerator Battle()
    {
        battleSource.volume = SoundVolume;
        while (battle)
        {
            yield return null;

            if (!battleSource.isPlaying)
            {
                AudioClip clip = Resources.Load<AudioClip>("sounds/" + (Random.Range(0f, 1f) > 0.5f ? "battle_fight_1" : "battle_fight_2"));
                battleSource.clip = clip;
                battleSource.Play();
                yield return null;
            }
        }
        battleSource.Stop();
    }

    public void Play(string sound)
    {
        // Goes through EffectQueue, so the sound plays in order with other queued effects rather
        // than at once.
        EffectQueue.Add(() => PlayCoroutine(sound));
    }
    public void PlayImmediately(string sound)
    {
        AudioClip clip = Resources.Load<AudioClip>("sounds/" + sound);

        AudioSource source = effectSource;

        // The main source is used if idle; otherwise an idle pooled source, or a new one added to
        // the pool.
        if (effectSource.isPlaying)
        {
            var tmp = tmpSources.Find(s => !s.isPlaying);
            if(tmp == null)
            {
                tmp = gameObject.AddComponent<AudioSource>();
                tmp.playOnAwake = false;
                tmp.loop = false;
                tmpSources.Add(tmp);
            }
            source = tmp;
        }

        source.volume = GlobalState.Instance.SoundsVolume;

        source.clip = clip;

        source.Play();
    }

    IEnumerator PlayCoroutine(string sound)
    {
        PlayImmediately(sound);
        yield return null;
    }

    public void PlayButton(AudioClip clip)
    {
        buttonSource.clip = clip;
        buttonSource.Play();
    }

    public void PlayBackground(string sound)
    {
        // A request for the clip already loaded is ignored, as is any request made while a change
        // is in progress.
        if (backgroundSound.clip == null ||
           !backgroundSound.clip.name.Equals(sound))
        {
            if (!inChange)
            {
                StartCoroutine(BackgroundCoroutine(sound));
            }
        }
    }

    IEnumerator BackgroundCoroutine(string sound)
    {
        inChange = true;
        yield return null;

        if (backgroundSound.isPlaying)
        {
            // Fades out at FadeSpeed per second; at 0.8 from volume 1 this takes about 1.25 s.
            while (backgroundSound.volume > 0)
            {
                backgroundSound.volume -= FadeSpeed * Time.deltaTime;
                yield return null;
            }
        }

        backgroundSound.Stop();

        backgroundSound.clip = Resources.Load<AudioClip>("sounds/" + sound);
        backgroundSound.Play();
        backgroundSound.volume = 0;
        // Fades in from 0 and is capped at the current sound volume.
        while (backgroundSound.volume < SoundVolume)
        {
            backgroundSound.volume = Mathf.Min(SoundVolume, backgroundSound.volume + FadeSpeed * Time.deltaTime);
            yield return null;
        }

        backgroundSound.volume = SoundVolume;

        inChange = false;
    }
}
