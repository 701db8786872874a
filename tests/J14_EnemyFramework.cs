/*
 * Builds enemies out of the shared framework parts and checks how those parts work together. Scene
 * sets hard difficulty, a floor and a player with a reset manager. Move and Option wrap one
 * FrameData into an AttackPattern and a MoveOption, and Grunt assembles body, movement, a trigger
 * hitbox, pattern player, move picker and animator. The tests then cover spawners, the move
 * picker's timing, BasicAI's state timer and the animator hooks of the pattern player. They read
 * the results from Health.Loss, MoneyCounter and component state after timed runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class J14_EnemyFramework : GameTest
{
    static PlatformingController Scene(float playerX)
    {
        Difficulty.DifficultyLevel = Difficulty.Level.hard;
        AddFloatingNumbers();
        new GameObject("Pool").AddComponent<HitEffectPool>().Small = Host.Prefab("Pow");
        Floor(40);
        var pc = Player(new Vector2(playerX, 0.5f));
        AddResetManager(pc);
        return pc;
    }

    static AttackPattern Move(string clip, int duration, params AnimationComponent[] parts)
    {
        var fd = ScriptableObject.CreateInstance<FrameData>();
        fd.AnimationClip = clip;
        fd.duration = duration;
        fd.Components = parts;
        var ap = ScriptableObject.CreateInstance<AttackPattern>();
        ap.FrameData = fd;
        return ap;
    }

    static MoveOption Option(AttackPattern move, float cooldown = 0)
    {
        var o = ScriptableObject.CreateInstance<MoveOption>();
        o.AttackPattern = move;
        // The option has reach 1.6 and a vertical window of ±1; the move-picker test puts the
        // grunt 1.2 from the player, inside that reach.
        o.reach = 1.6f;
        o.maxy = 1;
        o.miny = -1;
        o.cooldown = cooldown;
        return o;
    }

    static GameObject Grunt(GameObject go, params MoveOption[] options)
    {
        EnemyBody(go, 10, true);
        go.AddComponent<MobileEnemy>();
        var hit = new GameObject("Hitbox");
        hit.transform.SetParent(go.transform);
        // The hitbox sits 0.8 to the left of the body's centre.
        hit.transform.localPosition = new Vector3(-0.8f, 0);
        var box = hit.AddComponent<BoxCollider2D>();
        // A trigger collider detects overlap without physically blocking movement.
        box.isTrigger = true;
        go.AddComponent<AttackPatternPlayer>().Hitbox = box;
        go.AddComponent<EnemyMovePicker>().MovementOptions = options;
        go.AddComponent<EnemyAnimator>();
        return go;
    }

    static void Hit(GameObject foe, int damage, int stun = 0) =>
        foe.GetComponent<Health>().Strike(new AttackData { Damage = damage, StunFrames = stun });

    [Fact]
    public void J14_spawned_enemy_wakes_chases_hits_pays_out_and_respawns_on_reset()
    {
        var pc = Scene(0);
        // The jab strikes on frames 3 and 4 (start 3, two active frames) of a 12-frame pattern.
        var jab = new AnimationComponent { startFrame = 3, activeFrames = 2, type = AnimationComponentType.strike, powClip = "small" };
        var fab = Grunt(Host.Prefab("Grunt"), Option(Move("Jab", 12, jab)));
        var chase = fab.AddComponent<Chase>();
        fab.AddComponent<BasicAI>().ActiveScripts = new MonoBehaviour[] { chase, fab.GetComponent<EnemyMovePicker>() };
        fab.AddComponent<AggroRadius>();
        var go = Inactive("Spawner", new Vector3(4, 0.5f));
        var spawner = go.AddComponent<EnemySpawner>();
        spawner.Prefab = fab;
        spawner.experienceReward = 3;
        go.SetActive(true);
        // Zeroed so that the reward paid on the kill can be read as exactly 3.
        MoneyCounter.Held = 0;

        Host.Run(3);
        var foe = spawner.Creature;
        // Within three seconds the spawned grunt must have woken, come from x 4 to below 2 and
        // dealt at least 2 damage.
        Assert.True(foe.transform.position.x < 2);
        Assert.True(pc.Health.Loss >= 2);
        // 10 damage against the 10 HP body kills it, and the spawner pays its experienceReward of
        // 3 into MoneyCounter.
        Hit(foe, 10);
        Assert.Equal(3, MoneyCounter.Held);
        Assert.Equal(BasicAI.State.dead, foe.GetComponent<BasicAI>().CurrentState);
        // After the reset the dead creature is destroyed and a live replacement stands at the
        // spawner's position.
        ResetManager.Instance.Reset();
        Host.Step(2);
        Assert.False(foe);
        Assert.Equal(new Vector3(4, 0.5f), spawner.Creature.transform.position);
        Assert.True(spawner.IsAlive);
    }

    [Fact]
    public void Spawner_follows_difficulty_scales_its_creature_and_drops_by_player_health()
    {
        var pc = Scene(-8);
        var fab = Grunt(Host.Prefab("Grunt"));
        EnemySpawner Spawner(bool easy, bool hard)
        {
            var go = Inactive("Spawner", new Vector3(4, 0.5f));
            var s = go.AddComponent<EnemySpawner>();
            s.Prefab = fab;
            s.Easy = easy;
            s.Hard = hard;
            s.difficultyMultiplier = 1.5f;
            s.LookRight = true;
            s.Drops = Host.Prefab("Heart");
            go.SetActive(true);
            return s;
        }
        // Under hard difficulty the Easy-only spawner must remove itself, while the Hard one
        // spawns and scales its creature.
        var skipped = Spawner(true, false);
        var spawner = Spawner(false, true);
        Host.Step(2);
        Assert.False(skipped);
        // Multiplier 1.5 on the 10 HP body gives MaxHP 15; the pattern player's AttackPower is
        // expected to be 2.5, and LookRight faces the creature to +1.
        Assert.Equal(15, spawner.MaxHP);
        Assert.Equal(2.5f, spawner.Creature.GetComponent<AttackPatternPlayer>().AttackPower);
        Assert.Equal(1, spawner.Creature.transform.Forward());

        int Kills(int n)
        {
            for (int i = 0; i < n; i++)
            {
                // Each kill is two heavy hits and a reset, with one step before the next round
                // reads spawner.Creature again.
                Hit(spawner.Creature, 99);
                Hit(spawner.Creature, 99);
                ResetManager.Instance.Reset();
                Host.Step(1);
            }
            return Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Heart"));
        }
        // EnemySpawner's static count field is zeroed through Set, so kills made earlier do not
        // shift when a drop falls due.
        Set(typeof(EnemySpawner), "count", 0);
        // With the player unhurt, six kills give no heart.
        Assert.Equal(0, Kills(6));
        Set(typeof(EnemySpawner), "count", 0);
        // With Loss at 700 the first two kills still give nothing, and the scene holds one heart
        // after two more.
        pc.Health.Loss = 700;
        Assert.Equal(0, Kills(2));
        Assert.Equal(1, Kills(2));
    }

    [Fact]
    public void Move_picker_waits_out_cooldowns_and_answers_stuns_with_recovery_or_a_block()
    {
        Scene(0);
        // Swing lasts 6 frames and has a 1.5 s cooldown.
        var go = Grunt(Inactive("Grunt", new Vector3(1.2f, 0.5f)), Option(Move("Swing", 6), 1.5f));
        var picker = go.GetComponent<EnemyMovePicker>();
        picker.RecoveryOptions = new[] { Option(Move("Roll", 20)) };
        go.SetActive(true);
        var log = new List<string>();
        // OnStart logs each pattern's name, so both the order and the number of starts can be
        // checked.
        go.GetComponent<AttackPatternPlayer>().OnStart += log.Add;
        var hp = go.GetComponent<Health>();

        // At 1.4 s only one Swing has started because the cooldown is still running; by 2.0 s in
        // total a second one has started.
        Host.Run(1.4f);
        Assert.Equal(new[] { "Swing" }, log);
        Host.Run(0.6f);
        Assert.Equal(new[] { "Swing", "Swing" }, log);
        // A 10-frame stun must be answered with the Roll recovery option within 0.4 s.
        Hit(go, 1, 10);
        Host.Run(0.4f);
        Assert.Equal("Roll", log.Last());

        // From here on the picker answers a stun with a block instead of a recovery move.
        picker.blockOnRecover = true;
        Hit(go, 1, 10);
        Host.Run(0.3f);
        Assert.True(picker.Blocking);
        // While it is blocking, the 4-damage hit must not make the grunt flinch, and Loss is
        // expected to read 4.
        Hit(go, 4, 10);
        Assert.Equal(4, hp.Loss);
        Assert.False(go.GetComponent<MobileEnemy>().Flinching);
        // The second 4-damage hit brings Loss to 8 and starts no new pattern, so the log still
        // holds three entries.
        Hit(go, 4, 10);
        Assert.Equal(8, hp.Loss);
        Assert.Equal(3, log.Count);
    }

    [Fact]
    public void Woken_enemy_again_takes_three_missed_checks_to_give_up()
    {
        Scene(-8);
        var go = EnemyBody(Inactive("Grunt", new Vector3(4, 0.5f)), 10, true);
        go.AddComponent<MobileEnemy>();
        var ai = go.AddComponent<BasicAI>();
        // Empty script lists leave only BasicAI's own state timing to be tested.
        ai.ActiveScripts = ai.PassiveScripts = new MonoBehaviour[0];
        go.SetActive(true);
        Host.Step(1);
        // Two rounds show the give-up count starts over after each wake: still active 1.3 s after
        // a hit, passive 2.5 s after that.
        for (int i = 0; i < 2; i++)
        {
            Hit(go, 1);
            Host.Run(1.3f);
            Assert.Equal(BasicAI.State.active, ai.CurrentState);
            Host.Run(2.5f);
            Assert.Equal(BasicAI.State.passive, ai.CurrentState);
        }
    }

    [Fact]
    public void Pattern_start_and_land_cancel_reach_the_enemy_animator()
    {
        Scene(-8);
        // Placed at y 3 so it is airborne when the dive starts; the Jump triggers set below must
        // be cleared by the pattern start.
        var go = Grunt(Inactive("Grunt", new Vector3(2, 3)));
        go.SetActive(true);
        Host.Step(2);
        var anim = go.GetComponent<Animator>();
        var sr = go.GetComponent<SpriteRenderer>();
        anim.SetTrigger("Jump");
        anim.SetTrigger("JumpStartup");
        var dive = Move("Dive", 60);
        dive.AirOkay = true;
        // landCancel lets the 60-frame dive end on landing instead of running its full length,
        // followed by 5 frames of endLag.
        dive.FrameData.landCancel = true;
        dive.FrameData.endLag = 5;

        go.GetComponent<AttackPatternPlayer>().StartAnimation(dive);
        Host.Step(1);
        Assert.Equal("Dive", anim.state);
        Assert.Empty(anim.triggers);
        // The sorting order is 1 while the pattern plays and -1 once it has ended.
        Assert.Equal(1, sr.sortingOrder);
        Host.Run(0.8f);
        Assert.Contains("LandCancel", anim.triggers);
        Assert.Null(go.GetComponent<AttackPatternPlayer>().Playing);
        Assert.Equal(-1, sr.sortingOrder);
    }
}
