/*
 * Plays music themes without gaps by alternating two audio sources and scheduling each clip on the
 * DSP clock to start where the previous one ends. PlayTheme records how far a theme may advance
 * and starts one coroutine per new theme. In that coroutine, a trigger-type clip loops until
 * progressToClip passes its index, and the last clip loops indefinitely. PlaySong instead plays a
 * single clip on the first source and cancels any theme. Both sources follow Volume.SupressMusic
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    public AudioSource source1;
    public AudioSource source2;

    public bool IsPlaying => source1.isPlaying || source2.isPlaying;

    private MusicTheme ActiveTheme { get; set; }

    private int progressToClip { get; set; }

    private void Start()
    {
        // source1 is replaced by this object's own AudioSource; source2 keeps its inspector value.
        source1 = GetComponent<AudioSource>();

        // Priority 0 is the highest Unity audio priority.
        source1.priority = 0;

        var zoneMusic = FindObjectOfType<ZoneMusic>();
        if (zoneMusic)
        {
            PlayTheme(zoneMusic.theme, zoneMusic.position);
        }
    }
    private void Update()
    {
        // This volume is set every frame, so any other change to it is overwritten on the next
        // frame.
        source1.volume = Volume.SupressMusic;
        source2.volume = Volume.SupressMusic;
    }

    public void PlayTheme(MusicTheme theme, int progressToClip = 0, float pitch = 1)
    {
        // Progress and pitch are updated even when the theme is unchanged. That is how a later
        // trigger with a higher position moves a running theme past its looping clip.
        this.progressToClip = progressToClip;

        source1.pitch = pitch;
        source2.pitch = pitch;

        if (ActiveTheme == theme)
        {
            return;
        }

        // Stops the old routine before anything else, so only one routine schedules clips at a
        // time.
        StopAllCoroutines();
        
        if(theme == null)
        {
            source1.Stop();
            source2.Stop();

            ActiveTheme = null;
            return;
        }

        StartCoroutine(ThemePlayRoutine(theme));
    }

    private IEnumerator ThemePlayRoutine(MusicTheme theme)
    {
        source1.Stop();
        source2.Stop();

        ActiveTheme = theme;

        var currentClip = -1;

        // The first clip is scheduled half a second after the current DSP time rather than at
        // once.
        var lastClipEnd = AudioSettings.dspTime + 0.5f;

        while (true)
        {
            // Uses source2 while source1 is still sounding, otherwise source1. Consecutive clips
            // therefore sit on different sources and can overlap by their offsets.
            AudioSource source = (source1.isPlaying) ? source2 : source1;

            // The pre-increment makes the first pass read clip 0.
            var nextClip = theme.clips[++currentClip];

            source.clip = nextClip.AudioClip;

            var clipStart = lastClipEnd;
            source.PlayScheduled(clipStart);

            // Timing from the previous end keeps the clips gapless. For example, a 10 s clip with
            // playOffset -0.5 schedules the next clip at 9.5 s, or at 4.75 s with pitch 2.
            lastClipEnd = clipStart + nextClip.AdjustedDuration / source.pitch;

            // The last clip loops and the routine ends, so the theme stays on that clip until
            // another theme or song replaces it.
            if(currentClip + 1 == theme.clips.Length)
            {
                //we at the end now

                source.loop = true;
                Debug.Log("End of Clip, will loop now");

                break;
            }

            if(nextClip.ProgressionType == MusicTheme.ProgressionType.trigger)
            {
                source.loop = true;

                // Repeats once per pass of the looping clip until progressToClip exceeds this
                // clip's index. At clip 1 with progressToClip 1 it keeps waiting; PlayTheme with
                // position 2 releases it.
                while(progressToClip <= currentClip)
                {
                    // Wakes about one second before the current pass ends, leaving time to
                    // reschedule or move on.
                    yield return new WaitForSecondsRealtime((source.clip.length - source.time) / source.pitch - 1f);
                    // The next clip follows the pass that is playing now, not the first one.
                    lastClipEnd = AudioSettings.dspTime + (source.clip.length - source.time + nextClip.playOffset) / source.pitch;
                }

                // Turning the loop off lets the current pass finish once, while the next clip is
                // scheduled against its end.
                source.loop = false;
            }
            else
            {
                source.loop = false;
            }

            // Sleeps until about one second before this clip ends, then the loop schedules the
            // next one.
            yield return new WaitForSecondsRealtime((source.clip.length - source.time) / source.pitch - 1f);
        }
    }

    public void PlaySong(AudioClip clip, float delay = 0)
    {
        // Any running theme or delayed-song routine is cancelled, and the second source is
        // silenced.
        StopAllCoroutines();
        source2.Stop();
        ActiveTheme = null;

        if (clip == null)
        {
            source1.Stop();
            return;
        }

        if(clip != source1.clip)
        {
            if (delay > 0)
            {
                StartCoroutine(PlayDelayed(clip, delay));
                return;
            }

            source1.clip = clip;
            // Without a delay, the clip starts half a second later, and its loop setting is left
            // as it was.
            source1.PlayDelayed(0.5f);
        }
    }

    private IEnumerator PlayDelayed(AudioClip clip, float delay = 0)
    {
        // Repeats until stopped: waits the delay in scaled time, plays once, then waits the clip
        // length in real time. A 30 s clip with delay 5 starts at 5 s, 40 s and 75 s.
        while (true)
        {
            yield return new WaitForSeconds(delay);

            source1.clip = clip;
            source1.loop = false;

            source1.Play();
            yield return new WaitForSecondsRealtime(clip.length);
        }
    }
}
