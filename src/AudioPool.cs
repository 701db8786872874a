using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one-shot clips at a world position on pooled AudioSources. The sources live under one
/// object that survives scene loads, made on first use like ScreenFreeze's.
/// </summary>
public static class AudioPool
{
    /// <summary>
    /// Once this many sounds play at once, further ones are dropped; bypassed sounds (footsteps)
    /// always get a source.
    /// </summary>
    const int MaxSources = 24;
    static Transform root;
    static readonly List<AudioSource> sources = new List<AudioSource>();

    public static void PlaySound(Vector3 pos, AudioClip clip, float volume = 1f, float pitch = 1f)
    {
        Play(pos, clip, 0, volume, pitch, false);
    }

    public static void PlaySoundBypass(Vector3 pos, AudioClip clip, float volume, float pitch)
    {
        Play(pos, clip, 0, volume, pitch, true);
    }

    public static void PlaySoundWithDelay(Vector3 pos, AudioClip clip, float delay, float volume, float pitch)
    {
        Play(pos, clip, delay, volume, pitch, false);
    }

    static void Play(Vector3 pos, AudioClip clip, float delay, float volume, float pitch, bool bypass)
    {
        // Callers pass unset inspector clips unchecked; those play nothing.
        if (!clip) return;
        var source = FreeSource(bypass);
        if (!source) return;
        source.transform.position = pos;
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = false;
        // A delayed source counts as playing from now on, so it is not handed out twice.
        if (delay > 0)
            source.PlayDelayed(delay);
        else
            source.Play();
    }

    static AudioSource FreeSource(bool bypass)
    {
        // A destroyed root (e.g. everything torn down) starts a fresh pool.
        if (!root)
        {
            var go = new GameObject("Audio Pool");
            Object.DontDestroyOnLoad(go);
            root = go.transform;
            sources.Clear();
        }
        foreach (var s in sources)
        {
            if (!s.isPlaying) return s;
        }
        if (sources.Count >= MaxSources && !bypass) return null;
        var source = new GameObject("Pooled Audio") { transform = { parent = root } }.AddComponent<AudioSource>();
        sources.Add(source);
        return source;
    }
}
