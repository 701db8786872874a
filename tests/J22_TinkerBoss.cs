/*
 * Tests the Tinker boss: a force-field shield backed by bonus health, a spear-raining ultimate
 * that sets an external lockout on its move, teleporting between points chosen by health, and
 * placing objects under the player. Scene builds the boss inactive with its shield distributor, AI
 * and ultimate wired together, then activates it. Cast drives a one-frame spawnObject attack
 * pattern through the boss's AttackPatternPlayer, and Hit strikes with the player as source. The
 * fields let helpers and tests share the current boss, its Health and its ultimate.
 */
using UnityEngine;
using Xunit;

public class J22_TinkerBoss : GameTest
{
    PlatformingController pc;
    GameObject boss;
    Health hp;
    SpearUltimate ult;

    void Scene(Vector2 player)
    {
        Difficulty.DifficultyLevel = Difficulty.Level.medium;
        FightScene(80);
        pc = Player(player);
        AddResetManager(pc);

        // The spear prefab carries the components the ultimate expects on each spawned spear; the
        // LightningSpear component is what the ultimate is given.
        var spear = Host.Prefab("Spear");
        spear.AddComponent<Animator>();
        spear.AddComponent<Projectile>();
        spear.AddComponent<PassiveHitbox>();
        boss = EnemyBody(Inactive("Tinker", Vector2.up * 0.5f), 40);
        hp = boss.GetComponent<Health>();
        var mob = boss.AddComponent<MobileEnemy>();
        boss.AddComponent<AttackPatternPlayer>().Hitbox = boss.GetComponent<Collider2D>();
        var ai = boss.AddComponent<BasicAI>();
        boss.AddComponent<BossEnemy>();
        var sd = boss.AddComponent<ShieldDistrubutor>();
        // Wires the distributor to the boss's own Health, AI and movement; charges = 2 is the
        // refill limit that the shield-refill test checks.
        sd.health = hp; sd.basicAI = ai; sd.mobile = mob; sd.charges = 2;
        ult = boss.AddComponent<SpearUltimate>();
        ult.LightningSpear = spear.AddComponent<LightningSpear>();
        ult.LightningSpearMove = ScriptableObject.CreateInstance<MoveOption>();
        boss.SetActive(true);
    }

    void Cast(MonoBehaviour spawned)
    {
        var fd = ScriptableObject.CreateInstance<FrameData>();
        fd.duration = 2;
        fd.Components = new[] { new AnimationComponent { type = AnimationComponentType.spawnObject, prefab = spawned.gameObject } };
        var ap = ScriptableObject.CreateInstance<AttackPattern>();
        ap.FrameData = fd;
        boss.GetComponent<AttackPatternPlayer>().StartAnimation(ap);
        Host.Step(3);
    }

    void Hit(int damage) => hp.Strike(new AttackData { Damage = damage, Source = pc.gameObject });

    [Fact]
    public void J22_tinker_shields_itself_rains_spears_and_teleports()
    {
        Scene(new Vector2(-3, 0.5f));
        var field = Inactive("Field");
        field.transform.SetParent(boss.transform);
        var ff = field.AddComponent<TinkerForceField>();
        ff.health = hp;
        ff.spriteRenderer = field.AddComponent<SpriteRenderer>();
        field.SetActive(true);
        new GameObject("A").AddComponent<TeleportPoint>().transform.position = new Vector3(1, 0.5f);
        new GameObject("B").AddComponent<TeleportPoint>().transform.position = new Vector3(5, 0.5f);
        var low = new GameObject("C").AddComponent<TeleportPoint>();
        low.LowHealth = true;
        low.transform.position = new Vector3(-4, 0.5f);
        Host.Step(4);
        // The shield is expected to start with 15 bonus health.
        Assert.Equal(15, hp.BonusHealthLeft);
        Assert.True(ff.spriteRenderer.enabled);
        Hit(10);
        Assert.Equal(0, hp.Loss);
        Hit(10);
        // Worked example: the first 10 damage is absorbed by the 15 bonus points, leaving 5; the
        // second 10 uses up those 5 and the remaining 5 reaches real health, so Loss is 5.
        Assert.Equal(5, hp.Loss);
        Host.Step();
        Assert.False(ff.spriteRenderer.enabled);

        Cast(Host.Prefab("Call").AddComponent<CallLightning>());
        Assert.Equal(4, hp.BonusHealthLeft);
        // Casting CallLightning is expected to set the lockout on the spear move at once and to
        // leave 4 bonus health.
        Assert.True(ult.LightningSpearMove.ExternalLockout);
        Host.Run(1);
        Assert.NotEmpty(Object.FindObjectsOfType<LightningSpear>());
        Host.Run(7);
        Assert.False(ult.LightningSpearMove.ExternalLockout);
        // Some spears should end up stuck in the ground, below y 0.1.
        Assert.Contains(Object.FindObjectsOfType<Projectile>(), p => p.Stuck && p.transform.position.y < 0.1f);

        var tp = Host.Prefab("Teleport").AddComponent<TeleportMove>();
        Cast(tp);
        // With full health only the normal points at x 1 and x 5 are candidates, and consecutive
        // casts are expected to alternate between them.
        Assert.Equal(5, boss.transform.position.x, 1);
        Cast(tp);
        Assert.Equal(1, boss.transform.position.x, 1);
        Hit(15);
        Cast(tp);
        // After 15 more damage the low-health point at x -4 is expected to be chosen.
        Assert.Equal(-4, boss.transform.position.x, 1);
        low.LowHealth = false;
        Cast(tp);
        // Clearing LowHealth on the only point the boss stands at is expected to keep it there;
        // every TeleportMove spawn should also remove itself.
        Assert.Equal(-4, boss.transform.position.x, 1);
        Assert.Empty(Object.FindObjectsOfType<TeleportMove>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Object_placed_under_a_player_high_above_the_ground_stays_where_it_was_cast()
    {
        Scene(new Vector2(-3, 8));
        Host.Step(2);
        Cast(Host.Prefab("Pillar").AddComponent<PlaceUnderTarget>());
        // A player at height 8 has no ground beneath in range, so the placed object is expected to
        // stay at its spawn point (0, 0.5).
        Assert.Equal(new Vector3(0, 0.5f), Object.FindObjectOfType<PlaceUnderTarget>().transform.position);
    }

    [Fact]
    public void Shield_charges_refill_only_while_idle_at_full_then_half_health_up_to_the_limit()
    {
        Scene(new Vector2(-20, 0.5f));
        Host.Step(4);
        // The player at x -20 is far away, so the boss stays idle and the shield can refill.
        Assert.Equal(15, hp.BonusHealthLeft);
        Hit(15);
        Host.Run(4);
        Assert.Equal(0, hp.BonusHealthLeft);
        Hit(11);
        Host.Run(0.5f);
        // Half a second after a hit the shield must not have refilled yet, although it did after 4
        // idle seconds.
        Assert.Equal(0, hp.BonusHealthLeft);
        Host.Run(4);
        Assert.Equal(15, hp.BonusHealthLeft);
        Hit(23);
        Host.Run(4);
        Assert.Equal(1, hp.HPLeft);
        // Once both charges are spent the shield stays empty and the boss is left with 1 HP.
        Assert.Equal(0, hp.BonusHealthLeft);
    }

    [Fact]
    public void Reset_during_the_spear_ultimate_removes_its_spears_and_releases_the_lockout()
    {
        Scene(new Vector2(-3, 0.5f));
        Host.Step(2);
        ult.Play(3);
        Host.Run(0.5f);
        Assert.True(ult.LightningSpearMove.ExternalLockout);
        Assert.NotEmpty(Object.FindObjectsOfType<LightningSpear>());
        // A reset mid-ultimate must remove all spears and release the lockout, and no spears may
        // appear during the following 3 seconds.
        Object.FindObjectOfType<ResetManager>().Reset();
        Host.Step();
        Assert.False(ult.LightningSpearMove.ExternalLockout);
        Assert.Empty(Object.FindObjectsOfType<LightningSpear>());
        Host.Run(3);
        Assert.Empty(Object.FindObjectsOfType<LightningSpear>());
    }
}
