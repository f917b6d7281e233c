using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds over AudioSources on a persistent object: one background clip at a
/// time, music clips by their Resources path (each on its own source, so it can be stopped by that
/// path), and one-shot effects. A clip missing from Resources plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;
    private AudioSource bgSource;
    private AudioSource effectSource;
    private Dictionary<string, AudioSource> musicSources = new Dictionary<string, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("[AudioManager]");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<AudioManager>();
                _instance.bgSource = obj.AddComponent<AudioSource>();
                _instance.effectSource = obj.AddComponent<AudioSource>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Replaces the background clip; the same clip already playing goes on without a restart.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        if (bgSource.isPlaying && bgSource.clip == clip)
            return;
        bgSource.clip = clip;
        bgSource.loop = loop;
        bgSource.Play();
    }

    public void StopBgMusic()
    {
        bgSource.Stop();
    }

    /// <summary>
    /// Plays the clip at path on its own source. While it still plays, it goes on (with the new
    /// volume and loop) unless restart is set.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = false, bool restart = false)
    {
        AudioSource source;
        if (!musicSources.TryGetValue(path, out source))
        {
            AudioClip clip = Resources.Load<AudioClip>(path);
            if (clip == null)
                return;
            source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            musicSources[path] = source;
        }
        source.volume = volume;
        source.loop = loop;
        if (restart || !source.isPlaying)
            source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (musicSources.TryGetValue(path, out source))
            source.Stop();
    }

    public void StopAllMusic()
    {
        foreach (AudioSource source in musicSources.Values)
            source.Stop();
    }

    /// <summary>
    /// Plays the clip at path once, over whatever else plays, after delay seconds.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
            return;
        if (delay > 0)
            ScheduleManager.Schedule(() => effectSource.PlayOneShot(clip, volume), delay);
        else
            effectSource.PlayOneShot(clip, volume);
    }
}
