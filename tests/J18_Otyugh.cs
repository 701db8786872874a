/*
 * Tests the Otyugh at hard difficulty. Make builds a 20 HP body with a single Maw trigger to its
 * left serving as both strike and counter hitbox, a gravity-10 Glob projectile and a Mouth spawn
 * point at local (-0.3, 0.4), then adds the player. Hit always passes a force and can name the
 * attacker as Source. The tests cover the bite, KO and removal, the block, turn and counter
 * reaction to hits, and lobbed globs.
 */
using UnityEngine;
using Xunit;

public class J18_Otyugh : GameTest
{
    static Otyugh Make(Vector2 player)
    {
        Difficulty.DifficultyLevel = Difficulty.Level.hard;
        FightScene(40);
        var go = EnemyBody(Inactive("Otyugh", new Vector3(0, 0.5f)), 20, true);
        var o = go.AddComponent<Otyugh>();
        var hb = Block("Maw", new Vector2(-1, 0.5f), new Vector2(1.2f, 1), "Hitbox", true);
        hb.transform.SetParent(go.transform);
        // The same collider is used for both the strike and the counter.
        o.StrikeHitbox = o.CounterHitbox = hb.GetComponent<Collider2D>();
        o.Projectile = Host.Prefab("Glob").AddComponent<Projectile>();
        o.Projectile.gravity = 10;
        o.ProjetileSpawnPoint = new GameObject("Mouth");
        o.ProjetileSpawnPoint.transform.SetParent(go.transform);
        o.ProjetileSpawnPoint.transform.localPosition = new Vector3(-0.3f, 0.4f);
        go.SetActive(true);
        Player(player);
        return o;
    }

    static void Hit(Component c, int damage, int force, GameObject from = null) =>
        c.GetComponent<Health>().Strike(new AttackData { Damage = damage, ForceAndDirection = force, StunFrames = 20, Source = from });

    [Fact]
    public void J18_otyugh_bites_a_close_player_and_dies_after_KO()
    {
        // A player at -1.3 is inside the maw, which covers -1.6 to -0.4.
        var o = Make(new Vector2(-1.3f, 0.5f));
        var pc = o.Player;
        Host.Step(1);
        for (int i = 0; i < 300 && pc.Health.Loss == 0; i++) Host.Step(1);
        // The bite deals 3 and pushes the player left.
        Assert.Equal(3, pc.Health.Loss);
        Assert.True(pc.HMomentum < 0);
        // Two hits of 10 with force 2 use up the 20 HP: KO state, collider off, and the body
        // knocked away with HMomentum above 2.
        Hit(o, 10, 2, pc.gameObject);
        Hit(o, 10, 2, pc.gameObject);
        Assert.Equal("KO", o.GetComponent<Animator>().state);
        Assert.False(o.GetComponent<Collider2D>().enabled);
        Assert.True(o.HMomentum > 2);
        // The body is removed between 0.8 and 1.2 s after the KO.
        Host.Run(0.8f);
        Assert.True(o);
        Host.Run(0.4f);
        Assert.False(o);
    }

    [Fact]
    public void Hits_make_it_block_turn_only_on_force_and_counter_once_45_steps_later()
    {
        var o = Make(new Vector2(1.2f, 0.5f));
        var pc = o.Player;
        var anim = o.GetComponent<Animator>();
        Host.Step(1);
        // The player stands behind it at +1.2. A hit with force 0 triggers Block while the otyugh
        // keeps facing -1.
        Hit(o, 1, 0, pc.gameObject);
        Assert.Contains("Block", anim.triggers);
        Assert.Equal(-1, o.Forward);
        Host.Run(0.5f);
        // A hit with force 2 turns it to face the player, at +1.
        Hit(o, 1, 2, pc.gameObject);
        Assert.Equal(1, o.Forward);
        // Counter has fired by 1.05 s but deals nothing yet; 0.2 s later the player has lost 3 and
        // been pushed at +3.
        Host.Run(1.05f);
        Assert.Contains("Counter", anim.triggers);
        Assert.Equal(0, pc.Health.Loss);
        Host.Run(0.2f);
        Assert.Equal(3, pc.Health.Loss);
        Assert.Equal(3, pc.HMomentum);
    }

    [Fact]
    public void Toss_lobs_a_glob_onto_a_far_player_on_either_side()
    {
        foreach (var x in new[] { -4f, 4f })
        {
            Host.Reset();
            var o = Make(new Vector2(x, 0.5f));
            // After 2 s the glob has stuck within 1.5 of the player's x, on either side.
            Host.Run(2);
            var glob = Object.FindObjectOfType<Projectile>();
            Assert.True(glob.Stuck);
            Assert.InRange(glob.transform.position.x, x - 1.5f, x + 1.5f);
        }
    }
}
