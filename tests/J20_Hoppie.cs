/*
 * Covers the hopping enemies. Scene sets medium difficulty, an 80-wide arena and a spark pool;
 * Enemy builds a 40 HP mobile body with an AttackPatternPlayer; Pattern wraps one
 * AnimationComponent in a FrameData of the given length. Hoppie adds a single hop option with
 * upward force (0, 8), reach 10, a ±5 vertical window and a 3 s cooldown, plus AggroRadius,
 * Sentry, Chase and HoppieAI. The last test instead adds HoppieKnightAI with a counter pattern and
 * checks how frontal and rear hits are handled.
 */
using UnityEngine;
using Xunit;

public class J20_Hoppie : GameTest
{
    static void Scene()
    {
        Difficulty.DifficultyLevel = Difficulty.Level.medium;
        FightScene(80);
        new GameObject("Hits", typeof(HitEffectPool)).GetComponent<HitEffectPool>().Small = Host.Prefab("Spark");
    }

    static GameObject Enemy(string name, Vector2 pos)
    {
        var go = EnemyBody(Inactive(name, pos), 40);
        go.AddComponent<MobileEnemy>();
        go.AddComponent<AttackPatternPlayer>();
        return go;
    }

    static AttackPattern Pattern(int duration, AnimationComponent c)
    {
        var fd = ScriptableObject.CreateInstance<FrameData>();
        fd.duration = duration;
        fd.Components = new[] { c };
        var ap = ScriptableObject.CreateInstance<AttackPattern>();
        ap.FrameData = fd;
        return ap;
    }

    static HoppieAI Hoppie(Vector2 pos)
    {
        var go = Enemy("Hoppie", pos);
        var hop = ScriptableObject.CreateInstance<MoveOption>();
        hop.AttackPattern = Pattern(5, new AnimationComponent { type = AnimationComponentType.addForce, force = new Vector2(0, 8) });
        hop.reach = 10; hop.maxy = 5; hop.miny = -5; hop.cooldown = 3;
        go.AddComponent<EnemyMovePicker>().MovementOptions = new[] { hop };
        go.AddComponent<AggroRadius>();
        go.AddComponent<Sentry>();
        go.AddComponent<Chase>();
        var h = go.AddComponent<HoppieAI>();
        go.SetActive(true);
        return h;
    }

    [Fact]
    public void J20_hoppie_wakes_hops_and_hovers_at_player_height_until_hit()
    {
        Scene();
        var pc = Player(new Vector2(-3.5f, 0.5f));
        var hoppie = Hoppie(new Vector2(3, 0.5f));
        var mob = hoppie.GetComponent<MobileEnemy>();
        Host.Run(1);
        // With the player 6.5 away, the hoppie has not moved.
        Assert.Equal(3, hoppie.transform.position.x, 1);
        // Walking in wakes it. After 2 s it hovers: not grounded, Gravity 0, 0.2 to 2.5 above the
        // player and past x 2.
        Hold(pc, Vector2.right, 40);
        Host.Run(2);
        Assert.False(mob.Grounded);
        Assert.Equal(0, mob.Gravity);
        Assert.InRange(hoppie.transform.position.y - pc.transform.position.y, 0.2f, 2.5f);
        Assert.True(hoppie.transform.position.x < 2);
        // A hit brings it down: within 0.5 s it is grounded with Gravity 18.
        hoppie.GetComponent<Health>().Strike(new AttackData { Damage = 1, StunFrames = 20, Source = pc.gameObject });
        Host.Run(0.5f);
        Assert.True(mob.Grounded);
        Assert.Equal(18, mob.Gravity);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Hoppie_gives_up_only_after_three_missed_checks_beyond_ten_units()
    {
        Scene();
        var pc = Player(new Vector2(-1, 0.5f));
        var hoppie = Hoppie(new Vector2(1, 0.5f));
        Host.Step(2);
        // A hit wakes it, enabling Chase and disabling AggroRadius.
        hoppie.GetComponent<Health>().Strike(new AttackData { Damage = 1 });
        Host.Step(2);
        Assert.True(hoppie.GetComponent<Chase>().enabled);
        Assert.False(hoppie.GetComponent<AggroRadius>().enabled);
        // With the player 29 units away, well beyond ten, it is still chasing at 2.5 s and has
        // given up by 4.5 s, with AggroRadius and Sentry on again.
        pc.transform.position = new Vector3(-30, 0.5f);
        Host.Run(2.5f);
        Assert.True(hoppie.GetComponent<Chase>().enabled);
        Host.Run(2);
        Assert.False(hoppie.GetComponent<Chase>().enabled);
        Assert.True(hoppie.GetComponent<AggroRadius>().enabled);
        Assert.True(hoppie.GetComponent<Sentry>().enabled);
    }

    [Fact]
    public void Knight_blocks_weak_frontal_hits_and_counters_but_takes_hits_from_behind()
    {
        Scene();
        var pc = Player(new Vector2(-1.8f, 0.5f));
        var go = Enemy("Knight", new Vector2(0, 0.5f));
        go.AddComponent<EnemyAnimator>();
        var sword = Block("Sword", new Vector2(-1, 0.5f), new Vector2(1.5f, 1), "Hitbox", true);
        sword.transform.SetParent(go.transform);
        go.GetComponent<AttackPatternPlayer>().Hitbox = sword.GetComponent<Collider2D>();
        var knight = go.AddComponent<HoppieKnightAI>();
        // The counter strikes on frames 3 and 4 of 10, at the medium damage category.
        knight.CounterAttack = Pattern(10, new AnimationComponent { type = AnimationComponentType.strike, startFrame = 3, activeFrames = 2, DamageCategory = DamageCategory.medium, powClip = "" });
        go.SetActive(true);
        var hp = go.GetComponent<Health>();
        Host.Step(2);

        // A frontal hit of 7 costs only 3 and leaves the Block state; the counter then takes 4
        // from the player within a second.
        hp.Strike(new AttackData { Damage = 7, Source = pc.gameObject });
        Assert.Equal(3, hp.Loss);
        Assert.Equal("Block", go.GetComponent<Animator>().state);
        Host.Run(1);
        Assert.Equal(4, pc.Health.Loss);

        // The NoKnockBack heavy hit is not blocked and adds 4 to Loss, and Strike changes the
        // caller's ForceAndDirection from -2 to -3.
        var heavy = new AttackData { Damage = 10, ForceAndDirection = -2, NoKnockBack = true, Source = pc.gameObject };
        hp.Strike(heavy);
        Assert.False(heavy.blocked);
        Assert.Equal(3 + 4, hp.Loss);
        Assert.Equal(-3, heavy.ForceAndDirection);
        Host.Run(1);

        // With the player moved behind the knight, the full 5 damage lands, bringing Loss to 12.
        pc.transform.position = new Vector3(1.8f, 0.5f);
        hp.Strike(new AttackData { Damage = 5, Source = pc.gameObject });
        Assert.Equal(7 + 5, hp.Loss);
    }
}
