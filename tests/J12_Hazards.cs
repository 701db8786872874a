/*
 * Checks hazards by comparing Health.Loss, which adds up across hits, on a player and on test
 * targets. Scene sets easy difficulty, floating numbers and a ScreenShake, builds a floor at
 * floorY and places the player. Hitbox adds a trigger box and sprite renderer before the requested
 * component. Glow wraps a clip in an FXClipLoop for the coil. Each test then steps frames or
 * seconds and checks Loss and active states, so the time between checks decides which cycle or hit
 * is being checked.
 */
using UnityEngine;
using Xunit;

public class J12_Hazards : GameTest
{
    static PlatformingController Scene(Vector2 player, float floorY = -0.5f)
    {
        // Easy difficulty is set for every test here; the hurt trigger test sets an EasyMultiplier
        // of its own.
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
        AddFloatingNumbers();
        new GameObject("Shake").AddComponent<ScreenShake>();
        Floor(40, floorY);
        return Player(player);
    }

    static T Hitbox<T>(GameObject go, Vector2 size) where T : Component
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<T>();
    }

    static FXClipLoop Glow(FXClip clip)
    {
        var glow = new GameObject("Glow").AddComponent<FXClipLoop>();
        glow.gameObject.AddComponent<SpriteRenderer>();
        glow.Clip = clip;
        return glow;
    }

    [Fact]
    public void J12_tesla_coil_bolt_hurts_the_player_between_its_coils_each_cycle()
    {
        var pc = Scene(new Vector2(0, 0.5f));
        var go = Inactive("Coil", new Vector3(0, -3));
        var coil = go.AddComponent<TeslaCoil>();
        var clip = ScriptableObject.CreateInstance<FXClip>();
        clip.sprites = new Sprite[1];
        // One single-frame clip serves all three charge stages and both glows.
        coil.lowCharge = coil.highCharge = coil.disCharge = clip;
        coil.GlowAnimation1 = Glow(clip);
        coil.GlowAnimation2 = Glow(clip);
        coil.SecondCoil = new GameObject("Top");
        var bolt = Inactive("Bolt", new Vector3(0, 1));
        // A 0.35 by 6 box centred at y 1 spans y −2 to 4, covering the player at 0.5.
        var hit = Hitbox<PassiveHitbox>(bolt, new Vector2(0.35f, 6));
        hit.Collider = bolt.GetComponent<Collider2D>();
        hit.startActive = true;
        hit.damage = 100;
        hit.force = 0;
        coil.LightningBolt = bolt;
        go.SetActive(true);

        // Nothing by 0.8 s; by 1.3 s the bolt is on and has hit for 100.
        Host.Run(0.8f);
        Assert.Equal(0, pc.Health.Loss);
        Host.Run(0.5f);
        Assert.True(bolt.activeSelf);
        Assert.Equal(100, pc.Health.Loss);
        // Calling ForceOnToStruck on an unrelated Health while the bolt is on must not strike the
        // player again.
        hit.ForceOnToStruck(new GameObject("Cart").AddComponent<Health>());
        Host.Step(2);
        Assert.Equal(100, pc.Health.Loss);
        // Off by 1.9 s, and by 5 s the next cycle adds another 100.
        Host.Run(0.6f);
        Assert.False(bolt.activeSelf);
        Host.Run(3.1f);
        Assert.Equal(200, pc.Health.Loss);
    }

    [Fact]
    public void Explosion_hurts_what_has_Health_on_its_layers_within_reach_and_throws_it_away()
    {
        Scene(new Vector2(-10, 0.5f));
        Health Target(string name, float x, string layer)
        {
            var go = Block(name, new Vector2(x, 0.5f), Vector2.one, layer);
            go.AddComponent<SpriteRenderer>();
            return go.AddComponent<Health>();
        }
        var left = Target("Left", -1.5f, "Enemy");
        var right = Target("Right", 1.5f, "Player");
        var far = Target("Far", 4, "Enemy");
        // Pickups is not in bomb.layers, so Other is spared although it is nearest; Far at 4 is
        // out of reach.
        var other = Target("Other", 0.5f, "Pickups");
        var go = Inactive("Bomb", new Vector3(0, 0.5f));
        var bomb = go.AddComponent<Explosion>();
        bomb.layers = LayerMask.GetMask("Enemy", "Player");
        int booms = 0;
        bomb.OnExplosion.AddListener(() => booms++);
        go.SetActive(true);
        var hits = new System.Collections.Generic.List<AttackData>();
        left.OnStruck += hits.Add;
        right.OnStruck += hits.Add;
        Host.Step(2);

        bomb.Explode();
        Assert.Equal(1, booms);
        Assert.Equal(6, left.Loss);
        Assert.Equal(6, right.Loss);
        Assert.Equal(0, far.Loss + other.Loss);
        // Force points away from the bomb: −3 for the target on its left, 3 for the one on its
        // right.
        Assert.Equal(new[] { -3, 3 }, new[] { hits.Find(h => h.Struck == left).ForceAndDirection, hits.Find(h => h.Struck == right).ForceAndDirection });

        // A disabled Explosion must neither raise OnExplosion nor deal damage.
        bomb.enabled = false;
        bomb.Explode();
        Assert.Equal(1, booms);
        Assert.Equal(6, left.Loss);
    }

    [Fact]
    public void Rising_water_waits_then_rises_at_its_marker_speed_and_resets()
    {
        // A floor at 19.5 puts the player at 20.5, well above the water starting at y 0.
        Scene(new Vector2(0, 20.5f), 19.5f);
        AddResetManager(Object.FindObjectOfType<PlatformingController>());
        var marker = new GameObject("Marker").AddComponent<ChangeRisingWaterSpeed>();
        marker.transform.position = new Vector3(0, -1);
        marker.speed = 2;
        var go = Inactive("Water");
        var water = go.AddComponent<RisingWater>();
        water.speeds.Add(marker);
        go.SetActive(true);

        // The water must still be at 0 after 3.9 s, and rising by 5 s.
        Host.Run(3.9f);
        Assert.Equal(0f, go.transform.position.y);
        Host.Run(1.1f);
        float y = go.transform.position.y;
        Host.Run(1);
        // A rise of about 3 × 0.85 = 2.55 over that second is expected.
        Assert.Equal(3 * 0.85f, go.transform.position.y - y, 1);

        // After Reset the water must be back at 0 and still waiting 3.5 s later.
        ResetManager.Instance.Reset();
        Host.Run(3.5f);
        Assert.Equal(0f, go.transform.position.y);
    }

    [Fact]
    public void Hurt_trigger_strikes_once_in_its_window_with_easy_damage_then_ends()
    {
        var pc = Scene(new Vector2(-5, 0.5f));
        var go = Inactive("Trap", new Vector3(0, 0.5f), "Hitbox");
        var trap = Hitbox<HurtTrigger>(go, Vector2.one);
        trap.Collider = go.GetComponent<Collider2D>();
        trap.EasyMultiplier = 0.5f;
        go.SetActive(true);
        Host.Step(2);

        // Trigger(30) opens a window; the player enters after six frames, and within twelve more
        // must take one hit totalling 50 while the trap ends.
        trap.Trigger(30);
        Host.Step(6);
        Assert.True(trap.Active);
        pc.transform.position = new Vector3(0.5f, 0.5f);
        Host.Step(12);
        Assert.Equal(50, pc.Health.Loss);
        Assert.False(trap.Active);

        pc.transform.position = new Vector3(-5, 0.5f);
        trap.Trigger(30);
        Host.Step(6);
        // Interrupt ends the window early, so the player, kept away, takes nothing more.
        trap.Interrupt();
        Host.Step(6);
        Assert.False(trap.Active);
        Assert.Equal(50, pc.Health.Loss);
    }

    [Fact]
    public void Lightning_relay_chains_through_the_relay_it_strikes()
    {
        var pc = Scene(new Vector2(9, 0.5f));
        var fab = Host.Prefab("Bolt");
        var hit = Hitbox<PassiveHitbox>(fab, Vector2.one);
        hit.Collider = fab.GetComponent<Collider2D>();
        hit.damage = 100;
        var bolt = fab.AddComponent<LightningBolt>();
        bolt.SpriteRenderer = fab.GetComponent<SpriteRenderer>();
        bolt.PassiveHitbox = hit;
        bolt.PreBolts = new Sprite[2];
        // Each relay is built inactive on the LightningRelay layer and gets the shared bolt prefab
        // before activation.
        LightningRelay Relay(float x)
        {
            var go = Block("Relay", new Vector2(x, 0.5f), Vector2.one, "LightningRelay");
            go.SetActive(false);
            go.AddComponent<SpriteRenderer>();
            var r = go.AddComponent<LightningRelay>();
            r.boltPrefab = bolt;
            go.SetActive(true);
            return r;
        }
        var first = Relay(0);
        // The first relay fires once, after a half-second delay.
        first.fireOnce = true;
        first.activationDelay = 0.5f;
        Relay(5);

        // Nothing by 1.4 s; by 2.2 s the chain has hit the player at 9 for 100, and fireOnce means
        // no more hits in the next three seconds.
        Host.Run(1.4f);
        Assert.Equal(0, pc.Health.Loss);
        Host.Run(0.8f);
        Assert.Equal(100, pc.Health.Loss);
        Host.Run(3);
        Assert.Equal(100, pc.Health.Loss);
    }
}
