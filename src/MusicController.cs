/*
 * Plays background music from one persistent AudioSource and fades to a new clip by name. The
 * first instance survives scene loads, and later copies destroy themselves. Update follows the
 * global music volume except while a switch coroutine owns the volume. That coroutine fades out,
 * loads the clip from Resources under "music/", plays it and fades back in.
 */
using System.Collections;
using UnityEngine;

public class MusicController : MonoBehaviour
{

	public static MusicController instance = null;

	private AudioSource musicSource;
	public float FadeSpeed = 0.8f; 

	void Start()
	{
		if (instance != null)
		{
            Destroy(gameObject);
			// Destroy waits for the frame's end; this copy must not update until then.
			enabled = false;
			return;
		}

		MusicVolume = GlobalState.Instance.MusicVolume;
		DontDestroyOnLoad(gameObject);
		instance = this;
		musicSource = GetComponent<AudioSource>();
		newMusic = musicSource.clip.name;
	}

    private string newMusic;
    private Coroutine musicSwitchCoroutine;
    private float MusicVolume;


    void Update()
    {
		MusicVolume = GlobalState.Instance.MusicVolume;
        
        if(musicSwitchCoroutine != null)
            return;
	    musicSource.volume = MusicVolume;
    }

	public void SwitchMusic(string music)
	{
	    // Asking for the track already playing or pending does nothing; a new request restarts the
	    // fade from the current volume.
	    if (newMusic.Equals(music)) return;

	    newMusic = music;

	    if (musicSwitchCoroutine != null)
	    {
            StopCoroutine(musicSwitchCoroutine);
	    }

	    musicSwitchCoroutine = StartCoroutine(SwitchMusicCoroutine());
	}

    private IEnumerator SwitchMusicCoroutine()
    {
        while (musicSource.volume > 0)
        {
            // Min keeps the volume from going below zero; at FadeSpeed 0.8 a full fade from 1
            // takes about 1.25 seconds.
            musicSource.volume -= Mathf.Min(Time.deltaTime*FadeSpeed, musicSource.volume);
            yield return null;
        }

        musicSource.Stop();

        musicSource.clip = Resources.Load<AudioClip>("music/" + newMusic);
        musicSource.Play();
        yield return null;

        while (musicSource.volume < MusicVolume)
        {
            musicSource.volume += Mathf.Min(Time.deltaTime * FadeSpeed, MusicVolume - musicSource.volume);
            yield return null;
        }
        // Clearing the handle hands volume control back to Update.
        musicSwitchCoroutine = null;
        yield return null;
    }
}
