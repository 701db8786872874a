/*
 * Tests the credits roll. Credits builds a CreditsRunner with three text lines, an optional
 * patreon list as a TextAsset and a CameraRoot, then wakes it. Roll steps the frames and records
 * each text once, the first time its line sits at local x 0. The tests cover the order of names,
 * the parser's random order, a missing list and AutoTranslate's scroll speed-up.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class J39_Credits : GameTest
{
    static CreditsRunner Credits(string patreons)
    {
        new GameObject("CameraRoot").AddComponent<CameraRoot>();
        var go = Inactive("Credits");
        var credits = go.AddComponent<CreditsRunner>();
        credits.Texts = new TextMeshPro[3];
        for (int i = 0; i < 3; i++) credits.Texts[i] = new GameObject("Line" + i).AddComponent<TextMeshPro>();
        credits.Patreons = patreons == null ? null : new TextAsset(patreons);
        credits.TextColor = Color.white;
        go.SetActive(true);
        return credits;
    }

    static List<string> Roll(CreditsRunner credits, float seconds)
    {
        var shown = new List<string>();
        // Steps seconds * 60 frames, so a 30-second roll is 1800 steps.
        for (int f = 0; f < seconds * 60; f++)
        {
            Host.Step(1);
            foreach (var t in credits.Texts)
                if (t && t.transform.localPosition.x == 0 && !shown.Contains(t.text)) shown.Add(t.text);
        }
        return shown;
    }

    [Fact]
    public void J39_credits_roll_developers_then_sorted_patreons()
    {
        // The list has padding and CRLF line ends; the expected roll shows the names trimmed and
        // sorted after the two headers and five developer entries.
        var credits = Credits("  Zed \r\nAmy\r\nBob");
        var shown = Roll(credits, 30);
        Assert.Equal(new[] { "Created by", "Coral Lantern", "Violet Harbor", "Tin Whistle", "Maple Comet", "Quiet Meadow",
            "A Special thanks to all of our Patreons!", "Amy", "Bob", "Zed" }, shown);
        Assert.All(credits.Texts, t => Assert.Equal(CameraRoot.Root, t.transform.parent));
        Assert.All(credits.Texts, t => Assert.Equal(Color.clear, t.color));
        // Deactivating the runner is expected to destroy its lines, and Unity's == null is true
        // for destroyed objects.
        credits.gameObject.SetActive(false);
        Host.Step(1);
        Assert.All(credits.Texts, t => Assert.True(t == null));
    }

    [Fact]
    public void Random_order_puts_each_name_first_about_as_often()
    {
        // With three names, each should come first about 100 times in 300 runs; 70 to 130 leaves
        // room for chance.
        int first = 0;
        for (int i = 0; i < 300; i++)
            if (new CreditsParser(new TextAsset("A\nB\nC")).GetRandom().First() == "C") first++;
        Assert.InRange(first, 70, 130);
    }

    [Fact]
    public void Broken_patreon_list_still_rolls_developers_and_keys_speed_up_the_scroll()
    {
        // With no patreon list, only the seven entries before the patreon names roll.
        var shown = Roll(Credits(null), 20);
        Assert.Equal(7, shown.Count);
        var scroll = new GameObject("Scroll").AddComponent<AutoTranslate>();
        scroll.vector = Vector2.up;
        Host.Run(1);
        // AutoTranslate moves by its vector each second, so it is at 1 unit after one second.
        Assert.Equal(1, scroll.transform.position.y, 2);
        Host.PressKey(KeyCode.Space, true);
        Host.Run(1);
        // With Space held, the next second adds 5 units, five times the unheld rate.
        Assert.Equal(6, scroll.transform.position.y, 1);
    }
}
