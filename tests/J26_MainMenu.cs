/*
 * Tests the main menu: the start button loads the first stage, the extras button unlocks from a
 * saved preference, load resumes the default "anon" save, and quit asks the host to quit. Menu
 * creates the managers and event system, registers the scenes the menu may load, and activates a
 * MainMenu whose extras button starts non-interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class J26_MainMenu : GameTest
{
    static MainMenu Menu()
    {
        new GameObject("Saves", typeof(SaveManager), typeof(SceneTransitionManager), typeof(EventSystem));
        Host.RegisterScene("Title", () => { });
        Host.RegisterScene("StartingArea", () => { });
        Host.RegisterScene("Forest", () => { });
        var go = Inactive("Menu");
        var menu = go.AddComponent<MainMenu>();
        menu.extraButton = new GameObject("Extras").AddComponent<Button>();
        menu.extraButton.interactable = false;
        go.SetActive(true);
        Host.Step(1);
        return menu;
    }

    [Fact]
    public void J26_start_button_opens_the_first_stage()
    {
        var menu = Menu();
        var start = new GameObject("Start").AddComponent<Button>();
        start.onClick.AddListener(() => menu.StartGame("StartingArea"));
        // Host.Click returns false for a button that is not interactable.
        Assert.False(Host.Click(menu.extraButton));
        Assert.True(Host.Click(start));
        Host.Step(3);
        Assert.Equal("StartingArea", Host.SceneName);
    }

    [Fact]
    public void Extras_open_with_the_key_load_resumes_the_anon_slot_and_quit_quits()
    {
        var f = new SaveFile("anon");
        f.Data.stage = "Forest";
        f.Save();
        PlayerPrefs.SetInt("Extras", 0);
        var menu = Menu();
        // The preference is set to 0, yet the button becomes interactable, so the test expects the
        // key's presence alone to unlock extras.
        Assert.True(menu.extraButton.interactable);
        menu.Quit();
        Assert.True(Host.QuitRequested);
        menu.LoadGame();
        Host.Step(3);
        // LoadGame is expected to resume the "anon" save written above, whose stage is Forest.
        Assert.Equal("Forest", Host.SceneName);
    }
}
