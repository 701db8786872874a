/*
 * Tests the player HUD: heart bars, shield bar, portrait and money text. Body builds a Health, and
 * Hud builds a HealthDisplay whose bars are HeartDisplays. Each bar's hearts use sprites named 0
 * to 4, so Shown can read the bar's state from the names. The tests change Loss, bonus health and
 * MoneyCounter.Held and step frames for the HUD to catch up. They also call SetScale and Setmax on
 * a bar directly.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J42_Hud : GameTest
{
    /// <summary>
    /// A sprite that carries only a name, so a test can tell which one a heart or portrait shows.
    /// </summary>
    static Sprite S(string name)
    {
        var s = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        s.name = name;
        return s;
    }

    static HeartDisplay Hearts(Transform parent)
    {
        var go = new GameObject("Hearts");
        go.transform.SetParent(parent);
        var hearts = go.AddComponent<HeartDisplay>();
        // The sprites give a heart's fill in quarters, and only one heart image is supplied; the
        // tests expect more hearts to appear as max health needs.
        hearts.Sprites = Enumerable.Range(0, 5).Select(i => S(i.ToString())).ToList();
        var first = new GameObject("Heart").AddComponent<Image>();
        first.transform.SetParent(go.transform);
        hearts.Hearts = new List<Image> { first };
        return hearts;
    }

    /// <summary>
    /// Joins the sprite names of a display's hearts, so "430" means hearts at 4, 3 and 0 quarters.
    /// </summary>
    static string Shown(HeartDisplay h) => string.Concat(h.Hearts.Select(i => i.sprite.name));

    static Health Body(int maxHP)
    {
        var go = Inactive("Body");
        go.AddComponent<SpriteRenderer>();
        var hp = go.AddComponent<Health>();
        hp.MaxHP = maxHP;
        hp.EasyMultiplier = 1;
        go.SetActive(true);
        return hp;
    }

    static HealthDisplay Hud(Health hp, int perBar, int bars)
    {
        var go = Inactive("Hud");
        var hud = go.AddComponent<HealthDisplay>();
        hud.TargetHealth = hp.gameObject;
        hud.HealthPerBar = perBar;
        hud.Healthbars = Enumerable.Range(0, bars).Select(_ => Hearts(go.transform)).ToArray();
        hud.Portrait = new GameObject("Face").AddComponent<Image>();
        hud.HealthSprites = new[] { S("low"), S("mid"), S("high") };
        return hud;
    }

    [Fact]
    public void J42_hearts_shield_portrait_and_money_follow_the_player()
    {
        new GameObject("Ears").AddComponent<AudioListener>();
        var hp = Body(12);
        var hud = Hud(hp, 12, 1);
        var go = hud.gameObject;
        hud._shieldbar = Hearts(go.transform);
        hud.HealthySprite = S("fine");
        hud.KOSprite = S("ko");
        MoneyCounter.Held = 30;
        var money = go.AddComponent<ExperienceDisplay>();
        money.Text = go.AddComponent<TextMeshProUGUI>();
        money.MoneyCounter = go.AddComponent<MoneyCounter>();
        go.SetActive(true);
        Host.Step(2);
        // Twelve HP in a 12-per-bar HUD shows three full hearts, with the healthy portrait and the
        // shield bar hidden.
        Assert.Equal("444", Shown(hud.Healthbars[0]));
        Assert.Equal("fine", hud.Portrait.sprite.name);
        Assert.False(hud._shieldbar.gameObject.activeSelf);
        MoneyCounter.Held = 45;
        hp.Loss = 5;
        hp.bonusHealthLeft = 1;
        Host.Run(2);
        // Losing 5 leaves 7, shown as 4 + 3 + 0 quarters; the portrait turns to mid, and one point
        // of bonus health shows the shield bar.
        Assert.Equal("430", Shown(hud.Healthbars[0]));
        Assert.Equal("mid", hud.Portrait.sprite.name);
        Assert.True(hud._shieldbar.gameObject.activeSelf);
        Assert.Equal("1", Shown(hud._shieldbar));
        hp.Loss = 12;
        Host.Step(1);
        // At zero health every heart is empty and the KO portrait shows; the money text has
        // followed MoneyCounter.Held to 45.
        Assert.Equal("000", Shown(hud.Healthbars[0]));
        Assert.Equal("ko", hud.Portrait.sprite.name);
        Assert.Equal("45", money.Text.text);
        MoneyCounter.Held = 0;
    }

    [Fact]
    public void Health_splits_over_bars_and_heart_count_follows_max()
    {
        var hp = Body(16);
        var hud = Hud(hp, 8, 2);
        hud.gameObject.SetActive(true);
        hp.Loss = 6;
        Host.Step(2);
        // Losing 6 of 16 leaves 10: the first 8-point bar is full (44) and the second holds 2
        // (20).
        Assert.Equal("44", Shown(hud.Healthbars[0]));
        Assert.Equal("20", Shown(hud.Healthbars[1]));
        hp.Loss = 11;
        Host.Step(1);
        // Losing 11 leaves 5: 4 + 1 in the first bar and nothing in the second.
        Assert.Equal("41", Shown(hud.Healthbars[0]));
        Assert.Equal("00", Shown(hud.Healthbars[1]));

        var bar = hud.Healthbars[0];
        // SetScale takes current and max; 9 of 10 needs three hearts, 4 + 4 + 1.
        bar.SetScale(9, 10);
        Assert.Equal("441", Shown(bar));
        // Setmax(4) trims the bar to one heart.
        bar.Setmax(4);
        Assert.Equal("4", Shown(bar));
        // Negative health shows as an empty heart.
        bar.SetScale(-3, 0);
        Assert.Equal("0", Shown(bar));
        bar.SetScale(6, 8);
        // 6 of 8 grows the bar back to two hearts, 4 + 2.
        Assert.Equal("42", Shown(bar));
    }
}
