/*
 * Tests flying enemies that each need a medium-difficulty fight scene, a player at (-3, 0.5) and a
 * reset manager: a hive that spawns a bee and revives on reset, a flyer with a minimum follow
 * distance, and a wavy Medusa head. Each test builds its objects inactive, configures their
 * components, activates them, then advances simulated time with Host.Run or Host.Step before
 * asserting on positions and state.
 */
using UnityEngine;
using Xunit;

public class J21_Flyers : GameTest
{
    static PlatformingController Scene()
    {
        Difficulty.DifficultyLevel = Difficulty.Level.medium;
        FightScene(80);
        var pc = Player(new Vector2(-3, 0.5f));
        AddResetManager(pc);
        return pc;
    }

    /// <summary>
    /// Strikes with 99 damage, which every test here treats as a killing blow.
    /// </summary>
    static void Kill(Component c) => c.GetComponent<Health>().Strike(new AttackData { Damage = 99 });

    [Fact]
    public void J21_bee_from_hive_flies_to_the_player_and_the_hive_revives_on_reset()
    {
        var pc = Scene();
        // The bee prefab is only a template handed to the hive as BeeFab; the bee the assertions
        // check is later found with FindObjectOfType.
        var bee = EnemyBody(Host.Prefab("Bee"), 8);
        bee.AddComponent<FlyingEnemy>();
        bee.AddComponent<AirFollow>().MaxDistance = 2;
        var hive = EnemyBody(Inactive("Hive", new Vector2(4, 3)), 8);
        hive.AddComponent<Beehive>().BeeFab = bee.GetComponent<AirFollow>();
        hive.SetActive(true);
        Host.Run(4);
        var first = Object.FindObjectOfType<FlyingEnemy>();
        // A MaxDistance of 2 should leave the bee within 2 units of the player on x, plus 0.3 of
        // tolerance.
        Assert.InRange(first.transform.position.x, pc.transform.position.x - 2.3f, pc.transform.position.x + 2.3f);
        Assert.InRange(first.transform.position.y, 1, 2.6f);

        Kill(hive.transform);
        Assert.False(hive.GetComponent<SpriteRenderer>().enabled);
        Kill(first);
        Host.Run(2);
        // A killed flyer is expected to fall and land within 2 seconds.
        Assert.True(first.Grounded);
        Object.FindObjectOfType<ResetManager>().Reset();
        Host.Step(2);
        // After the reset the old bee object is destroyed, so its Unity null check fails, and
        // exactly one new FlyingEnemy should exist.
        Assert.False(first);
        Assert.Single(Object.FindObjectsOfType<FlyingEnemy>());
        Assert.True(hive.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0, hive.GetComponent<Health>().Loss);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Flyer_with_a_minimum_distance_keeps_to_its_own_side_of_the_player()
    {
        var pc = Scene();
        var go = EnemyBody(Inactive("Flyer", new Vector2(-2, 2)), 8);
        go.AddComponent<FlyingEnemy>();
        var follow = go.AddComponent<AirFollow>();
        follow.MinDistance = 2;
        follow.MaxDistance = 4;
        go.SetActive(true);
        Host.Run(4);
        float dx = go.transform.position.x - pc.transform.position.x;
        // Starting at x -2, to the right of the player at -3, the flyer should settle 2 to 4 units
        // to the player's right, with 0.1 of tolerance on each bound.
        Assert.InRange(dx, 1.9f, 4.1f);
        Assert.Equal(0, go.GetComponent<FlyingEnemy>().Gravity);
    }

    [Fact]
    public void Medusa_head_waves_toward_the_player_pauses_its_hitbox_when_struck_and_dies_after_half_a_second()
    {
        var pc = Scene();
        var go = EnemyBody(Inactive("Medusa", new Vector2(3, 2)), 8);
        go.AddComponent<Rigidbody2D>();
        var bite = Block("Bite", new Vector2(3, 2), Vector2.one, "Hitbox", true);
        bite.transform.SetParent(go.transform);
        var hitbox = bite.AddComponent<PassiveHitbox>();
        hitbox.Collider = bite.GetComponent<Collider2D>();
        hitbox.startActive = true;
        var head = go.AddComponent<MedusaHead>();
        head.Speed = 2;
        head.Wobble = 1;
        go.SetActive(true);
        Host.Run(0.5f);
        Assert.True(go.transform.position.x < 2.2f);
        Assert.InRange(go.transform.position.y, 1.5f, 2.5f);

        go.GetComponent<Health>().Strike(new AttackData { Damage = 1, StunFrames = 30 });
        // A stunning strike is expected to switch the bite hitbox off at once.
        Assert.False(hitbox.Active);
        float x = go.transform.position.x;
        Host.Run(0.8f);
        // Within the 30 stun frames (0.8 s here) the head must not move at all.
        Assert.Equal(x, go.transform.position.x);
        Assert.False(hitbox.Active);
        Host.Run(0.2f);
        Assert.True(hitbox.Active);
        Assert.True(go.transform.position.x < x);

        Kill(go.transform);
        // After the killing blow the object should still exist at 0.4 s and be gone by 0.8 s,
        // matching a death delay of about half a second.
        Host.Run(0.4f);
        Assert.True(go);
        Host.Run(0.4f);
        Assert.False(go);
    }
}
