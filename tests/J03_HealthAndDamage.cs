/*
 * Checks Health and the effects around it: damage and heal numbers, the screen freeze on a killing
 * blow, the shield layer taken before HP, and the one-time magic 1 HP save. It also covers
 * invulnerability, super armor, body pushing and distance-scaled screen shake. Scene sets hard
 * difficulty and adds the floating numbers, camera shake and floor. Body builds an enemy that is
 * only activated after all its components are added.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J03_HealthAndDamage : GameTest
{
    FloatingNumbers numbers;

    void Scene()
    {
        Difficulty.DifficultyLevel = Difficulty.Level.hard;
        numbers = AddFloatingNumbers();
        new GameObject("Camera").AddComponent<ScreenShake>();
        Floor(40);
    }

    /// <summary>
    /// Text of every floating number currently shown.
    /// </summary>
    string[] Shown => numbers.GetComponentsInChildren<TMPro.TextMeshPro>().Select(t => t.text).ToArray();

    static Health Body(string name, float x, params System.Type[] more)
    {
        var go = Inactive(name, new Vector3(x, 0.5f), "Enemy");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        var health = go.AddComponent<Health>();
        foreach (var t in more) go.AddComponent(t);
        go.SetActive(true);
        return health;
    }

    /// <summary>
    /// Every hit has stun 20 and force 1; passive marks the hit as passive.
    /// </summary>
    static AttackData Hit(int damage, bool passive = false) => new AttackData { Damage = damage, StunFrames = 20, ForceAndDirection = 1, passive = passive };

    [Fact]
    public void J03_hits_and_heals_show_numbers_and_a_killing_blow_freezes_the_screen_once()
    {
        Scene();
        var pc = Player(new Vector2(0, 0.5f), typeof(PlatformingAnimator));
        var health = pc.GetComponent<Health>();
        health.MaxHP = 10;
        int kos = 0;
        health.OnKO += _ => kos++;
        Host.Step(5);

        health.Strike(Hit(3));
        Host.Step(1);
        Assert.Equal(7, health.HPLeft);
        // The hit shows "-3" and the heal "+2", and both are gone 60 frames later.
        Assert.Equal(new[] { "-3" }, Shown);
        Assert.True(pc.Flinching);
        health.Heal(2);
        Host.Step(1);
        Assert.Equal(9, health.HPLeft);
        Assert.Contains("+2", Shown);
        Host.Step(60);
        Assert.Empty(Shown);

        // A killing blow sets time scale to 0. A further hit during the freeze must not start a
        // second one, so after 10 frames time runs at 1, HP is 0 and OnKO has fired once.
        health.Strike(Hit(20));
        Host.Step(1);
        Assert.Equal(0f, Time.timeScale);
        health.Strike(Hit(5));
        Host.Step(10);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, health.HPLeft);
        Assert.Equal(1, kos);
        Assert.True(pc.GetComponent<Animator>().bools["KO"]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Shield_takes_damage_before_HP_and_magic_1HP_survives_one_killing_blow()
    {
        Scene();
        var health = Body("Foe", 0);
        health.MaxHP = 10;
        health.bonusHealth = 4;
        // Refilling with 10 stops at the shield size of 4.
        health.RefillBonusHealth(10);
        Assert.Equal(4, health.BonusHealthLeft);
        Host.Step(1);

        // The 4-point shield takes a hit of 3 (1 left); the next hit of 4 uses that 1 and puts 3
        // on HP.
        health.Strike(Hit(3));
        Assert.Equal((1, 0), (health.BonusHealthLeft, health.Loss));
        health.Strike(Hit(4));
        Assert.Equal((0, 3), (health.BonusHealthLeft, health.Loss));
        health.Hurt(2);
        // Negative damage doesn't heal: loss stays at 5.
        health.Strike(Hit(-5));
        Assert.Equal(5, health.Loss);

        health.magic1hp = true;
        int kos = 0;
        health.OnKO += _ => kos++;
        // With magic1hp, a blow of 50 leaves 1 HP. The next blow brings HP to 0 with one KO, and a
        // further hit adds no KO.
        health.Strike(Hit(50));
        Assert.Equal(1, health.HPLeft);
        health.Strike(Hit(50));
        health.Strike(Hit(50));
        Assert.Equal((0, 1), (health.HPLeft, kos));
        // Healing re-arms the save, so the next 50 again stops at 1 and only the one after makes
        // the second KO.
        health.Heal(5);
        health.Strike(Hit(50));
        Assert.Equal(1, health.HPLeft);
        health.Strike(Hit(50));
        Assert.Equal(2, kos);
    }

    [Fact]
    public void Invulnerable_bodies_ignore_hits_flinching_player_halves_them_and_super_armor_stops_flinch()
    {
        Scene();
        var pc = Player(new Vector2(-5, 0.5f), typeof(PlayerOnStruckInvulnerable));
        var foe = Body("Foe", 5, typeof(MobileEnemy), typeof(SuperArmor));
        var player = pc.GetComponent<Health>();
        Host.Step(5);

        // InvFrames on the player blocks both the hit and the flinch; disabling it lets 4 through.
        var inv = pc.gameObject.AddComponent<InvFrames>();
        player.Strike(Hit(4));
        Assert.Equal(0, player.Loss);
        Assert.False(pc.Flinching);
        inv.enabled = false;
        player.Strike(Hit(4));
        Assert.Equal(4, player.Loss);
        Assert.True(pc.Flinching);
        // While the player flinches, a passive hit and a normal hit of 4 together add only 2.
        player.Strike(Hit(4, true));
        player.Strike(Hit(4));
        Assert.Equal(6, player.Loss);

        var enemy = foe.GetComponent<MobileEnemy>();
        // Super armor keeps the enemy from flinching and from getting horizontal knockback; with
        // it disabled the next hit makes it flinch, for a total loss of 8.
        foe.Strike(Hit(4));
        Assert.False(enemy.Flinching);
        Assert.Equal(0f, enemy.HMomentum);
        foe.GetComponent<SuperArmor>().enabled = false;
        foe.Strike(Hit(4));
        Assert.True(enemy.Flinching);
        Assert.Equal(8, foe.Loss);
    }

    [Fact]
    public void Overlapping_bodies_push_apart_unless_one_is_far_heavier()
    {
        Scene();
        var a = Body("A", 0, typeof(Mobile));
        var b = Body("B", 0.3f, typeof(Mobile));
        // Both bodies push, starting 0.3 apart, and after 30 frames they have moved apart on both
        // sides.
        a.GetComponent<Mobile>().push = b.GetComponent<Mobile>().push = true;
        Host.Step(30);
        Assert.True(a.transform.position.x < -0.1f);
        Assert.True(b.transform.position.x > 0.4f);

        var heavy = Body("Heavy", 10, typeof(Mobile));
        // With weight 3 the heavy body stays at exactly 10 and only the light one moves.
        heavy.weight = 3;
        heavy.GetComponent<Mobile>().push = true;
        var light = Body("Light", 10.3f, typeof(Mobile));
        light.GetComponent<Mobile>().push = true;
        Host.Step(30);
        Assert.Equal(10f, heavy.transform.position.x);
        Assert.True(light.transform.position.x > 10.5f);
    }

    [Fact]
    public void Screen_shake_fades_with_distance_and_strong_shakes_quake()
    {
        Scene();
        var shake = ScreenShake.Instance;
        // The camera sits at the origin. A shake 6 units to the side counts in full, one 9.6 units
        // away counts 0.3 of it, and one 6 units up counts none; Trauma is cleared between cases
        // so each reading starts from 0.
        ScreenShake.Shake(0.4f, new Vector2(6, 0));
        Assert.Equal(0.4f, shake.Trauma, 3);
        shake.Trauma = 0;
        ScreenShake.Shake(0.4f, new Vector2(9.6f, 0));
        Assert.Equal(0.4f * 0.3f, shake.Trauma, 3);
        shake.Trauma = 0;
        ScreenShake.Shake(0.4f, new Vector2(0, 6));
        Assert.Equal(0f, shake.Trauma);
        Assert.Equal(0f, shake.Rumble);
        // A shake with no position applies fully; 0.9 gives a rumble of 0.5, and after one step
        // the camera is offset.
        ScreenShake.Shake(0.9f);
        Assert.Equal(0.5f, shake.Rumble, 3);
        Host.Step(1);
        Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
        // Both values decay to 0 within one second.
        Host.Run(1);
        Assert.Equal((0f, 0f), (shake.Trauma, shake.Rumble));
    }
}
