/*
 * Tests recolouring of the player's sprite sheet. A wardrobe puts owned equipment on and takes it
 * off. SheetPainter.Paint swaps colours in place, and PalettePicker applies the saved palette and
 * chooses portraits. Rig builds an inactive player: the body's sheet is [A, clear], and a child
 * "Sheet" object holds the painter, picker, a SpriteRenderer and a mirror whose output the Pixels
 * helper reads. Callers activate the player once they have configured it.
 */
using System.Collections.Generic;
using SpriteSheets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class J31_Wardrobe : GameTest
{
    /// <summary>
    /// A red, B green, C blue and D yellow, all opaque. E is cyan at half alpha, used to check that
    /// alpha is kept.
    /// </summary>
    static readonly Color A = new Color(1, 0, 0, 1), B = new Color(0, 1, 0, 1), C = new Color(0, 0, 1, 1), D = new Color(1, 1, 0, 1), E = new Color(0, 1, 1, 0.5f);
    PlayerInventory inv;
    SpriteRenderer shown;

    /// <summary>
    /// A one-row texture, one pixel per colour, wrapped as the only sheet in a SheetSet.
    /// </summary>
    static SheetSet Sheets(params Color[] px)
    {
        var t = new Texture2D(px.Length, 1);
        t.SetPixels(px);
        var s = ScriptableObject.CreateInstance<SheetSet>();
        s.Sheets = new List<Texture2D> { t };
        return s;
    }

    /// <summary>
    /// Reads the composed sheet the mirror produced, not the body texture.
    /// </summary>
    Color[] Pixels() => shown.sprite.texture.GetPixels();

    PalettePicker Rig(params Equipment[] catalogue)
    {
        var go = Inactive("Player");
        var body = go.AddComponent<SpriteRenderer>();
        var target = go.AddComponent<SheetRefference>();
        target.SheetSet = Sheets(A, Color.clear);
        body.sprite = Sprite.Create(target.SheetSet.Sheets[0], new Rect(0, 0, 2, 1), Vector2.zero);
        inv = go.AddComponent<PlayerInventory>();
        inv.EquipmentCatalogue = new List<Equipment>(catalogue);
        var sheet = new GameObject("Sheet", typeof(SheetPainter));
        sheet.transform.SetParent(go.transform);
        var picker = sheet.AddComponent<PalettePicker>();
        shown = sheet.AddComponent<SpriteRenderer>();
        var mirror = sheet.AddComponent<SheetMirror>();
        mirror.Target = target;
        var sheets = inv.SheetManager = go.AddComponent<SheetManager>();
        sheets.SheetMirror = mirror;
        sheets.SheetAdder = sheet.AddComponent<SheetAdder>();
        return picker;
    }

    [Fact]
    public void J31_wardrobe_puts_owned_socks_on_recoloured_and_takes_them_off_for_good()
    {
        var socks = ScriptableObject.CreateInstance<Equipment>();
        socks.name = "Red socks";
        socks.appearance = ScriptableObject.CreateInstance<CosmeticsSet>();
        // Sock pixel 1 is E, mapped to C. Pixel 0 is clear and leaves the body pixel showing.
        socks.appearance.SheetSet = Sheets(Color.clear, E);
        socks.appearance.FromColors = new[] { E };
        socks.appearance.ToColors = new[] { C };
        SaveFile.current = new SaveFile("w");
        SaveFile.current.SetFlag("Red socks", true);
        new GameObject("Events", typeof(EventSystem));
        // Rig returns the picker on the child object, so its parent is the player to activate.
        Rig(socks).transform.parent.gameObject.SetActive(true);
        Host.Step(2);
        // Not yet equipped, so the body's transparent pixel 1 shows through.
        Assert.Equal(Color.clear, Pixels()[1]);
        var go = Inactive("Wardrobe");
        var ui = go.AddComponent<UIWardrobe>();
        ui.inventory = inv;
        ui.List = go.transform;
        ui.EquippedColor = Color.gray;
        ui.ButtonPrefab = Host.Prefab("Entry");
        ui.ButtonPrefab.AddComponent<Button>();
        ui.ButtonPrefab.AddComponent<EquipmentInfoBox>().Label = ui.ButtonPrefab.AddComponent<TextMeshProUGUI>();
        go.SetActive(true);
        Host.Click(go.GetComponentInChildren<Button>());
        Host.Step(1);
        // E becomes C with E's alpha kept: (0, 0, 1, 0.5).
        Assert.Equal(new Color(0, 0, 1, 0.5f), Pixels()[1]);
        Assert.Equal(Color.gray, go.GetComponentInChildren<TextMeshProUGUI>().color);
        Assert.Equal("Red socks", SaveFile.Load("w").Data.legs);
        // A second click on the same entry unequips. The pixel, the saved legs field and the label
        // colour all go back.
        Host.Click(go.GetComponentInChildren<Button>());
        Host.Step(1);
        Assert.Equal(Color.clear, Pixels()[1]);
        Assert.Equal("", SaveFile.Load("w").Data.legs);
        Assert.Equal(Color.white, go.GetComponentInChildren<TextMeshProUGUI>().color);
    }

    [Fact]
    public void Painter_swaps_groups_in_order_keeps_alpha_and_skips_mismatched_palettes()
    {
        var px = new[] { A, B, C, E };
        // From has two colours and to has one, so the lengths do not match and the pixels stay
        // unchanged.
        SheetPainter.Paint(px, new[] { A, B }, new[] { C });
        Assert.Equal(new[] { A, B, C, E }, px);
        SheetPainter.Paint(px, new[] { A, B, C }, new[] { B, D, Color.clear });
        // Swaps run in order on the already-changed array: A→B, then B→D turns both of the first
        // two into D, and C→clear keeps C's alpha of 1 and gives black. E matches nothing.
        Assert.Equal(new[] { D, D, Color.black, E }, px);
        SheetPainter.Paint(px, new[] { D, D, E, E }, new[] { A, B, C, B });
        // D→A first turns both Ds into A, so the later D→B finds none. E→C keeps E's 0.5 alpha,
        // and black matches nothing.
        Assert.Equal(new[] { A, A, Color.black, new Color(0, 0, 1, 0.5f) }, px);
    }

    [Fact]
    public void Save_colour_picks_the_palette_and_the_portraits()
    {
        new GameObject("Saves", typeof(SaveManager));
        SaveFile.current = new SaveFile("p");
        // The static Current and the save's colour both pick palette 1. Index 0 is null.
        PalettePicker.Current = SaveFile.current.Data.color = 1;
        var picker = Rig();
        var go = inv.gameObject;
        picker.BaseColors = new[] { A, B, C, D, E };
        var four = ScriptableObject.CreateInstance<PaletteSwap>();
        four.toColors = new[] { C, C, C, C };
        picker.Palettes = new[] { null, four };
        var hud = go.AddComponent<HealthDisplay>();
        // The display is disabled so only the portrait switcher writes the sprites checked below.
        hud.enabled = false;
        hud.Portrait = go.AddComponent<Image>();
        hud.HealthSprites = new Sprite[3];
        var sprites = new Sprite[4];
        for (int i = 0; i < 4; i++) sprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        var portraits = go.AddComponent<FillyPortraitSwitcher>();
        portraits.File2 = sprites;
        go.SetActive(true);
        Host.Step(2);
        // The sheet's A pixel becomes C under palette 1, and the transparent pixel stays clear.
        Assert.Equal(new[] { C, Color.clear }, Pixels());
        Assert.Same(sprites[0], hud.Portrait.sprite);
        Assert.Same(sprites[3], hud.KOSprite);
        Assert.Same(sprites[2], hud.HealthSprites[0]);
        // Current is static, so it is reset for other tests.
        PalettePicker.Current = -1;
    }
}
