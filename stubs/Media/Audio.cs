// Stand-in for Unity's UnityEngine (audio) and UnityEngine.Audio, written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A clip of a length; it holds no samples.</summary>
    public class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>Seconds: lengthSamples / frequency.</summary>
        public float length { get; private set; }

        /// <summary>Unity's shape; a host makes a clip of 2 s with Create("name", 88200, 1, 44100, false).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }

        public bool LoadAudioData() => true;
    }

    public static class AudioSettings
    {
        /// <summary>The audio clock: real time, so it runs on while the game is paused.</summary>
        public static double dspTime => Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Plays its clip on the audio clock: time advances by real seconds times pitch, and playback
    /// ends after clip.length unless loop. isPlaying is also true while a start is scheduled.
    /// </summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        /// <summary>Audio clock time up to which time has been counted (the start, while scheduled).</summary>
        double clock;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float time { get; set; }
        public bool isPlaying => playing;

        public void Play() => PlayScheduled(AudioSettings.dspTime);

        public void PlayDelayed(float delay) => PlayScheduled(AudioSettings.dspTime + delay);

        /// <summary>Starts at the given audio clock time, or now if that has passed.</summary>
        public void PlayScheduled(double time)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            playing = true;
            this.time = 0;
            clock = Math.Max(time, AudioSettings.dspTime);
        }

        public void Stop()
        {
            playing = false;
            time = 0;
        }

        void Update()
        {
            var now = AudioSettings.dspTime;
            if (!playing || now <= clock)
                return;
            if (clip == null)
            {
                Stop();
                return;
            }
            time += (float)(now - clock) * pitch;
            clock = now;
            if (time >= clip.length)
            {
                if (loop && clip.length > 0)
                    time %= clip.length;
                else
                    Stop();
            }
        }

        void OnDisable() => Stop();
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values set on its exposed parameters; unset ones read as 0 (dB) and false.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
