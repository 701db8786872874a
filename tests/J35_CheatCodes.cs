/*
 * Tests typed cheat codes. Host.PressKey and one step per key feed CheatCodes and KonamiCode. Each
 * code watches its own sequence and starts over on a wrong key. Type(string) turns each character
 * into the KeyCode of the same name, so it works only for letters and other single-character enum
 * names.
 */
using System;
using TMPro;
using UnityEngine;
using Xunit;

public class J35_CheatCodes : GameTest
{
    /// <summary>
    /// Eight arrow presses with no letter keys after them.
    /// </summary>
    static readonly KeyCode[] Konami = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow,
        KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

    static void Type(params KeyCode[] keys)
    {
        foreach (var k in keys)
        {
            Host.PressKey(k);
            Host.Step(1);
        }
    }

    static void Type(string keys)
    {
        foreach (var c in keys) Type((KeyCode)Enum.Parse(typeof(KeyCode), c.ToString()));
    }

    [Fact]
    public void J35_typed_codes_heal_and_shield_the_player_and_konami_fires()
    {
        var hp = Player(Vector2.zero).GetComponent<Health>();
        new GameObject("Cheats").AddComponent<CheatCodes>();
        var konami = new GameObject("Konami").AddComponent<KonamiCode>();
        int codes = 0;
        konami.OnCode.AddListener(() => codes++);
        Host.Step(2);
        // Leaves the player 3 short of full health before the heal code.
        hp.Loss = hp.MaxHP - 3;
        Type("HELTH");
        Assert.Equal(hp.MaxHP, hp.HPLeft);
        // The code fills health to the maximum and adds 20 bonus health.
        Assert.Equal(20, hp.BonusHealthLeft);
        Type(Konami);
        Assert.Equal(1, codes);
    }

    [Fact]
    public void Sequences_reset_on_a_wrong_key_and_each_code_acts()
    {
        Host.RegisterScene("Title", () => { });
        Host.RegisterScene("StageSelect", () => { });
        // Scene 0 is Title, the first one registered, so POXLM can be checked against it.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Host.Step(1);
        var text = new GameObject("Over").AddComponent<TextMeshProUGUI>();
        var cheats = new GameObject("Cheats").AddComponent<CheatCodes>();
        cheats.gameoverText = text;
        var konami = new GameObject("Konami").AddComponent<KonamiCode>();
        int codes = 0;
        konami.OnCode.AddListener(() => codes++);
        MoneyCounter.Held = 0;
        // X breaks MONEY, so nothing is paid.
        Type("MONXE");
        Assert.Equal(0, MoneyCounter.Held);
        Type("MONEE");
        Assert.Equal(19998, MoneyCounter.Held);
        MoneyCounter.Held = 0;
        Type("OBAMA");
        Assert.Equal("thanks obama", text.text);
        // Presses 0 to 4, then A where press 5 belongs, then 6 and 7, so the sequence never
        // completes.
        Type(Konami[..5]);
        Type(KeyCode.A);
        Type(Konami[6..]);
        Assert.Equal(0, codes);
        Type(Konami);
        // Two full sequences in a row fire twice, so the sequence resets after each success.
        Type(Konami);
        Assert.Equal(2, codes);
        Type("POXLM");
        Assert.Equal("Title", Host.SceneName);
        Type("POLM");
        Assert.Equal("StageSelect", Host.SceneName);
    }
}
