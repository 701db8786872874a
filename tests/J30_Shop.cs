/*
 * Tests the shop. Shopkeeper fills an EquipmentList from a ShopUnlockTrack. The list shows the
 * current item from each track, most expensive first in this setup, followed by free Travel and
 * Close entries. Buying checks the held money, charges it, equips the item and saves an ownership
 * flag named after the item. Shop builds the save manager, player inventory, sheet objects and
 * shop UI, then activates the UI and steps twice. The second test checks track order and ownership
 * directly through save-file flags.
 */
using System.Collections.Generic;
using SpriteSheets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class J30_Shop : GameTest
{
    PlatformingController pc;
    PlayerInventory inv;

    /// <summary>
    /// The item name is both the label and the save flag, and each item gets a one-pixel sheet with
    /// no colour pairs so equipping has nothing to recolour.
    /// </summary>
    static Equipment Item(string name, int price = 100)
    {
        var e = ScriptableObject.CreateInstance<Equipment>();
        e.name = e.label = name;
        e.price = price;
        e.appearance = ScriptableObject.CreateInstance<CosmeticsSet>();
        e.appearance.SheetSet = Sheets();
        e.appearance.FromColors = e.appearance.ToColors = new Color[0];
        return e;
    }

    static SheetSet Sheets()
    {
        var s = ScriptableObject.CreateInstance<SheetSet>();
        s.Sheets = new List<Texture2D> { new Texture2D(1, 1) };
        return s;
    }

    static ShopUnlockTrack Track(Equipment[] socks, Equipment[] bows, Equipment[] specials)
    {
        var t = ScriptableObject.CreateInstance<ShopUnlockTrack>();
        t.Socks = socks;
        t.Bows = bows;
        t.Specials = specials;
        return t;
    }

    Shopkeeper Shop(ShopUnlockTrack track)
    {
        // SaveManager, EventSystem and ScreenShake share one object. The buy path writes the save,
        // focuses the list and shakes on failure.
        new GameObject("Saves", typeof(SaveManager), typeof(EventSystem), typeof(ScreenShake));
        SaveFile.current = new SaveFile("shop");
        pc = Player(Vector2.zero, typeof(PlayerInventory));
        var mirror = Inactive("Mirror");
        var sheets = mirror.AddComponent<SheetManager>();
        sheets.SheetMirror = mirror.AddComponent<SheetMirror>();
        sheets.SheetMirror.sheetSet = Sheets();
        sheets.SheetAdder = mirror.AddComponent<SheetAdder>();
        inv = pc.GetComponent<PlayerInventory>();
        inv.SheetManager = sheets;
        var go = Inactive("Shop");
        var ui = go.AddComponent<ShopUI>();
        var list = ui.EquipmentList = Inactive("List").AddComponent<EquipmentList>();
        list.displayPrice = true;
        list.ButtonParent = list.transform;
        list.InfoBox = new GameObject("Info").AddComponent<EquipmentInfoBox>();
        list.InfoBox.Label = list.InfoBox.gameObject.AddComponent<TextMeshProUGUI>();
        list.EntryPrefab = Host.Prefab("Entry").AddComponent<ButtonButCooler>();
        list.EntryPrefab.gameObject.AddComponent<TextMeshProUGUI>();
        var keeper = go.AddComponent<Shopkeeper>();
        keeper.ShopUnlockTrack = track;
        // Travel and Close cost 0, and they show as " Travel" and " Close" with nothing before the
        // space where a price would be.
        keeper.Travel = Item("Travel", 0);
        keeper.Close = Item("Close", 0);
        go.SetActive(true);
        Host.Step(2);
        return keeper;
    }

    static string Text(ButtonButCooler b) => b.GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void J30_buying_equips_and_charges_and_short_money_only_shakes()
    {
        var socks = Item("Red socks");
        var bow = Item("Bow", 120);
        // With no specials, the list shows the bow (track order: specials, bows, socks) before the
        // socks.
        var keeper = Shop(Track(new[] { socks }, new[] { bow }, new Equipment[0]));
        MoneyCounter.Held = 150;
        keeper.StartShopping();
        Host.Step(10);
        var list = Object.FindObjectOfType<EquipmentList>();
        Assert.Equal(new[] { "$120 Bow", "$100 Red socks", " Travel", " Close" }, System.Array.ConvertAll(list.Buttons, Text));
        Assert.Equal("Bow", list.InfoBox.Label.text);
        // Opening the shop keeps the player disabled for a long time. Close below sets it to 0.25.
        Assert.True(pc.Disable > 100);
        UnityEngine.UI.Button Entry(int i) => Object.FindObjectOfType<EquipmentList>().Buttons[i];
        Host.Click(Entry(1));
        // 150 − 100 for the socks leaves 50, and the purchase equips them in the legs slot and
        // saves both the flag and the legs field.
        Assert.Equal(50, MoneyCounter.Held);
        Assert.Same(socks, inv.Legs);
        Assert.True(SaveFile.Load("shop").HasFlag("Red socks"));
        Assert.Equal("Red socks", SaveFile.Load("shop").Data.legs);
        Assert.Equal("(sold) Red socks", Text(list.Buttons[1]));
        Host.Click(Entry(1));
        // Clicking the sold socks again costs nothing. The bow costs 120, more than the 50 held,
        // so it is neither bought nor owned, only the screen shakes.
        Host.Click(Entry(0));
        Host.Step(1);
        Assert.Equal(50, MoneyCounter.Held);
        Assert.DoesNotContain(bow, inv.Owned);
        Assert.True(ScreenShake.Instance.Trauma > 1);
        // Entry 3 is Close, which hides the list.
        Host.Click(Entry(3));
        Assert.False(list.gameObject.activeSelf);
        Assert.Equal(0.25f, pc.Disable);
        Assert.Empty(Host.Exceptions);
        // MoneyCounter.Held is static, so it is cleared for later tests.
        MoneyCounter.Held = 0;
    }

    [Fact]
    public void Each_track_offers_its_first_unowned_item_specials_first()
    {
        var s1 = Item("S1");
        var s2 = Item("S2");
        var b1 = Item("B1");
        var tackle = Item("Tackle");
        var track = Track(new[] { s1, s2 }, new[] { b1 }, new[] { tackle });
        Shop(track);
        // One item per track, in the order specials, bows, socks, each the first entry without its
        // save flag.
        Assert.Equal(new[] { tackle, b1, s1 }, track.GetCurrentlyAvailable());
        SaveFile.current.SetFlag("S1", true);
        SaveFile.current.SetFlag("B1", true);
        // With S1 and B1 owned, socks move on to S2 and the used-up bows track adds nothing.
        Assert.Equal(new[] { tackle, s2 }, track.GetCurrentlyAvailable());
        SaveFile.current.SetFlag("S2", true);
        SaveFile.current.SetFlag("Tackle", true);
        Assert.Empty(track.GetCurrentlyAvailable());
    }
}
