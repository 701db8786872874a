/*
 * Tests arcade mode from the kill counter to the score screen at the end of a run. ArcadeHud
 * builds a HUD that a GameModeEvent switches on in arcade mode, and ScoreScreen builds an inactive
 * score panel whose texts and end object the tests read. The first test ends a run by its time
 * limit and the second by an EndItAll goal. The second test then checks that in standard mode the
 * same goal loads the title scene and leaves the HUD off. Both tests set the static
 * GameMode.Current and MoneyCounter.Held and put them back at the end.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class J37_ArcadeMode : GameTest
{
    /// <summary>
    /// Built inactive so the four texts and the end object are in place before it wakes; the tests
    /// expect the panel to switch itself on when a run ends and fill the texts afterwards.
    /// </summary>
    static ArcadeScoring ScoreScreen()
    {
        var go = Inactive("Score");
        var s = go.AddComponent<ArcadeScoring>();
        s.killText = new GameObject("Kills").AddComponent<TextMeshProUGUI>();
        s.timeText = new GameObject("Time").AddComponent<TextMeshProUGUI>();
        s.coinText = new GameObject("Coins").AddComponent<TextMeshProUGUI>();
        s.totalText = new GameObject("Total").AddComponent<TextMeshProUGUI>();
        // Starts inactive; the first test expects it to be switched on once the score has been
        // shown.
        s.activateOnEnd = Inactive("Retry");
        return s;
    }

    static GameObject ArcadeHud(float seconds)
    {
        var hud = Inactive("ArcadeHud");
        hud.AddComponent<ArcadeKillCounter>();
        // Set writes the field by reflection, public or private, before the HUD wakes.
        Set(hud.AddComponent<TimeLimit>(), "seconds", seconds);
        var ev = new GameObject("ModeEvent").AddComponent<GameModeEvent>();
        ev.Mode = GameMode.Mode.arcade;
        // This listener is the only thing here that switches the HUD on, so the standard-mode half
        // of the second test expects it to stay off.
        ev.OnGameMode.AddListener(() => hud.SetActive(true));
        return hud;
    }

    [Fact]
    public void J37_arcade_run_counts_kills_and_scores_when_time_is_up()
    {
        GameMode.Current = GameMode.Mode.arcade;
        MoneyCounter.Held = 2;
        // Counters of earlier tests were torn down without OnDisable.
        Set(typeof(EnemySpawner), "OnKillAny", null);
        AddFloatingNumbers();
        new GameObject("Reset").AddComponent<ResetManager>();
        var slime = Host.Prefab("Slime");
        slime.AddComponent<SpriteRenderer>();
        slime.AddComponent<Health>().MaxHP = 10;
        var spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
        spawner.Prefab = slime;
        ArcadeHud(3);
        var score = ScoreScreen();
        // Two frames let the spawner create its creature before it is struck.
        Host.Step(2);
        // Ten damage against a MaxHP of 10 kills in one strike, so the counter reads 1.
        spawner.Creature.GetComponent<Health>().Strike(new AttackData { Damage = 10 });
        Assert.Equal(1, ArcadeKillCounter.Kills);
        // 3.5 seconds outlast the 3-second limit, so the score panel must be active by now.
        Host.Run(3.5f);
        Assert.True(score.gameObject.activeSelf);
        // The further seven seconds give the panel time to finish counting before its texts are
        // read.
        Host.Run(7);
        Assert.Equal("100", score.killText.text);
        Assert.Equal("0", score.timeText.text);
        Assert.Equal("300", score.coinText.text);
        // The total is the sum of the three parts, 100 + 0 + 300; time scores 0 because the run
        // used up its limit.
        Assert.Equal("400", score.totalText.text);
        Assert.True(score.activateOnEnd.activeSelf);
        GameMode.Current = GameMode.Mode.standard;
        MoneyCounter.Held = 0;
    }

    [Fact]
    public void Score_adds_kills_whole_seconds_left_and_coins_digit_by_digit()
    {
        GameMode.Current = GameMode.Mode.arcade;
        MoneyCounter.Held = 7;
        ArcadeHud(45);
        var score = ScoreScreen();
        Host.Step(1);
        // Kills are set directly, without any enemy.
        ArcadeKillCounter.Kills = 3;
        Host.Run(2.3f);
        // Freezing first lets the end of the test check that Quit leaves Time.timeScale at 1.
        ScreenFreeze.Freeze(1);
        new GameObject("Goal").AddComponent<EndItAll>();
        var shown = new List<string>();
        for (int i = 0; i < 600; i++)
        {
            Host.Step(1);
            // Only new, non-empty totals are recorded, so the list holds each distinct value the
            // total passes through.
            if (score.totalText.text != "" && (shown.Count == 0 || shown[^1] != score.totalText.text)) shown.Add(score.totalText.text);
        }
        // After one frame and 2.3 seconds of the 45-second limit, about 42.7 seconds remain; the
        // expected 420 is ten points for each of the 42 whole seconds.
        Assert.Equal("420", score.timeText.text);
        // The total rises in steps rather than in one jump; 1420 is the 420 time score plus 1000
        // from the kill and coin parts.
        Assert.Equal(new[] { "0", "20", "420", "1420" }, shown);
        Host.RegisterScene("Title", () => { });
        score.Quit();
        Host.Step(2);
        Assert.Equal(1f, Time.timeScale);

        // The second half runs in standard mode in a loaded level: the HUD must stay off and the
        // goal must load the Title scene instead of scoring.
        Host.Reset();
        GameMode.Current = GameMode.Mode.standard;
        Host.RegisterScene("Title", () => { });
        Host.RegisterScene("Level", () => { });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
        Host.Step(1);
        var hud = ArcadeHud(45);
        new GameObject("Goal").AddComponent<EndItAll>();
        Host.Step(2);
        Assert.False(hud.activeSelf);
        Assert.Equal("Title", Host.SceneName);
        MoneyCounter.Held = 0;
    }
}
