/*
 * Tests the options menu: volume sliders write decibel values into an AudioMixer, toggles set
 * static input flags and the screen mode, and reopening the menu shows the values chosen before.
 * Options builds a fresh menu each time and activates it only after its sliders and toggles are in
 * place. Game sets up the audio object with a mixer and a frame-rate limiter and stores the mixer
 * in the static field that the assertions read. Each test calls Game or Options first.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class J28_Options : GameTest
{
    /// <summary>
    /// Shared with Game and the tests, so every test replaces it before reading it.
    /// </summary>
    static AudioMixer mixer;

    static OptionsMenu Options(AudioMixer volume = null)
    {
        var go = Inactive("Options");
        var menu = go.AddComponent<OptionsMenu>();
        // Start has to find its three sliders and three toggles already assigned, so they are set
        // while the object is still inactive.
        foreach (var f in new[] { "_music", "_steps", "_sfx" }) Set(menu, f, new GameObject(f).AddComponent<Slider>());
        foreach (var f in new[] { "UpIsJump", "DiagonalCrouch", "Fullscreen" }) Set(menu, f, new GameObject(f).AddComponent<Toggle>());
        // With a mixer given, a separate Volume object is created here, so the menu has to locate
        // that object rather than one made by Game.
        if (volume != null) new GameObject("Audio").AddComponent<Volume>().audioModule = volume;
        go.SetActive(true);
        Host.Step(1);
        return menu;
    }

    static void Game()
    {
        mixer = new AudioMixer();
        var go = Inactive("Audio");
        go.AddComponent<Volume>().audioModule = mixer;
        go.AddComponent<FramerateLimiter>().targetFramerate = 30;
        go.SetActive(true);
        Host.Step(1);
    }

    [Fact]
    public void J28_options_set_volume_controls_and_window_and_show_them_when_reopened()
    {
        Game();
        var menu = Options();
        // A fresh run starts with music at full volume (1) and fullscreen on.
        Assert.Equal(1, menu._music.value, 3);
        Assert.True(menu.Fullscreen.isOn);
        Host.SetSlider(menu._music, 0.5f);
        Host.SetToggle(menu.UpIsJump, true);
        Host.SetToggle(menu.DiagonalCrouch, false);
        Host.SetToggle(menu.Fullscreen, false);
        Assert.True(mixer.GetFloat("MusicVolume", out var db));
        // The three slider readings across these tests fit dB = 60 × value − 60: 0.5 gives −30,
        // 0.25 gives −45 and 0 gives −60.
        Assert.Equal(-30, db, 3);
        Assert.True(NewInputSystem.UpIsJump);
        Assert.False(NewInputSystem.DiagonalCrouch);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        // Changing options leaves the limiter's 30 fps target in place.
        Assert.Equal(30, Application.targetFrameRate);
        Object.Destroy(menu.gameObject);
        // A new menu built after the old one is destroyed has to read the stored choices back into
        // its widgets.
        menu = Options();
        Assert.Equal(0.5f, menu._music.value, 3);
        Assert.True(menu.UpIsJump.isOn);
        Assert.False(menu.DiagonalCrouch.isOn);
        Assert.False(menu.Fullscreen.isOn);
        // These flags are static, so they are reset here so that the changed values do not carry
        // into later tests.
        NewInputSystem.UpIsJump = false;
        NewInputSystem.DiagonalCrouch = true;
    }

    [Fact]
    public void Options_starting_before_the_volume_find_and_keep_it()
    {
        var menu = Options(mixer = new AudioMixer());
        Host.SetSlider(menu._music, 0.5f);
        Assert.True(mixer.GetFloat("MusicVolume", out _));
        Assert.True(Object.FindObjectOfType<Volume>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Each_slider_has_its_own_channel_and_fullscreen_takes_the_desktop_size()
    {
        Game();
        // Keeps the mixer that Game created, so the reads below check that one object.
        var first = mixer;
        var menu = Options();
        Host.SetSlider(menu._steps, 0);
        Host.SetSlider(menu._sfx, 0.25f);
        first.GetFloat("StepVolume", out var steps);
        first.GetFloat("SFXVolume", out var sfx);
        Assert.Equal(-60, steps, 3);
        Assert.Equal(-45, sfx, 3);
        // Only steps and effects were moved, so no music value was written. Each slider writes
        // only its own parameter.
        Assert.False(first.GetFloat("MusicVolume", out _));
        Assert.Equal(0.25f, Volume.Effects, 3);
        Host.SetToggle(menu.Fullscreen, false);
        // Shrinks the window first, so turning fullscreen back on has to restore the desktop
        // width, 1920 here, and not keep the 640 width.
        Screen.SetResolution(640, 360, false);
        Host.SetToggle(menu.Fullscreen, true);
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.Equal(1920, Screen.width);
    }
}
