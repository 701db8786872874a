/*
 * Checks money and the experience levels it drives: pickups raise the held total, and the HUD
 * counter counts toward it in steps. Level thresholds hand out bonus health, attack power, block
 * strength and max mana, and each level up also heals. Level clears the static money total before
 * every test, and Hud builds a text component that is only activated once the test has wired it.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class J06_MoneyAndExperience : GameTest
{
    PlatformingController Level()
    {
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
        MoneyCounter.Held = 0;
        Floor(60);
        AddFloatingNumbers();
        new GameObject("Listener", typeof(AudioListener));
        var pc = Player(new Vector2(0, 0.5f), typeof(AttackController), typeof(Mana));
        AddResetManager(pc);
        return pc;
    }

    static T Hud<T>() where T : Component
    {
        var go = Inactive(typeof(T).Name);
        var c = go.AddComponent<T>();
        // The Text member is set by name before the object is activated.
        Set(c, "Text", go.AddComponent<TextMeshProUGUI>());
        return c;
    }

    [Fact]
    public void J06_coins_and_a_bag_fill_the_counter_and_raise_the_level()
    {
        var pc = Level();
        var levels = new GameObject("Levels").AddComponent<ExperienceLevelManager>();
        var counter = Hud<MoneyCounter>();
        var display = Hud<ExperienceDisplay>();
        display.MoneyCounter = counter;
        counter.gameObject.SetActive(true);
        display.gameObject.SetActive(true);
        Block("Bag", new Vector2(3, 0.5f), Vector2.one, "Pickups", true).AddComponent<MoneyBag>();
        var coin = Inactive("Coin", new Vector3(6, 3), "Pickups");
        coin.AddComponent<BoxCollider2D>().isTrigger = true;
        coin.AddComponent<Coin>();
        coin.SetActive(true);
        // After 1.5 seconds the airborne coin is still there; it is only taken once the player
        // walks over it.
        Host.Run(1.5f);
        Assert.True(coin);
        Hold(pc, Vector2.right, 150);
        Host.Run(3);
        Assert.False(coin);
        // The bag and the coin together make 101, shown as "101 gold" and "101", which is level 2
        // with 2 bonus health.
        Assert.Equal(101, MoneyCounter.Held);
        Assert.Equal("101 gold", counter.Text.text);
        Assert.Equal("101", display.Text.text);
        Assert.Equal(2, levels.CurrentLevel);
        Assert.Equal(2, pc.GetComponent<Health>().bonusHealth);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Level_thresholds_give_health_strength_block_and_mana_in_turn()
    {
        var pc = Level();
        var hp = pc.GetComponent<Health>();
        var ac = pc.GetComponent<AttackController>();
        var mana = pc.GetComponent<Mana>();
        var levels = new GameObject("Levels").AddComponent<ExperienceLevelManager>();
        Host.Step(2);
        // Starting 20 HP down shows that each level up heals 8: 20, 12, 4, then 0.
        hp.Loss = 20;
        void Expect(int held, int level, int bonus, float power, int block, int max, int loss)
        {
            MoneyCounter.Held = held;
            Host.Step();
            Assert.Equal(level, levels.CurrentLevel);
            Assert.Equal(bonus, hp.bonusHealth);
            Assert.Equal(power, ac.AttackPower);
            Assert.Equal(block, ac.BlockStrength);
            Assert.Equal(max, mana.Max);
            Assert.Equal(loss, hp.Loss);
        }
        // Level 2 starts at 45, 3 at 178 (attack power 2.5), 4 at 400 (block 5) and 5 at 712
        // (bonus health 4); each level adds 2 to max mana, starting from 37.
        Expect(44, 1, 0, 2, 4, 37, 20);
        Expect(45, 2, 2, 2, 4, 39, 12);
        Expect(177, 2, 2, 2, 4, 39, 12);
        Expect(178, 3, 2, 2.5f, 4, 41, 4);
        Expect(400, 4, 2, 2.5f, 5, 43, 0);
        Expect(712, 5, 4, 2.5f, 5, 45, 0);
        // Dropping back to 0 lowers the level and its bonuses but doesn't take HP.
        Expect(0, 1, 0, 2, 4, 37, 0);
        Difficulty.DifficultyLevel = Difficulty.Level.brutal;
        // On brutal, level 3 gives no bonus health.
        Expect(178, 3, 0, 2.5f, 4, 41, 0);
        Difficulty.DifficultyLevel = Difficulty.Level.easy;
    }

    [Fact]
    public void Counter_steps_a_third_of_the_gap_then_single_coins_both_ways()
    {
        Level();
        var counter = Hud<MoneyCounter>();
        counter.gameObject.SetActive(true);
        Host.Step();
        MoneyCounter.Held = 30;
        int last = 0, steps = 0;
        // Frames where the counter didn't move are skipped.
        for (int i = 0; i < 200 && counter.DisplayedMoneyCount != 30; i++)
        {
            Host.Step();
            if (counter.DisplayedMoneyCount == last) continue;
            // From 0 to 30 the counter first shows 10, then adds a third of the gap while the gap
            // is over 3, else 1: 16, 20, 23, 25, 26, 27, 28, 29, 30.
            Assert.Equal(steps++ == 0 ? 10 : last + ((30 - last) > 3 ? (30 - last) / 3 : 1), counter.DisplayedMoneyCount);
            last = counter.DisplayedMoneyCount;
        }
        Assert.Equal("30 gold", counter.Text.text);
        // Going down to 28 also ends on the exact total within a second.
        MoneyCounter.Held = 28;
        Host.Run(1);
        Assert.Equal("28 gold", counter.Text.text);
    }
}
