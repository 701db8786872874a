/*
 * Tests WolfAI on a 20 HP body built from separate behaviours (Sentry, Patrol, EnemyMovePicker,
 * SleepyWolf, Chase), with the sleep and angry flags choosing its starting mode. Scene sets medium
 * difficulty and a 60-wide arena. The tests move the player or add walls, then read which
 * behaviours are enabled and which Animator triggers fired.
 */
using UnityEngine;
using Xunit;

public class J19_Wolf : GameTest
{
    static WolfAI Wolf(Vector2 pos, bool sleep = false, bool angry = false)
    {
        var go = EnemyBody(Inactive("Wolf", pos), 20);
        go.AddComponent<MobileEnemy>();
        go.AddComponent<AttackPatternPlayer>();
        go.AddComponent<Sentry>();
        go.AddComponent<Patrol>();
        go.AddComponent<EnemyMovePicker>();
        go.AddComponent<SleepyWolf>();
        go.AddComponent<Chase>();
        var w = go.AddComponent<WolfAI>();
        w.sleep = sleep;
        w.angry = angry;
        go.SetActive(true);
        return w;
    }

    static void Scene()
    {
        Difficulty.DifficultyLevel = Difficulty.Level.medium;
        FightScene(60);
    }

    [Fact]
    public void J19_sleeping_wolf_wakes_near_player_chases_and_stops_when_KO()
    {
        Scene();
        var pc = Player(new Vector2(-5, 0.5f));
        var wolf = Wolf(new Vector2(3, 0.5f), sleep: true);
        // Asleep with the player 8 away, it stays at x 3 for 2 s.
        Host.Run(2);
        Assert.Equal(3, wolf.transform.position.x, 1);
        // Walking the player in wakes it: Chase is enabled and the wolf has moved left of 2.5.
        Hold(pc, Vector2.right, 60);
        Host.Run(0.5f);
        Assert.True(wolf.GetComponent<Chase>().enabled);
        Assert.True(wolf.transform.position.x < 2.5f);
        // A 99-damage hit turns Chase off within a second; afterwards the position holds to 2
        // decimals and nothing has thrown.
        wolf.GetComponent<Health>().Strike(new AttackData { Damage = 99, Source = pc.gameObject });
        Host.Run(1);
        Assert.False(wolf.GetComponent<Chase>().enabled);
        float x = wolf.transform.position.x;
        Host.Run(1);
        Assert.Equal(x, wolf.transform.position.x, 2);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Patrolling_wolf_attacks_only_if_the_player_is_still_in_sight_after_the_spot_pause()
    {
        Scene();
        var pc = Player(new Vector2(-5.5f, 0.5f));
        var wolf = Wolf(new Vector2(0, 0.5f));
        var anim = wolf.GetComponent<Animator>();
        // Waits up to 120 steps for Spot, after which Patrol is paused.
        for (int i = 0; i < 120 && !anim.triggers.Contains("Spot"); i++) Host.Step();
        Assert.False(wolf.GetComponent<Patrol>().enabled);
        // A wall placed 1.2 toward the player cuts off sight during the pause, so patrol resumes
        // without Alert.
        var wall = Block("Wall", new Vector2(wolf.transform.position.x - 1.2f, 1), new Vector2(1, 2));
        Host.Run(1);
        Assert.True(wolf.GetComponent<Patrol>().enabled);
        Assert.DoesNotContain("Alert", anim.triggers);
        // A hit whose source is the wall leaves it patrolling.
        wolf.GetComponent<Health>().Strike(new AttackData { Damage = 1, Source = wall });
        Assert.True(wolf.GetComponent<Patrol>().enabled);
        // With the player 4 units ahead in its facing direction, Alert and Chase follow within 2
        // s.
        pc.transform.position = wolf.transform.position + new Vector3(4 * wolf.transform.Forward(), 0);
        Host.Run(2);
        Assert.Contains("Alert", anim.triggers);
        Assert.True(wolf.GetComponent<Chase>().enabled);
    }

    [Fact]
    public void Angry_wolf_that_loses_sight_for_three_seconds_goes_home()
    {
        Scene();
        Player(new Vector2(-6, 0.5f));
        // The wall at x -4 stands between the wolf and the player at -6.
        Block("Wall", new Vector2(-4, 1), new Vector2(1, 2));
        var wolf = Wolf(new Vector2(0, 0.5f), angry: true);
        // The angry wolf is chasing at 2.5 s; 1.5 s later (4 s in total) it is back on Patrol with
        // Chase off.
        Host.Run(2.5f);
        Assert.True(wolf.GetComponent<Chase>().enabled);
        Host.Run(1.5f);
        Assert.True(wolf.GetComponent<Patrol>().enabled);
        Assert.False(wolf.GetComponent<Chase>().enabled);
    }
}
