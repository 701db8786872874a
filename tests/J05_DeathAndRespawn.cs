/*
 * Walks the player into hazards and checkpoints and checks death, respawn and soft resets. Level
 * builds the stage with a 20 HP player, a ResetManager, and a ResetEvents observer that counts
 * full resets into resets. Trigger places a trigger box with the given component, and Souls wires
 * a DarkSouls screen to the player's health and returns the game over object it shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J05_DeathAndRespawn : GameTest
{
    ResetManager manager;
    int resets;

    PlatformingController Level(Difficulty.Level level = Difficulty.Level.easy)
    {
        Difficulty.DifficultyLevel = level;
        Floor(60);
        AddFloatingNumbers();
        new GameObject("Fader", typeof(OverlayFader));
        new GameObject("Camera", typeof(CameraFollow));
        var pc = Player(new Vector2(0, 0.5f));
        pc.GetComponent<Health>().MaxHP = 20;
        manager = AddResetManager(pc);
        var observer = new GameObject("Observer").AddComponent<ResetEvents>();
        observer.OnReset.AddListener(() => resets++);
        Host.Step(2);
        return pc;
    }

    static T Trigger<T>(float x, string layer = "Pickups") where T : Component =>
        Block(typeof(T).Name, new Vector2(x, 1), new Vector2(1, 2), layer, true).AddComponent<T>();

    static GameObject Souls(Health hp)
    {
        var over = Inactive("You died");
        var souls = Inactive("DarkSouls").AddComponent<DarkSouls>();
        souls.Player = hp;
        souls.GameOver = over;
        // The references are assigned while DarkSouls is still inactive, so they are set before it
        // starts.
        souls.gameObject.SetActive(true);
        return over;
    }

    [Fact]
    public void J05_player_dies_on_spikes_and_respawns_at_the_checkpoint()
    {
        var pc = Level();
        Trigger<Checkpoint>(3);
        Trigger<SoftReset>(7, "Default").extraDamage = 10;
        var over = Souls(pc.GetComponent<Health>());
        // Walking right passes the checkpoint at x 3 and then runs into spikes at x 7 whose extra
        // damage kills.
        Hold(pc, Vector2.right, 150);
        Assert.True(pc.GetComponent<Health>().KO);
        Host.Run(0.5f);
        // The game over screen is up half a second after death and gone 9 seconds later. The
        // player is then at the checkpoint on 10 HP, with one full reset and no invulnerability
        // frames left.
        Assert.True(over.activeSelf);
        Host.Run(9);
        Assert.False(over.activeSelf);
        Assert.Equal(3, pc.transform.position.x, 2);
        Assert.Equal(10, pc.GetComponent<Health>().HPLeft);
        Assert.Equal(1, resets);
        Assert.False(pc.GetComponent<InvFrames>().enabled);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Soft_reset_returns_to_the_soft_point_and_full_reset_to_the_checkpoint()
    {
        var pc = Level();
        var hp = pc.GetComponent<Health>();
        int soft = 0;
        manager.OnSoftReset += () => soft++;
        Trigger<SoftCheckpoint>(2);
        Trigger<SoftReset>(6, "Default").extraDamage = 3;
        Hold(pc, Vector2.right, 100);
        // After the walk into the spikes and this direct soft reset of 3, 7 of 20 HP remain.
        manager.SoftReset(3);
        Assert.Equal(7, hp.HPLeft);
        Host.Run(4);
        // A soft reset returns to the soft checkpoint at x 2 and fires OnSoftReset, not a full
        // reset.
        Assert.Equal(2, pc.transform.position.x, 2);
        Assert.Equal(1, soft);
        Assert.Equal(0, resets);
        Assert.False(pc.GetComponent<InvFrames>().enabled);
        // A full reset goes back to the start point at x 0.
        manager.Reset();
        Assert.Equal(0, pc.transform.position.x, 2);
        Assert.Equal(1, resets);
        // With the observer destroyed, a reset adds nothing to the count.
        Object.DestroyImmediate(Object.FindObjectOfType<ResetEvents>().gameObject);
        manager.Reset();
        Assert.Equal(1, resets);
        var cp = new GameObject("Checkpoint").AddComponent<Checkpoint>();
        cp.transform.position = new Vector3(9, 1);
        // Activating a full checkpoint also moves the soft respawn point to it.
        cp.ActivateCheckpoint();
        Assert.Equal(new Vector3(9, 1), manager.SoftRespawnPoint);
        // A soft reset of 7 on 7 HP is fatal: it fires no soft reset event, and the player is
        // still at x 0 after 4 seconds.
        manager.SoftReset(7);
        Host.Run(4);
        Assert.True(hp.KO);
        Assert.Equal(1, soft);
        Assert.Equal(0, pc.transform.position.x, 2);
    }

    [Fact]
    public void Hard_difficulty_fixes_hazard_damage_and_skips_easy_checkpoints()
    {
        var pc = Level(Difficulty.Level.hard);
        var easy = new GameObject("Easy Checkpoint").AddComponent<Checkpoint>();
        easy.transform.position = new Vector3(5, 1);
        easy.EasyOnly = true;
        // The easy-only checkpoint is ignored on hard, so the respawn point stays at the start.
        easy.ActivateCheckpoint();
        Assert.Equal(new Vector3(0, 0.5f), manager.RespawnPoint);
        manager.SoftReset(9);
        // On hard, a soft reset of 9 takes 2 HP from 20.
        Assert.Equal(18, pc.GetComponent<Health>().HPLeft);
        // Difficulty is static, so it is put back for the tests that follow.
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
    }

    [Fact]
    public void Death_sequence_is_abandoned_when_the_player_is_healed()
    {
        var pc = Level();
        var hp = pc.GetComponent<Health>();
        var over = Souls(hp);
        // On easy this soft reset starts the death sequence; the screen is up after 1 second.
        manager.SoftReset(10);
        Host.Run(1);
        Assert.True(over.activeSelf);
        // Healing cancels it: screen and fader are off, no reset happens later, and HP stays at 5.
        hp.Heal(5);
        Host.Step(2);
        Assert.False(over.activeSelf);
        Assert.False(Object.FindObjectOfType<OverlayFader>().GetComponent<Image>().enabled);
        Host.Run(8);
        Assert.Equal(0, resets);
        Assert.Equal(5, hp.HPLeft);
    }

    [Fact]
    public void Hazards_kill_other_bodies_and_spare_floaters()
    {
        Level();
        Block("Spikes", new Vector2(20, 0.5f), new Vector2(4, 1), "Default", true).AddComponent<SoftReset>();
        Health Body(float x, bool floats)
        {
            var go = Inactive("Body", new Vector3(x, 0.5f));
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<SpriteRenderer>();
            var h = go.AddComponent<Health>();
            go.AddComponent<Mobile>().floats = floats;
            go.SetActive(true);
            return h;
        }
        // Both bodies overlap the spikes (x 18 to 22); only the one that doesn't float is KO'd.
        var crate = Body(19, false);
        var bird = Body(21, true);
        Host.Step(4);
        Assert.True(crate.KO);
        Assert.False(bird.KO);
    }
}
