/*
 * Drives the breakable props with direct Health strikes rather than player attacks. Body builds an
 * inactive target on a floor with a fixed HP; Crate and the barrel test then add Smashable or
 * Destructible with their loot and gib prefabs, and only afterwards activate it. Count and
 * FindObjectsOfType read the scene after the hits to see what was spawned and what was destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J13_Breakables : GameTest
{
    static GameObject Body(string name, float x, int hp)
    {
        AddFloatingNumbers();
        Floor(40);
        // Built inactive so the components added below start with every field already set; each
        // caller activates it itself.
        var go = Inactive(name, new Vector3(x, 0.5f), "Enemy");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>();
        var h = go.AddComponent<Health>();
        h.MaxHP = hp;
        h.EasyMultiplier = 1;
        return go;
    }

    static Smashable Crate(Sprite broke = null)
    {
        var go = Body("Crate", 0, 100);
        var s = go.AddComponent<Smashable>();
        var gib = Host.Prefab("Gib").AddComponent<Projectile>();
        gib.gravity = 18;
        s.Gibs = new[] { gib };
        s.Coins = Host.Prefab("Coin");
        s.Drop = Host.Prefab("Key");
        s.SpriteRenderer = go.GetComponent<SpriteRenderer>();
        // Five separate sprite objects let each damage stage be told apart by reference with
        // Assert.Same.
        s.sprites = Enumerable.Range(0, 5).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1)).ToArray();
        s.brokeSprite = broke;
        go.SetActive(true);
        // Two steps let the crate start up and show its first sprite before any hit lands.
        Host.Step(2);
        return s;
    }

    static void Hit(Component c, int damage, int force = 3) =>
        c.GetComponent<Health>().Strike(new AttackData { Damage = damage, ForceAndDirection = force, StunFrames = 10 });

    /// <summary>
    /// Matches on a name prefix, so spawned copies whose names get a suffix are still counted.
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith(name));

    [Fact]
    public void J13_crate_smashed_drops_loot_and_gibs_that_land_beyond_it()
    {
        var crate = Crate();
        // Two hits of 50 reach the crate's 100 HP.
        Hit(crate, 50);
        Hit(crate, 50);
        Host.Run(2);
        // With no broken sprite given, the smashed crate itself must be gone. In the next test a
        // brokeSprite keeps the object in place instead.
        Assert.False(crate);
        Assert.Equal(5, Count("Coin"));
        Assert.Equal(1, Count("Key"));
        var gibs = Object.FindObjectsOfType<Projectile>();
        Assert.True(gibs.Length >= 5);
        // Every gib must have stuck on the floor, to the right of x 0.5 and at a height near zero.
        Assert.All(gibs, g => Assert.True(g.Stuck && g.transform.position.x > 0.5f && g.transform.position.y < 0.01f));
    }

    [Fact]
    public void Smashable_drops_once_at_55_percent_shows_damage_and_stays_broken()
    {
        var broke = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1);
        var crate = Crate(broke);
        var sr = crate.SpriteRenderer;
        Assert.Same(crate.sprites[0], sr.sprite);
        // A loss of 10 out of 100 must show sprites[1], and the force of -4 must come back
        // unchanged as the crate's HMomentum.
        Hit(crate, 10, -4);
        Assert.Equal(-4f, crate.HMomentum);
        Assert.Same(crate.sprites[1], sr.sprite);
        Assert.Equal(0, Count("Coin"));
        // The total loss is now 60, past 55 percent, so sprites[3] shows and all five coins drop
        // on this hit.
        Hit(crate, 50, 0);
        Assert.Same(crate.sprites[3], sr.sprite);
        Assert.Equal(5, Count("Coin"));
        // At 80 lost there is no second payout and still only one key.
        Hit(crate, 20, 0);
        Assert.Equal(5, Count("Coin"));
        Assert.Equal(1, Count("Key"));
        // At 100 lost it breaks, but the object survives with the broke sprite and its Smashable,
        // Health and collider all disabled.
        Hit(crate, 20, 0);
        Host.Step(2);
        Assert.True(crate);
        Assert.Same(broke, sr.sprite);
        Assert.False(crate.enabled || crate.Health.enabled || crate.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void Destructible_breaks_only_on_KO_popping_its_drop_and_gibs()
    {
        var go = Body("Barrel", 2, 10);
        var d = go.AddComponent<Destructible>();
        var spawn = go.AddComponent<GibSpawn>();
        spawn.count = 3;
        spawn.gib = new[] { Host.Prefab("Chunk") };
        var drop = Host.Prefab("Heart");
        drop.AddComponent<BoxCollider2D>();
        drop.AddComponent<Mobile>();
        d.Drop = drop;
        int breaks = 0;
        d.OnBreak.AddListener(() => breaks++);
        // Faces the barrel to +1; the chunks are checked for that same facing later.
        go.transform.SetForward(1);
        go.SetActive(true);
        Host.Step(2);

        // 6 of 10 HP is below KO, so there is no break event, chunk or heart yet.
        Hit(d, 6);
        Assert.Equal(0, breaks + Count("Chunk") + Count("Heart"));
        // A total of 12 passes the 10 HP, giving exactly one OnBreak and three chunks from
        // GibSpawn.count.
        Hit(d, 6);
        Assert.Equal(1, breaks);
        Assert.Equal(3, Count("Chunk"));
        Assert.All(Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Chunk")), t => Assert.Equal(1, t.Forward()));
        var heart = Object.FindObjectOfType<Mobile>();
        // The heart appears at the barrel's position and must have risen within three steps.
        Assert.Equal(new Vector3(2, 0.5f), heart.transform.position);
        Host.Step(3);
        Assert.True(heart.transform.position.y > 0.5f);
        Assert.False(go);
    }
}
