using System;
using TMPro;
using UnityEngine;
using Xunit;
using Yarn.Unity;

public class J36_SpeedrunClock : GameTest
{
    /// <summary>
    /// Builds a persistent HUD with a scene manager, a dialogue runner holding one intro node, and
    /// the clock. The Speedrun save flag decides whether the clock runs at all. The clock's texts
    /// are kept across loads and the big text starts hidden.
    /// </summary>
    static SpeedrunClock Hud(bool speedrun, out DialogueRunner runner)
    {
        foreach (var s in new[] { "Title", "StartingArea", "Exploraforest", "VsTinker" }) Host.RegisterScene(s, () => { });
        SaveFile.current = new SaveFile("run");
        SaveFile.current.SetFlag("Speedrun", speedrun);
        var hud = Inactive("Hud");
        UnityEngine.Object.DontDestroyOnLoad(hud);
        hud.AddComponent<SceneTransitionManager>();
        var ui = hud.AddComponent<DialogueUI>();
        ui.TextBox = new GameObject("Box");
        ui.Text = hud.AddComponent<TextMeshProUGUI>();
        runner = hud.AddComponent<DialogueRunner>();
        runner.AddScript(new TextAsset("title: Intro\n---\nWake up.\n==="));
        runner.startNode = "Intro";
        var clock = hud.AddComponent<SpeedrunClock>();
        clock.text = new GameObject("Time").AddComponent<TextMeshProUGUI>();
        clock.bigText = new GameObject("Big").AddComponent<TextMeshProUGUI>();
        UnityEngine.Object.DontDestroyOnLoad(clock.text.gameObject);
        UnityEngine.Object.DontDestroyOnLoad(clock.bigText.gameObject);
        clock.bigText.gameObject.SetActive(false);
        hud.SetActive(true);
        return clock;
    }

    static void Go(string scene)
    {
        SceneTransitionManager.Instance.StartTransition(scene, "start");
        // Three steps are enough for a transition to finish loading the scene.
        Host.Step(3);
    }

    [Fact]
    public void J36_clock_runs_from_the_intro_to_the_final_boss()
    {
        var clock = Hud(true, out var runner);
        Go("StartingArea");
        // Entering StartingArea alone does not start the clock. Advancing the intro dialogue does.
        Host.Run(2);
        Assert.False(clock.IsRunning);
        runner.StartDialogue();
        Host.Step(2);
        Host.PressKey(KeyCode.Space);
        // Waits up to 10 steps for the line to finish and the clock to start.
        for (int i = 0; i < 10 && !clock.IsRunning; i++) Host.Step(1);
        Assert.True(clock.IsRunning);
        var start = Time.fixedTime;
        Host.Run(61.5f);
        // 61.5 s shows as minutes:seconds, "1:01".
        Assert.Equal("1:01", clock.text.text);
        Go("VsTinker");
        Host.Run(1.2f);
        clock.KillBoss();
        var cs = (int)Math.Round((Time.fixedTime - start) * 100);
        // Centiseconds as m:ss plus a small .cc part. For example, 62.70 s gives cs 6270,
        // 6270/6000 = 1, 62 % 60 = 2 and 70, so "1:02<size=3>.70</size>".
        var shown = $"{cs / 6000}:{cs / 100 % 60:00}<size=3>.{cs % 100:00}</size>";
        Assert.Equal(shown, clock.bigText.text);
        Assert.True(clock.bigText.gameObject.activeSelf);
        Host.Run(4.2f);
        // The big time hides within 4.2 s and the small text keeps the final time.
        Assert.False(clock.bigText.gameObject.activeSelf);
        Assert.Equal(shown, clock.text.text);
        SaveFile.current = null;
    }

    [Fact]
    public void Clock_starts_and_stops_only_in_the_right_scenes()
    {
        var clock = Hud(true, out var runner);
        runner.StartDialogue();
        Host.Step(2);
        Host.PressKey(KeyCode.Space);
        Host.Step(5);
        // The intro is advanced before StartingArea is loaded, so the clock does not start.
        Assert.False(clock.IsRunning);
        Go("Exploraforest");
        // Entering Exploraforest starts the clock.
        Assert.True(clock.IsRunning);
        Host.Run(2);
        clock.KillBoss();
        // KillBoss outside VsTinker neither stops the clock nor shows the big time.
        Assert.True(clock.IsRunning);
        Assert.False(clock.bigText.gameObject.activeSelf);

        Host.Reset();
        clock = Hud(false, out _);
        Host.Step(1);
        Go("Exploraforest");
        Host.Run(2);
        Assert.False(clock.IsRunning);
        // With the Speedrun flag off, the clock never runs and its text stays disabled.
        Assert.False(clock.text.enabled);
        SaveFile.current = null;
    }
}
