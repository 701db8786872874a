/*
 * A single persistent component maps 0 to 1 settings for steps, music and effects onto audio mixer
 * parameters in decibels, exposed as static properties. It also holds a separate static music
 * suppression factor that MusicPlayer applies each frame. The instance is found lazily, and extra
 * copies destroy themselves on Start.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Volume : MonoBehaviour
{
    /// <summary>
    /// Multiplier for music source volume, 1 by default, lowered by ProximityVolume while it plays.
    /// </summary>
    public static float SupressMusic {get;set;} = 1; 

    public AudioMixer audioModule;

    public static float Steps
    {
        get => Instance.GetVolume("StepVolume");
        set => Instance.SetVolume("StepVolume", value);
    }

    public static float Music
    {
        get => Instance.GetVolume("MusicVolume");
        set => Instance.SetVolume("MusicVolume", value);
    }

    public static float Effects
    {
        get => Instance.GetVolume("SFXVolume");
        set => Instance.SetVolume("SFXVolume", value);
    }

    private static Volume instance;
    /// <summary>
    /// Searches the scene on first use, so the static properties work before Start runs; the result
    /// is kept afterward.
    /// </summary>
    private static Volume Instance
    {
        get
        {
            if (instance == null)
            {
                return instance = FindObjectOfType<Volume>();
            }
            else
            {
                return instance;
            }
        }
    }

    private void Start()
    {
        // Whichever Volume Instance resolves to survives scene loads; any other copy destroys
        // itself.
        if(Instance == this)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void SetVolume(string field, float volume)
    {
        // Maps 0 to 1 linearly onto -60 to 0 dB, so 0.5 gives -30 dB; Lerp clamps out-of-range
        // input.
        audioModule.SetFloat(field, Mathf.Lerp(-60, 0, volume));
    }

    float GetVolume(string field)
    {
        audioModule.GetFloat(field, out var value);
        // Inverts the mapping, since 0.0166666 is about 1/60; -30 dB reads back as about 0.5.
        value = (value + 60) * 0.0166666f;
        return value;
    }
}
