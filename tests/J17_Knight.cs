/*
 * Tests the Knight boss at hard difficulty. Make builds a 20 HP knight at the origin with a Sword
 * trigger hitbox to its left, an inactive Thrown sword projectile and a Wave shockwave prefab
 * moving at (-4, 0), then places the player. Thrown's activeSelf shows when the sword is in
 * flight. The tests run until the player is hurt or the sword is thrown, then check damage,
 * knockback and the knight's removal.
 */
using UnityEngine;
using Xunit;

public class J17_Knight : GameTest
{
    static Knight Make(Vector2 player, float floorWidth = 40)
    {
        Difficulty.DifficultyLevel = Difficulty.Level.hard;
        FightScene(floorWidth);
        var go = EnemyBody(Inactive("Knight", new Vector3(0, 0.5f)), 20, true);
        var k = go.AddComponent<Knight>();
        // Centred at -1 and 1.2 wide, the sword covers x -1.6 to -0.4.
        var hb = Block("Sword", new Vector2(-1, 0.5f), new Vector2(1.2f, 1), "Hitbox", true);
        hb.transform.SetParent(go.transform);
        k.StrikeHitbox = hb.GetComponent<Collider2D>();
        var thrown = new GameObject("Thrown");
        thrown.SetActive(false);
        k.SwordProjectile = thrown.AddComponent<Projectile>();
        k.SwordProjectile.gravity = 14;
        k.SwordProjectile.StickToGround = false;
        k.ShockwavePrefab = Host.Prefab("Wave");
        k.ShockwavePrefab.AddComponent<Projectile>().Direction = new Vector2(-4, 0);
        go.SetActive(true);
        Player(player);
        return k;
    }

    static void Hit(Component c, int damage) =>
        c.GetComponent<Health>().Strike(new AttackData { Damage = damage, ForceAndDirection = 3, StunFrames = 20 });

    [Fact]
    public void J17_knight_strikes_with_a_shockwave_and_falls()
    {
        // A player at -1.4 stands inside that span.
        var k = Make(new Vector2(-1.4f, 0.5f));
        var pc = k.Player;
        Host.Step(1);
        // Waits up to 600 steps for the first hit, which must deal 7 and knock the player back at
        // -5.
        for (int i = 0; i < 600 && pc.Health.Loss == 0; i++) Host.Step(1);
        Assert.Equal(7, pc.Health.Loss);
        Assert.Equal(-5, pc.HMomentum);
        Host.Step(8);
        var wave = Object.FindObjectOfType<Projectile>();
        Assert.Equal(-1, wave.transform.Forward());
        // Eight steps later the wave faces left, sits more than 1 to the knight's left and is at
        // floor height, y 0.
        Assert.True(wave.transform.position.x < k.transform.position.x - 1);
        Assert.Equal(0, wave.transform.position.y, 2);
        Hit(k, 10);
        Host.Step(2);
        // Two steps after the first hit of 10 the knight has stopped moving.
        Assert.Equal(0, k.HMomentum);
        Hit(k, 10);
        // The second hit of 10 uses up the 20 HP; the knight lingers for 0.4 s and is gone by 0.8
        // s.
        Host.Run(0.4f);
        Assert.True(k);
        Host.Run(0.4f);
        Assert.False(k);
    }

    [Fact]
    public void Toss_throws_the_sword_straight_up_at_a_player_above_and_grabs_it_back()
    {
        Block("Ledge", new Vector2(2, 2), new Vector2(2, 1));
        var k = Make(new Vector2(2, 3));
        var sword = k.SwordProjectile;
        // Waits up to 900 steps for the throw.
        for (int i = 0; i < 900 && !sword.gameObject.activeSelf; i++) Host.Step(1);
        var x = sword.transform.position.x;
        var top = 0f;
        for (int i = 0; i < 300 && sword.gameObject.activeSelf; i++)
        {
            Host.Step(1);
            top = Mathf.Max(top, sword.transform.position.y);
            // x is unchanged on every step, so the sword travels straight up.
            Assert.Equal(x, sword.transform.position.x);
        }
        // It peaks more than 1.5 above the knight and is then caught: inactive again, with the
        // Grab trigger set.
        Assert.True(top > k.transform.position.y + 1.5f);
        Assert.False(sword.gameObject.activeSelf);
        Assert.Contains("Grab", k.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void Shuffle_walks_at_a_far_player_and_stops_at_the_edge()
    {
        // The floor is only 3 wide and the player stands on a separate block spanning x 5 to 9.
        // The knight must stay on its own floor, at y 0.5, while still advancing past x 0.8.
        Block("Far", new Vector2(7, -0.5f), new Vector2(4, 1));
        var k = Make(new Vector2(7, 0.5f), 3);
        Host.Run(8);
        Assert.Equal(0.5f, k.transform.position.y, 2);
        Assert.True(k.transform.position.x > 0.8f);
    }
}
