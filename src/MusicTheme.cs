/*
 * Asset listing a theme's clips in play order, each with how it advances to the next and a timing
 * offset, plus a way to preload every clip's audio data.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Music Theme", menuName = "Music Theme", order = 1)]
public class MusicTheme : ScriptableObject
{
    public MusicThemeComponent[] clips;

    public void PreloadAudio()
    {
        foreach(var audio in clips)
        {
            audio.AudioClip.LoadAudioData();
        }
    }

    public enum ProgressionType { none, trigger, auto}

    [System.Serializable]
    public class MusicThemeComponent
    {
        public AudioClip AudioClip;
        public ProgressionType ProgressionType;
        public double playOffset;

        /// <summary>
        /// Seconds from this clip's start to the next clip's start. A 10 s clip with offset 0.5
        /// gives 10.5, and a negative offset makes the next clip overlap this one.
        /// </summary>
        public double AdjustedDuration => AudioClip.length + playOffset;
    }
}
