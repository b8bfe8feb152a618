/*
 * Plays music on one shared source, with a 0.1 second fade out and fade in at each track change.
 * Each sound effect gets its own short-lived AudioSource. In random mode the track does not loop,
 * and Update picks another random track once it stops. The keepPlayRandom flag is cleared during a
 * fade and set back by the fade's completion event, which keeps Update from starting a new pick on
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    public AudioSource musicSource;
    public AudioSource sfxSource;

    public CMS_Music lastMusic;

    public List<CMS_Music> currentRandomMusicList;
    public bool keepPlayRandom;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
        // Music keeps playing while AudioListener.pause is set.
        musicSource.ignoreListenerPause = true;
    }

    private void Update()
    {
        if (!keepPlayRandom) return;

        if (!musicSource.isPlaying)
        {
            // Cleared before the new pick so that later frames, during the fade, do not pick
            // again.
            keepPlayRandom = false;
            DisplayRandomMusic(currentRandomMusicList, true);
        }
    }

    public void DisplayAudio(AudioSource source, AudioClip clip)
    {
        source.clip = clip;
        source.Play();
    }

    public void DisplayMusic(CMS_Music music)
    {
        keepPlayRandom = false;
        // Asking for the current track by name does nothing, and playlist mode stays off.
        if (lastMusic.name == music.name) return;

        StartCoroutine(FadeMusic(music));
        lastMusic = music;
    }

    public void DisplayRandomMusic(List<CMS_Music> musicList, bool _keepPlayRandom)
    {
        UnityEvent _event = new UnityEvent();
        _event.AddListener(() => keepPlayRandom = _keepPlayRandom);

        // In playlist mode the track must end so that isPlaying drops to false. Otherwise it
        // loops.
        musicSource.loop = !_keepPlayRandom;
        currentRandomMusicList = musicList;
        CMS_Music chooseMusic = musicList[Random.Range(0, musicList.Count)];

        // A repeated pick leaves the track as it is; random playback goes on and picks again when
        // it ends.
        if (lastMusic.name == chooseMusic.name)
        {
            _event.Invoke();
            return;
        }

        StartCoroutine(FadeMusic(chooseMusic, _event));
        lastMusic = chooseMusic;
    }

    /// <summary>
    /// Each half lasts 0.1 seconds of scaled Time.deltaTime. Mathf.Lerp clamps t, so the last step
    /// lands exactly on 0, then on 1.
    /// </summary>
    public IEnumerator FadeMusic(CMS_Music music, UnityEvent afterEvent = null)
    {
        float currentTime = 0;
        float duration = 0.1f;
        float targetVolume = 0;
        float start = musicSource.volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            musicSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }

        DisplayAudio(musicSource, music.musicClip);

        currentTime = 0;
        targetVolume = 1;
        start = musicSource.volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            musicSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }

        if(afterEvent != null) afterEvent.Invoke();
    }

    public void DisplaySFX(CMS_SFX sfx)
    {
        // A fresh source per effect lets effects overlap. It copies the mute and volume settings
        // of sfxSource and is removed after 8 seconds, which cuts off any clip longer than that.
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.ignoreListenerPause = true;
        source.mute = sfxSource.mute;
        source.volume = sfxSource.volume;
        DisplayAudio(source, sfx.sfxClip);
        Destroy(source,8);
    }
}
