/*
 * Tests the music player and the sound helpers. Music builds a two-clip theme, an intro that waits
 * for a trigger and then a loop, and gives it to a ZoneMusic. It then wakes a MusicPlayer on an
 * object with two AudioSources. Playing reads which clips the two sources play. The tests drive
 * the player through triggers, direct PlayTheme and PlaySong calls and ducking near a
 * ProximityVolume. The last test checks footstep volumes in an AudioZone and the cap on
 * AudioPool's one-shot sounds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J40_MusicAndSound : GameTest
{
    /// <summary>
    /// Four seconds of mono samples at 44100 Hz, so the intro's pass length is known in each test.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 4 * 44100, 1, 44100, false);

    static MusicPlayer Music(out MusicTheme theme)
    {
        theme = ScriptableObject.CreateInstance<MusicTheme>();
        theme.clips = new[]
        {
            new MusicTheme.MusicThemeComponent { AudioClip = Clip("Intro"), ProgressionType = MusicTheme.ProgressionType.trigger },
            new MusicTheme.MusicThemeComponent { AudioClip = Clip("Loop") },
        };
        new GameObject("Zone").AddComponent<ZoneMusic>().theme = theme;
        var go = Inactive("Music");
        go.AddComponent<AudioSource>();
        var player = go.AddComponent<MusicPlayer>();
        player.source2 = go.AddComponent<AudioSource>();
        go.SetActive(true);
        return player;
    }

    /// <summary>
    /// Joins with commas the names of the clips playing on either source; it is empty when neither
    /// plays.
    /// </summary>
    static string Playing(MusicPlayer m) => string.Join(",", new[] { m.source1, m.source2 }.Where(s => s.isPlaying).Select(s => s.clip.name));

    [Fact]
    public void J40_zone_theme_moves_on_when_the_player_reaches_the_trigger()
    {
        var music = Music(out var theme);
        // A trigger at x 5 set to move the theme on to its second clip.
        var trigger = Block("Trigger", new Vector2(5, 0), Vector2.one, "Default", true).AddComponent<MusicTrigger>();
        trigger.theme = theme;
        trigger.position = 1;
        var walker = Block("Walker", Vector2.zero, Vector2.one, "Default");
        Host.Run(1);
        Assert.Equal("Intro", Playing(music));
        // Moving the walker into the trigger box is what sets the trigger off.
        walker.transform.position = new Vector3(5, 0);
        Host.Run(5);
        // After the switch the loop plays on source2, looped and at full volume.
        Assert.Equal("Loop", Playing(music));
        Assert.True(music.source2.loop);
        Assert.Equal(1, music.source2.volume);
    }

    [Fact]
    public void Intro_loops_until_triggered_nearby_sound_ducks_music_and_null_theme_stops_it()
    {
        var music = Music(out _);
        Floor(40);
        var pc = Player(new Vector2(20, 0.5f));
        var drip = Inactive("Drip", new Vector3(0, 0.5f));
        drip.AddComponent<AudioSource>().clip = Clip("Drip");
        drip.AddComponent<ProximityVolume>();
        drip.SetActive(true);
        // Nine seconds is more than two passes of the 4-second intro, and the intro still plays: a
        // trigger-type intro repeats until triggered.
        Host.Run(9);
        Assert.Equal("Intro", Playing(music));
        Assert.Equal(1, music.source1.volume);
        // One unit from the drip, the music is ducked to silence while the drip plays.
        pc.transform.position = new Vector3(1, 0.5f);
        Host.Run(0.5f);
        Assert.Equal(0, music.source1.volume);
        Assert.True(drip.GetComponent<AudioSource>().isPlaying);
        pc.transform.position = new Vector3(5, 0.5f);
        Host.Run(0.5f);
        // At five units from the drip, the music is halfway ducked, at 0.5.
        Assert.Equal(0.5f, music.source1.volume, 2);
        drip.SetActive(false);
        Host.Step(1);
        // Disabling the drip restores full music volume within one frame.
        Assert.Equal(1, music.source1.volume);
        // A MusicTrigger with no theme is expected to stop all music.
        new GameObject("Silence").AddComponent<MusicTrigger>().PlayMusic();
        Assert.Equal("", Playing(music));
    }

    [Fact]
    public void Triggered_intro_hands_over_at_the_end_of_its_pass_and_a_song_gives_way_to_the_theme_again()
    {
        var music = Music(out var theme);
        Host.Run(9);
        music.PlayTheme(theme, 1);
        Host.Run(3.3f);
        // The loop has not started 3.3 seconds after the call but plays 0.5 seconds later, so the
        // handover waits for the intro's pass to end.
        Assert.Equal(0, music.source2.time);
        Host.Run(0.5f);
        Assert.Equal("Loop", Playing(music));
        music.PlaySong(Clip("Song"));
        Host.Run(1);
        Assert.Equal("Song", Playing(music));
        // Playing the theme after a song starts it again from the intro.
        music.PlayTheme(theme);
        Host.Run(1);
        Assert.Equal("Intro", Playing(music));
    }

    [Fact]
    public void Theme_at_double_pitch_moves_on_when_the_faster_intro_ends()
    {
        var music = Music(out var theme);
        // With no progression type, the intro moves on by itself when it ends.
        theme.clips[0].ProgressionType = MusicTheme.ProgressionType.none;
        Host.Step(1);
        music.PlayTheme(null);
        music.PlayTheme(theme, 0, 2);
        // At pitch 2 the 4-second intro lasts about 2 seconds, so by 2.8 seconds the loop must be
        // playing.
        Host.Run(2.8f);
        Assert.Equal("Loop", Playing(music));
    }

    [Fact]
    public void Footsteps_take_the_zone_sound_and_the_pool_caps_one_shots()
    {
        Floor(40);
        // A trigger on the Audio layer spanning x -7 to -3 and y 0 to 1; the first player drops
        // into it onto the floor.
        var grass = Block("Grass", new Vector2(-5, 0.5f), new Vector2(4, 1), "Audio", true).AddComponent<AudioZone>();
        grass.StepSound = Clip("Grass");
        grass.Volume = 0.8f;
        var pc = Player(new Vector2(-5, 2), typeof(Sounds));
        pc.GetComponent<Sounds>().StepSound = Clip("Step");
        var other = Player(new Vector2(5, 2), typeof(Sounds));
        other.GetComponent<Sounds>().StepSound = Clip("Step");
        Host.Run(1);
        var played = Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).ToDictionary(s => s.clip.name, s => s.volume);
        // The grass step plays at 0.2, the zone's 0.8 times the 0.25 that the other player's plain
        // step gets.
        Assert.Equal(0.2f, played["Grass"], 3);
        Assert.Equal(0.25f, played["Step"], 3);
        // Five seconds outlast the 4-second clips played so far, so the counts below are of the
        // pool's sounds.
        Host.Run(5);
        var clip = Clip("Boom");
        for (int i = 0; i < 30; i++) AudioPool.PlaySound(Vector3.zero, clip);
        AudioPool.PlaySound(Vector3.zero, null);
        // Thirty requests and a null clip leave 24 sources playing, the pool's cap.
        Assert.Equal(24, Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying));
        AudioPool.PlaySoundBypass(Vector3.zero, clip, 1, 1);
        // The bypass call plays one more beyond that cap.
        Assert.Equal(25, Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying));
    }
}
