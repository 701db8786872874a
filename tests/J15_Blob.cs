/*
 * Checks the Blob enemy. Make builds an 8 HP body at medium difficulty with a child trigger, Bump,
 * that carries a 3-damage PassiveHitbox, attaches Blob and activates it, and only then adds the
 * player, whom Blob exposes as Player. The tests strike it directly and read the Animator's bools
 * and triggers, along with Grounded, Flinching, KO and momentum.
 */
using UnityEngine;
using Xunit;

public class J15_Blob : GameTest
{
    static Blob Make(Vector2 pos, float playerX, bool lurk = false)
    {
        Difficulty.DifficultyLevel = Difficulty.Level.medium;
        FightScene(40);
        var go = EnemyBody(Inactive("Blob", pos), 8, true);
        var bump = Block("Bump", pos, Vector2.one, "Hitbox", true);
        bump.transform.SetParent(go.transform);
        var ph = bump.AddComponent<PassiveHitbox>();
        ph.Collider = bump.GetComponent<Collider2D>();
        ph.damage = 3;
        var b = go.AddComponent<Blob>();
        b._PassiveHitbox = ph;
        b.Lurk = lurk;
        go.SetActive(true);
        Player(new Vector2(playerX, 0.5f));
        return b;
    }

    static void Hit(Component c, int damage, int up = 0) =>
        c.GetComponent<Health>().Strike(new AttackData { Damage = damage, VerticalForce = up, StunFrames = 20 });

    static Animator Anim(Component c) => c.GetComponent<Animator>();

    [Fact]
    public void J15_blob_wakes_attacks_and_dies_after_KO()
    {
        // A ceiling at y 4.5 for the lurking blob at y 3.4 to hang from.
        Block("Ceiling", new Vector2(0, 4.5f), new Vector2(40, 1));
        var blob = Make(new Vector2(3, 3.4f), 0, true);
        var pc = (PlatformingController)blob.Player;
        Host.Step(30);
        Assert.True(blob.transform.position.y > 3);
        Assert.True(Anim(blob).bools["Hanging"]);
        // Walking the player underneath makes it drop, land and bump for exactly the hitbox's 3
        // damage.
        Hold(pc, Vector2.right, 40);
        Host.Step(30);
        Assert.True(blob.Grounded);
        Assert.False(Anim(blob).bools["Hanging"]);
        Assert.Equal(3, pc.Health.Loss);
        Hit(blob, 2);
        Hit(blob, 2);
        // Two hits of 2 must put it in KO and turn its collider off.
        Assert.True(blob.KO);
        Assert.False(blob.GetComponent<Collider2D>().enabled);
        // The body must be removed between 2.2 and 2.6 s after the KO.
        Host.Run(2.2f);
        Assert.True(blob);
        Host.Run(0.4f);
        Assert.False(blob);
    }

    [Fact]
    public void Hits_flinch_mark_airborne_when_knocked_up_and_KO_timer_is_not_restarted()
    {
        var blob = Make(new Vector2(0, 0.5f), 8);
        Host.Step(2);
        // An upward force of 5 clears Grounded and fires the Flinch trigger.
        Hit(blob, 1, up: 5);
        Assert.False(Anim(blob).bools["Grounded"]);
        Assert.Contains("Flinch", Anim(blob).triggers);
        Host.Run(1);
        Hit(blob, 1);
        Assert.True(Anim(blob).bools["Grounded"]);
        Assert.True(blob.Flinching);
        // The flinch from a 20-frame stun is over within 0.5 s.
        Host.Run(0.5f);
        Assert.False(blob.Flinching);
        Hit(blob, 9);
        Assert.True(Anim(blob).bools["KO"]);
        Host.Run(1);
        // This hit comes 1 s into the KO, and the check falls at 2.6 s after KO, past the 2.2–2.6
        // s window. A restarted timer would stand at only 1.6 s and keep the blob alive.
        Hit(blob, 1);
        Host.Run(1.6f);
        Assert.False(blob);
    }

    [Fact]
    public void Small_jump_goes_at_the_player_and_a_blocked_bump_bounces_it_back()
    {
        foreach (var side in new[] { -1, 1 })
        {
            // The player stands just 0.95 to either side, and Host.Reset clears each pass.
            var blob = Make(new Vector2(0, 0.5f), side * 0.95f);
            var pc = blob.Player;
            Host.Step(2);
            // The player on the left guards the bump.
            if (side < 0) pc.Health.BeforeStruck += ad => ad.blocked = true;
            Hit(blob, 1);
            // Allows up to 120 steps for the jump to land its bump.
            for (int i = 0; i < 120 && pc.Health.Loss == 0; i++) Host.Step(1);
            Assert.Equal(3, pc.Health.Loss);
            // HMomentum must be 3 on both sides. On the right that is toward the player; on the
            // left the blocked bump sends it back and also upward.
            Assert.Equal(3, blob.HMomentum);
            if (side < 0) Assert.True(blob.VMomentum > 2);
            Host.Reset();
        }
    }
}
