/*
 * Drives a player fighter through simulated input and checks the attack system end to end: which
 * move plays, how much damage and knockback it deals, how blocking, parrying and counters work,
 * and how mana is spent and earned. Fighter builds the scene and wires the kick hitbox into
 * AttackController. Move and Part assemble attack data in memory, and Struck measures what one
 * incoming hit costs. Each test calls Fighter first, because pc, ac and mana are only set there.
 */
using UnityEngine;
using Xunit;
using static AnimationComponentType;

public class J02_PlayerCombat : GameTest
{
    PlatformingController pc;
    AttackController ac;
    Mana mana;

    /// <summary>
    /// Builds a move from scratch: FrameData holds the clip name, the length in frames and the hit
    /// components, and cancelFrame is fixed at 4 for every move made here.
    /// </summary>
    static AttackPattern Move(string clip, int duration, params AnimationComponent[] parts)
    {
        var frames = ScriptableObject.CreateInstance<FrameData>();
        frames.AnimationClip = clip;
        frames.duration = duration;
        frames.cancelFrame = 4;
        frames.Components = parts;
        var move = ScriptableObject.CreateInstance<AttackPattern>();
        move.FrameData = frames;
        return move;
    }

    /// <summary>
    /// One hit component; by default it starts on frame 2, stays active for 3 frames and deals
    /// medium damage.
    /// </summary>
    static AnimationComponent Part(AnimationComponentType type, int start = 2, int active = 3, DamageCategory dc = DamageCategory.medium) =>
        new AnimationComponent { type = type, startFrame = start, activeFrames = active, DamageCategory = dc, powClip = "" };

    /// <summary>
    /// Name of the clip the player's Animator last played; tests compare it with the clip names
    /// given to Move.
    /// </summary>
    string Playing => pc.GetComponent<Animator>().state;

    void Fighter(Difficulty.Level level = Difficulty.Level.medium)
    {
        Difficulty.DifficultyLevel = level;
        // The FX object is made inactive and only switched on after ResetManager has its Player,
        // so its components start with every reference in place.
        var fx = Inactive("FX");
        fx.AddComponent<FloatingNumbers>().prefab = NumberPrefab();
        fx.AddComponent<HitEffectPool>().Small = Host.Prefab("Spark");
        new GameObject("Camera").AddComponent<ScreenShake>();
        Floor(40);
        pc = Player(new Vector2(0, 0.5f), typeof(AttackController), typeof(Mana));
        // Sprites face left, so the kick box sits on the player's left.
        var kick = Block("Kick", new Vector2(-1.5f, 0.5f), new Vector2(2, 1), "Hitbox", true);
        // Parenting makes the kick box move and turn with the player.
        kick.transform.SetParent(pc.transform);
        fx.AddComponent<ResetManager>().Player = pc.transform;
        ac = pc.GetComponent<AttackController>();
        ac.KickHitbox = kick.GetComponent<Collider2D>();
        mana = pc.GetComponent<Mana>();
        mana.Max = 16;
        fx.SetActive(true);
        // Lets the scene settle for ten frames before a test sends input.
        Host.Step(10);
    }

    static Health Dummy(float x)
    {
        var go = Block("Dummy", new Vector2(x, 0.5f), Vector2.one, "Enemy");
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<Health>();
    }

    // An enemy hit; force > 0 pushes right, so it comes from the front of the left-facing player.
    int Struck(int force)
    {
        // Measured as a difference in Loss so earlier damage doesn't count; a blocked hit of 6
        // shows up as less than 6.
        int before = pc.Health.Loss;
        pc.Health.Strike(new AttackData { Damage = 6, ForceAndDirection = force, StunFrames = 20 });
        return pc.Health.Loss - before;
    }

    [Fact]
    public void J02_attack_hurts_the_enemy_and_a_special_spends_mana_for_a_harder_hit()
    {
        Fighter();
        var foe = Dummy(-1.2f);
        ac.NeutralAttack = Move("Jab", 15, Part(strike));
        ac.GroundSpecial = Move("Spin", 15, Part(strike, dc: DamageCategory.heavy));
        mana.Left = 8;

        // A medium jab takes 4 HP from the foe and raises mana from 8 to 12.
        Tap(pc, "Attack");
        Host.Step(40);
        Assert.Equal(4, foe.Loss);
        Assert.Equal(12, mana.Left);
        // The heavy special adds 6 to the foe's loss (4 to 10) and drops mana from 12 to 4: its
        // cost of 8 is paid and its own hit earns nothing back.
        Tap(pc, "Special");
        Host.Step(40);
        Assert.Equal("Spin", Playing);
        Assert.Equal(10, foe.Loss);
        Assert.Equal(4, mana.Left);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Attack_is_chosen_from_direction_turns_and_motion_inputs()
    {
        Fighter();
        foreach (var name in new[] { "NeutralAttack", "ForwardAttack", "DownAttack", "AirAttack", "TurnAttack", "DragonPunch", "BackRoll", "Teabag" })
            Set(ac, name, Move(name, 6));
        var input = InputOf(pc);
        void Steer(params Vector2[] path)
        {
            foreach (var d in path)
            {
                Host.Perform(input, "Move", d);
                Host.Step(2);
            }
        }
        // The Move input is released and 20 frames pass, so the short move is over before the next
        // press.
        void Press(params Vector2[] path)
        {
            Steer(path);
            Tap(pc, "Attack");
            Host.Step(1);
            Host.Release(input, "Move");
            Host.Step(20);
        }
        Vector2 down = Vector2.down, left = Vector2.left, right = Vector2.right;

        Press();
        Assert.Equal("NeutralAttack", Playing);
        // The player faces left, so left is forward and right (below) is a turn.
        Press(left);
        Assert.Equal("ForwardAttack", Playing);
        Press(down);
        Assert.Equal("DownAttack", Playing);
        // Left, down, down-left is the motion for DragonPunch; left, down, right gives BackRoll.
        Press(left, down, (left + down).normalized);
        Assert.Equal("DragonPunch", Playing);
        Press(left, down, right);
        Assert.Equal("BackRoll", Playing);
        Press(right);
        Assert.Equal("TurnAttack", Playing);
        // Holding down for 30 frames and then pressing up makes a plain attack come out as
        // DragonPunch.
        Host.Perform(input, "Move", down);
        Host.Step(30);
        Host.Perform(input, "Move", Vector2.up);
        Host.Step(2);
        Press();
        Assert.Equal("DragonPunch", Playing);
        // Down tapped three times with neutral between triggers Teabag without any attack press.
        Steer(down, Vector2.zero, down, Vector2.zero, down);
        Assert.Equal("Teabag", Playing);
        Host.Release(input, "Move");
        Host.Step(20);
        Tap(pc, "Jump");
        Host.Step(10);
        Press();
        Assert.Equal("AirAttack", Playing);
    }

    [Fact]
    public void Strike_hits_each_target_once_knocks_it_the_facing_way_and_cancels_only_after_a_hit()
    {
        Fighter();
        var foe = Dummy(-1.2f);
        AttackData got = null;
        foe.OnStruck += ad => got = ad;
        // Six active frames overlap the foe for several frames, yet the expected loss is a single
        // heavy hit of 6.
        var jab = Move("Jab", 20, Part(strike, 2, 6, DamageCategory.heavy));
        jab.FrameData.Components[0].BonusKnockback = 1;
        jab.NeutralCancel = Move("Chain", 10);
        ac.NeutralAttack = jab;

        Tap(pc, "Attack");
        Host.Step(20);
        Assert.Equal(6, foe.Loss);
        // Negative because the hit pushes toward the left-facing player's front.
        Assert.Equal(-4, got.ForceAndDirection);
        // After a hit has landed, pressing attack cancels into NeutralCancel.
        Tap(pc, "Attack");
        Host.Step(10);
        Assert.Equal("Chain", Playing);

        Host.Step(60);
        // Moving the foe to x -5 takes it out of the kick box, so the next jab whiffs and the
        // second press must not cancel; Jab stays the last clip.
        foe.transform.position = new Vector3(-5, 0.5f);
        Tap(pc, "Attack");
        Host.Step(10);
        Tap(pc, "Attack");
        Host.Step(30);
        Assert.Equal("Jab", Playing);
    }

    [Fact]
    public void Block_in_front_cuts_damage_most_when_parried_and_a_parry_opens_a_counter()
    {
        Fighter();
        ac.NeutralAttack = Move("Jab", 6);
        ac.CounterAttack = Move("Counter", 4);
        var input = InputOf(pc);

        // Block pressed 3 frames before the hit lands inside the parry window: 6 damage becomes 2,
        // and the next attack plays CounterAttack.
        Host.Perform(input, "Block");
        Host.Step(3);
        Assert.True(ac.Blocking);
        Assert.Equal(2, Struck(2));
        Tap(pc, "Attack");
        Host.Step(5);
        Assert.Equal("Counter", Playing);
        // Clearing the state lets the next assertion show that nothing plays after the block is
        // released.
        pc.GetComponent<Animator>().state = null;
        Host.Release(input, "Block");
        Host.Step(60);
        Assert.Null(Playing);

        Host.Perform(input, "Block");
        // After 120 frames of holding, the block is no longer a parry: a front hit costs 5, while
        // one from behind (force -2) costs the full 6 and makes the player flinch.
        Host.Step(120);
        Assert.Equal(5, Struck(2));
        Assert.Equal(6, Struck(-2));
        Assert.True(pc.Flinching);

        // With no CounterAttack set, a parry followed by an attack must run without exceptions.
        ac.CounterAttack = null;
        Host.Release(input, "Block");
        Host.Step(60);
        Host.Perform(input, "Block");
        Host.Step(3);
        Struck(2);
        Tap(pc, "Attack");
        Host.Step(30);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void A_target_that_blocks_a_hit_leaves_it_whole_for_the_next()
    {
        Fighter();
        ac.NeutralAttack = Move("Jab", 15, Part(strike));
        Health a = Dummy(-1.2f), b = Dummy(-1.6f);
        // Each target trims 2 from the damage it receives and both end at 2 of 4, so each gets its
        // own copy; a shared copy would leave b with 4 - 2 - 2 = 0.
        a.BeforeStruck += ad => ad.Damage -= 2;
        b.BeforeStruck += ad => ad.Damage -= 2;
        Tap(pc, "Attack");
        Host.Step(40);
        Assert.Equal((2, 2), (a.Loss, b.Loss));
    }

    [Fact]
    public void Special_needs_mana_costs_nothing_if_interrupted_and_dodge_frames_shield_the_player()
    {
        Fighter();
        ac.GroundSpecial = Move("Spin", 20, Part(strike, 10));
        ac.NeutralAttack = Move("Dodge", 20, Part(iFrames, 0, 10), Part(superArmor, 10, 10));
        // One below the cost of 8, so the special doesn't start.
        mana.Left = 7;
        Tap(pc, "Special");
        Host.Step(5);
        Assert.Null(Playing);

        mana.Left = 8;
        Tap(pc, "Special");
        Host.Step(3);
        Assert.Equal("Spin", Playing);
        // The hit lands on frame 3, before the strike on frame 10; the expected 11 is the 8 spent
        // returned plus 3 earned from taking the hit.
        Struck(-2);
        Host.Step(40);
        Assert.Equal(8 + 3, mana.Left);

        // Dodge: invulnerable on frames 0 to 9, then super armor on frames 10 to 19.
        Tap(pc, "Attack");
        Host.Step(3);
        // Frame 3 is inside the invulnerable frames, so nothing is lost.
        Assert.Equal(0, Struck(-2));
        Host.Step(10);
        // Ten frames later super armor is active: the hit still costs 4 but causes no flinch.
        Assert.Equal(4, Struck(-2));
        Assert.False(pc.Flinching);
    }

    [Fact]
    public void Hits_give_mana_by_damage_none_just_after_a_special_half_for_a_while_and_none_from_props()
    {
        // Hard difficulty, against a foe whose mana gain multiplier is 1.5.
        Fighter(Difficulty.Level.hard);
        var foe = Dummy(-1.2f);
        foe.ManaGainMultipler = 1.5f;
        ac.NeutralAttack = Move("Jab", 15, Part(strike));
        ac.GroundSpecial = Move("Spin", 15, Part(strike));
        mana.Left = 8;
        // Waits the given seconds of game time, then jabs and lets 30 frames pass.
        void Jab(float wait)
        {
            Host.Run(wait);
            Tap(pc, "Attack");
            Host.Step(30);
        }

        Jab(0);
        // The first jab raises mana from 8 to 14.
        Assert.Equal(14, mana.Left);
        Tap(pc, "Special");
        // 0.2 s after the special, mana stays at 6 (14 minus the cost of 8); 2 s later a jab gives
        // half, +3; 5 s later it gives the full +6 again.
        Jab(0.2f);
        Assert.Equal(6, mana.Left);
        Jab(2);
        Assert.Equal(9, mana.Left);
        Jab(5);
        Assert.Equal(15, mana.Left);
        // An inanimate foe gives no mana, and after the player is struck here mana still stays at
        // 15.
        foe.inanimate = true;
        Jab(0);
        Struck(2);
        Assert.Equal(15, mana.Left);
    }
}
