/*
 * Covers the boss blob fight. Boss seeds Random, sets difficulty, walls the arena at x -8 and 8,
 * and builds a 40 HP boss at the origin before placing the player. The boss gets tentacle
 * animators, a lobbed Shot projectile, a child Flail hitbox and a Spike prefab. Clock installs a
 * fresh SaveFile and a running SpeedrunClock with two text fields. The tests that loop call
 * Host.Reset before rebuilding each scenario.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class J16_TentacleBoss : GameTest
{
    static BossBlob Boss(Vector2 player, Difficulty.Level level, int seed = 1)
    {
        Difficulty.DifficultyLevel = level;
        // Seeding makes the boss's random choices repeat for a given seed; the shuffle test varies
        // the seed to see both choices.
        Random.InitState(seed);
        AddCamera();
        new GameObject("Shake", typeof(ScreenShake));
        AddFloatingNumbers();
        Floor(40);
        Block("WallL", new Vector2(-8, 2), new Vector2(1, 4));
        Block("WallR", new Vector2(8, 2), new Vector2(1, 4));
        var go = EnemyBody(Inactive("Boss", new Vector3(0, 1)), 40, true);
        var box = go.GetComponent<BoxCollider2D>();
        // The box is 2 wide, so the boss's centre stops 1 short of anything it runs into.
        box.size = new Vector2(2, 1.4f);
        box.offset = new Vector2(0, 0.3f);
        go.AddComponent<BossEnemy>();
        var b = go.AddComponent<BossBlob>();
        b.radius = 1;
        b.push = true;
        b.TopTentacle = new GameObject("Top", typeof(Animator)).GetComponent<Animator>();
        b.BottomTentacle = new GameObject("Bottom", typeof(Animator)).GetComponent<Animator>();
        var shot = Host.Prefab("Shot").AddComponent<Projectile>();
        // Shots are launched up and to the left at (-6, 6) with gravity 8.
        shot.Direction = new Vector2(-6, 6);
        shot.gravity = 8;
        b.ProjectilePrefab = shot;
        b.ProjectileSpawnAnchor = go.transform;
        var flail = Block("Flail", new Vector2(0, 1), new Vector2(4, 2), "Hitbox", true);
        flail.transform.SetParent(go.transform);
        b.Flailing = flail.AddComponent<PassiveHitbox>();
        b.Flailing.Collider = flail.GetComponent<Collider2D>();
        b.SpikePrefab = Host.Prefab("Spike");
        var sb = b.SpikePrefab.AddComponent<BoxCollider2D>();
        sb.size = new Vector2(1, 0.4f);
        sb.isTrigger = true;
        b.SpikePrefab.AddComponent<PassiveHitbox>().startActive = true;
        b.SpikePrefab.GetComponent<PassiveHitbox>().damage = 2;
        b.SpikePrefab.GetComponent<PassiveHitbox>().Collider = b.SpikePrefab.GetComponent<Collider2D>();
        go.SetActive(true);
        Player(player);
        return b;
    }

    static SpeedrunClock Clock()
    {
        SaveFile.current = new SaveFile("run");
        var hud = Inactive("Hud");
        hud.AddComponent<SceneTransitionManager>().activeScene = "VsTinker";
        var clock = hud.AddComponent<SpeedrunClock>();
        clock.text = hud.AddComponent<TextMeshProUGUI>();
        clock.bigText = new GameObject("Big").AddComponent<TextMeshProUGUI>();
        hud.SetActive(true);
        // The clock is started by hand; the boss's defeat must stop it.
        clock.IsRunning = true;
        return clock;
    }

    static void Hit(Component c, int damage) =>
        c.GetComponent<Health>().Strike(new AttackData { Damage = damage, ForceAndDirection = 2, StunFrames = 20 });

    [Fact]
    public void J16_boss_lashes_at_the_player_and_falls_ending_the_run()
    {
        var clock = Clock();
        var boss = Boss(new Vector2(-4, 0.5f), Difficulty.Level.medium);
        Host.Run(1.3f);
        // With the player at x -4, the boss faces -1 and lashes the top tentacle within 1.3 s.
        Assert.Equal(-1, boss.Forward);
        Assert.Contains("Strike", boss.TopTentacle.triggers);
        Hit(boss, 15);
        Assert.Contains("Flinch", boss.GetComponent<Animator>().triggers);
        Host.Run(1);
        Assert.True(clock.IsRunning);
        // The second hit of 15 ends the fight, stopping the clock and showing the big text.
        Hit(boss, 15);
        Assert.False(clock.IsRunning);
        Assert.True(clock.bigText.gameObject.activeSelf);
        // The boss is removed between 0.9 and 1.3 s after the final hit.
        Host.Run(0.9f);
        Assert.True(boss);
        Host.Run(0.4f);
        Assert.False(boss);
        // SaveFile.current is static, so it is cleared to keep it out of later tests.
        SaveFile.current = null;
    }

    [Fact]
    public void Shuffle_closes_in_from_afar_backs_off_when_near_and_picks_either_way_when_standing()
    {
        // Collects (player x, HMomentum) pairs over six seeds per position; ±0.75 is the shuffle
        // speed.
        var seen = new System.Collections.Generic.HashSet<(float, float)>();
        foreach (var x in new[] { -7f, 7f, 1.5f, 4f })
            for (int seed = 1; seed < 7; seed++)
            {
                Host.Reset();
                var boss = Boss(new Vector2(x, 0.5f), Difficulty.Level.medium, seed);
                Host.Run(1.25f);
                seen.Add((x, boss.HMomentum));
            }
        // At ±7 the boss never moves away from the player; at 1.5 it never steps in and is seen
        // backing off; at 4 both directions occur.
        Assert.DoesNotContain((-7f, 0.75f), seen);
        Assert.DoesNotContain((7f, -0.75f), seen);
        Assert.DoesNotContain((1.5f, 0.75f), seen);
        Assert.Contains((1.5f, -0.75f), seen);
        Assert.Contains((4f, 0.75f), seen);
        Assert.Contains((4f, -0.75f), seen);
    }

    [Fact]
    public void Projectile_volleys_grow_with_aggro_and_difficulty_and_fly_at_the_player()
    {
        // Each row gives the player's side, the difficulty, whether the boss is hurt first and the
        // expected shot count: 2 at medium, 3 once hit for 12, and 3 at hard.
        foreach (var (side, level, hurt, count) in new[] { (-1, Difficulty.Level.medium, false, 2), (1, Difficulty.Level.medium, true, 3), (-1, Difficulty.Level.hard, false, 3) })
        {
            Host.Reset();
            // The ledge lifts the player to y 3.5 on the chosen side.
            Block("Ledge", new Vector2(side * 4, 2.5f), new Vector2(3, 1));
            var boss = Boss(new Vector2(side * 4, 3.5f), level);
            Host.Step(2);
            if (hurt) Hit(boss, 12);
            Host.Run(2.6f);
            var shots = Object.FindObjectsOfType<Projectile>();
            Assert.Equal(count, shots.Length);
            // Every shot must end on the player's side of the boss.
            Assert.All(shots, p => Assert.Equal(side, Mathf.Sign(p.transform.position.x - boss.transform.position.x)));
        }
    }

    [Fact]
    public void Hard_shockwave_charges_to_the_wall_dropping_spikes_without_flinching()
    {
        var boss = Boss(new Vector2(-4, 0.5f), Difficulty.Level.hard);
        var anim = boss.GetComponent<Animator>();
        Host.Step(2);
        Hit(boss, 10);
        // Waits up to 900 steps for the slam windup to begin.
        for (int i = 0; i < 900 && !anim.triggers.Contains("SlamWindup"); i++) Host.Step(1);
        Host.Run(0.6f);
        // During the charge BodyPush is off, and a 1-damage hit causes no Flinch.
        Assert.False(boss.BodyPush.gameObject.activeSelf);
        anim.ResetTrigger("Flinch");
        Hit(boss, 1);
        Assert.DoesNotContain("Flinch", anim.triggers);
        Host.Run(2);
        // The left wall is centred at -8 and is 1 wide, so its face is at -7.5; with the 2-wide
        // box the charge stops with the boss's centre at -6.5.
        Assert.Equal(-6.5f, boss.transform.position.x, 2);
        Assert.True(boss.BodyPush.gameObject.activeSelf);
        Assert.Contains("Exit", anim.triggers);
        Assert.True(boss.Player.Health.Loss > 0);
    }
}
