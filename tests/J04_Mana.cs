/*
 * Checks the mana pool and its heart bar: save flags raise max mana, and an upgrade pickup raises
 * and fills it and records its id in the save. Spending, refunds from taking hits, recovery, a
 * lower max and a full reset each show on the bar. Scene builds the save, the player and a ManaBar
 * with one heart image per display, plus lit and dim sprite sets indexed by fill level 0 to 4.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J04_Mana : GameTest
{
    PlatformingController pc;
    Mana mana;
    ResetManager resets;
    HeartDisplay hearts;
    List<Sprite> lit, dim;

    /// <summary>
    /// Five sprites; index n stands for a heart holding n of 4 mana.
    /// </summary>
    static List<Sprite> Sprites() =>
        Enumerable.Range(0, 5).Select(_ => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToList();

    static HeartDisplay Hearts(string name) =>
        new GameObject(name).AddComponent<HeartDisplay>();

    void Scene(params string[] flags)
    {
        Difficulty.DifficultyLevel = Difficulty.Level.medium;
        (lit, dim) = (Sprites(), Sprites());
        SaveFile.current = new SaveFile("slot");
        foreach (var flag in flags) SaveFile.current.SetFlag(flag, true);
        new GameObject("Save").AddComponent<SaveManager>();
        var fx = Inactive("FX");
        fx.AddComponent<FloatingNumbers>().prefab = NumberPrefab();
        resets = fx.AddComponent<ResetManager>();
        new GameObject("Camera").AddComponent<ScreenShake>();
        Floor(40);
        pc = Player(new Vector2(0, 0.5f), typeof(AttackController), typeof(Mana), typeof(SetPlayerMana));
        resets.Player = pc.transform;
        fx.SetActive(true);
        mana = pc.GetComponent<Mana>();
        // 16 of 16 before any flag applies.
        mana.Max = mana.Left = 16;

        var bar = new GameObject("Bar").AddComponent<ManaBar>();
        hearts = Hearts("Mana");
        hearts.Hearts = new List<Image> { new GameObject("Heart").AddComponent<Image>() };
        hearts.Sprites = lit;
        bar.manaBar = hearts.gameObject;
        bar.maxBar = Hearts("Max").gameObject;
        bar.maxBar.GetComponent<HeartDisplay>().Sprites = lit;
        bar.maxBar.GetComponent<HeartDisplay>().Hearts = new List<Image> { new GameObject("Slot").AddComponent<Image>() };
        bar.ActiveSprites = lit;
        bar.InactiveSprites = dim;
        Host.Step(2);
    }

    Sprite[] Shown => hearts.Hearts.Select(h => h.sprite).ToArray();

    [Fact]
    public void J04_save_flags_set_max_mana_and_an_upgrade_pickup_raises_and_fills_the_bar()
    {
        Scene("Mana1", "Mana3");
        // The two flags raise max to 24 and leave 16: four full hearts and two empty, one heart
        // per 4 mana.
        Assert.Equal((24, 16), (mana.Max, mana.Left));
        Assert.Equal(new[] { lit[4], lit[4], lit[4], lit[4], lit[0], lit[0] }, Shown);

        var pickup = Block("Upgrade", new Vector2(3, 0.5f), new Vector2(0.5f, 0.5f), "Pickups", true);
        pickup.AddComponent<ManaUpgradePickup>().id = "Shrine";
        Hold(pc, Vector2.right, 60);
        // Max is 25 and full: seven hearts, the last holding 1 (6 × 4 + 1).
        Assert.Equal((25, 25), (mana.Max, mana.Left));
        Assert.Equal(7, Shown.Length);
        Assert.Equal(lit[1], Shown[6]);
        Assert.False(pickup);
        // Loaded fresh from disk, so the flag was written to the save.
        Assert.True(SaveFile.Load("slot").HasFlag("Shrine"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Spending_refunds_on_hits_and_reset_move_the_bar_across_its_threshold()
    {
        Scene();
        // A spend larger than what is left fails and takes nothing, so 16 - 5 = 11 remains.
        Assert.True(mana.Spend(5));
        Assert.False(mana.Spend(20));
        Assert.Equal(11, mana.Left);
        // 11 of 16 is shown dim as 4, 4, 3, 0.
        Assert.Equal(new[] { dim[4], dim[4], dim[3], dim[0] }, Shown);

        // Taking 5 damage gives back 2 mana; at 13 the bar turns lit.
        pc.Health.Strike(new AttackData { Damage = 5, StunFrames = 10, ForceAndDirection = 1 });
        Assert.Equal(13, mana.Left);
        Assert.Equal(lit[4], Shown[0]);
        mana.Recover(50);
        Assert.Equal(16, mana.Left);
        // A lower max clamps what is left: 10 shows dim as 4, 4, 2.
        mana.SetMax(10);
        Assert.Equal(10, mana.Left);
        Assert.Equal(new[] { dim[4], dim[4], dim[2] }, Shown);

        // A full reset empties mana.
        resets.Reset();
        Assert.Equal(0, mana.Left);
        Assert.All(Shown, s => Assert.Equal(dim[0], s));
    }
}
