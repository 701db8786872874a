/*
 * Tests the key-item display: its children are Images named after items, and only the ones to be
 * shown stay active. Display builds the children in a fixed order, optionally with a SaveManager,
 * and starts with the given save flags. Adding parts merges a complete set into the whole item and
 * saves it. Shown lists the active image names in child order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J32_KeyItems : GameTest
{
    static KeyItemDisplay Display(bool saves, params string[] flags)
    {
        if (saves) new GameObject("Saves", typeof(SaveManager));
        SaveFile.current = new SaveFile("k");
        foreach (var f in flags) SaveFile.current.SetFlag(f, true);
        var go = Inactive("Key items");
        // Child order sets the order that Shown reports.
        foreach (var n in "Key1 Key2 Key BlueGem Crystal1 Crystal2 Crystal3 Crystal RedGem Plate1 Plate2 Plate3 Plate GreenGem Bracelet".Split())
            new GameObject(n, typeof(Image)).transform.SetParent(go.transform);
        var d = go.AddComponent<KeyItemDisplay>();
        go.SetActive(true);
        Host.Step(1);
        return d;
    }

    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so hidden items are left out.
    /// </summary>
    static string Shown(Component d) =>
        string.Join(" ", d.GetComponentsInChildren<Image>().Select(i => i.name));

    [Fact]
    public void J32_two_key_halves_merge_into_the_saved_key()
    {
        var d = Display(true);
        Assert.Equal("", Shown(d));
        d.Add("Key1");
        Assert.Equal("Key1", Shown(d));
        d.Add("Key2");
        Assert.Equal("Key", Shown(d));
        Assert.True(SaveFile.Load("k").HasFlag("Key"));
        // Merging saves the whole key and clears the flags of its halves.
        Assert.False(SaveFile.current.HasFlag("Key1"));
    }

    [Fact]
    public void Saved_parts_merge_only_when_complete_and_gems_hide_what_they_came_from()
    {
        var d = Display(true, "Crystal1", "Crystal2", "Crystal3", "Plate1", "Plate3", "Key", "BlueGem");
        // Three crystal parts merge into Crystal. Plates 1 and 3 without 2 stay separate. Key is
        // hidden by BlueGem.
        Assert.Equal("BlueGem Crystal Plate1 Plate3", Shown(d));
        Assert.True(SaveFile.current.HasFlag("Crystal"));
        Assert.False(SaveFile.current.HasFlag("Plate"));
        d.Add("Plate2");
        d.Add("RedGem");
        d.Add("GreenGem");
        Assert.Equal("BlueGem RedGem GreenGem", Shown(d));
        d.Add("Bracelet");
        // Bracelet hides all three gems.
        Assert.Equal("Bracelet", Shown(d));

        Host.Reset();
        // Without a SaveManager, even saved Key and Bracelet flags show nothing.
        Assert.Equal("", Shown(Display(false, "Key", "Bracelet")));
    }
}
