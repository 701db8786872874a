/*
 * Checks health and shield pickups: a heart heals only once the player has lost HP, and a shield
 * pickup restores the shield layer, which then takes hits without stun or knockback. Difficulty
 * settings change both. Level builds a 20 HP player with a 4-point shield and a ResetManager;
 * Pickup places a trigger box with the given component.
 */
using UnityEngine;
using Xunit;

public class J07_Pickups : GameTest
{
    ResetManager manager;

    Health Level(Difficulty.Level level = Difficulty.Level.easy)
    {
        Difficulty.DifficultyLevel = level;
        Floor(60);
        AddFloatingNumbers();
        var hp = Player(new Vector2(0, 0.5f)).GetComponent<Health>();
        hp.MaxHP = 20;
        hp.bonusHealth = 4;
        manager = AddResetManager(hp);
        Host.Step(2);
        return hp;
    }

    static T Pickup<T>(float x) where T : Component =>
        Block(typeof(T).Name, new Vector2(x, 0.5f), Vector2.one, "Pickups", true).AddComponent<T>();

    [Fact]
    public void J07_player_picks_up_health_and_a_shield_that_takes_the_next_hit()
    {
        var hp = Level();
        hp.Strike(new AttackData { Damage = 6 });
        var heart = Pickup<HealthPickup>(3);
        heart.Heal = 3;
        var shield = Pickup<ShieldPickup>(6);
        Host.Run(1);
        // Walking right passes over both pickups, which are used up.
        Hold(hp, Vector2.right, 150);
        Assert.False(heart);
        Assert.False(shield);
        Assert.Equal(7, hp.HPLeft);
        Assert.Equal(4, hp.bonusHealthLeft);
        var hit = new AttackData { Damage = 3, StunFrames = 30, ForceAndDirection = -3 };
        // The shield takes the 3 (4 to 1) and HP stays at 7. The hit is marked super armor, and
        // the player keeps control with no knockback of -3.
        hp.Strike(hit);
        Assert.Equal(7, hp.HPLeft);
        Assert.Equal(1, hp.bonusHealthLeft);
        Assert.True(hit.SuperArmor);
        var pc = hp.GetComponent<PlatformingController>();
        Assert.True(pc.InControl);
        Assert.NotEqual(-3f, pc.HMomentum);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Health_pickup_waits_for_damage_halves_in_low_health_and_respawns_on_reset()
    {
        var hp = Level(Difficulty.Level.brutal);
        hp.bonusHealth = 0;
        var heart = Pickup<HealthPickup>(3);
        heart.Heal = 5;
        heart.Respawn = true;
        // At full HP the heart is left in place.
        Hold(hp, Vector2.right, 100);
        Assert.True(heart.gameObject.activeSelf);
        hp.Strike(new AttackData { Damage = 6 });
        Host.Run(3);
        Hold(hp, Vector2.left, 100);
        Assert.Equal(16, hp.HPLeft);
        Assert.False(heart.gameObject.activeSelf);
        // With Respawn set, a full reset brings the used heart back.
        manager.Reset();
        Assert.True(heart.gameObject.activeSelf);
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
    }

    [Fact]
    public void Shield_loss_alone_takes_a_heart_and_low_health_mode_removes_shields()
    {
        var hp = Level();
        hp.RefreshBonusHealth();
        // The 2 comes off the shield alone, yet the heart at the player's feet is used and refills
        // the shield to 4.
        hp.Strike(new AttackData { Damage = 2 });
        Pickup<HealthPickup>(0);
        Host.Step(4);
        Assert.Null(Object.FindObjectOfType<HealthPickup>());
        Assert.Equal(4, hp.bonusHealthLeft);
        Difficulty.DifficultyLevel = Difficulty.Level.brutal;
        var shield = Pickup<ShieldPickup>(8);
        // On brutal a shield pickup removes itself.
        Host.Step(2);
        Assert.False(shield);
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
        hp.gameObject.AddComponent<PlayerShield>();
        Host.Step();
        // With PlayerShield added, HP is 9 after these hits and the small hit isn't marked super
        // armor.
        hp.Strike(new AttackData { Damage = 4 });
        var hit = new AttackData { Damage = 1 };
        hp.Strike(hit);
        Assert.Equal(9, hp.HPLeft);
        Assert.False(hit.SuperArmor);
    }
}
