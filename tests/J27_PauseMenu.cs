/*
 * Tests the pause menu: the Pause button stops time and shows the background, pressing it again
 * resumes, and quit returns to the Title scene with game speed back to 1. Pause first loads a
 * "Level" scene so quitting has a scene to leave, then builds the menu with its background,
 * default selection and quit button. A second test checks that a Steam overlay callback opens the
 * menu only while the component is enabled.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class J27_PauseMenu : GameTest
{
    static PauseMenu Pause()
    {
        Host.RegisterScene("Title", () => { });
        Host.RegisterScene("Level", () => { });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
        Host.Step(1);
        new GameObject("Events", typeof(EventSystem));
        var go = Inactive("Pause");
        var pause = go.AddComponent<PauseMenu>();
        pause.Background = Inactive("Background");
        pause.DefaultSelection = new GameObject("Resume").AddComponent<Button>();
        pause._quitButton = new GameObject("Quit").AddComponent<Button>();
        go.SetActive(true);
        Host.Step(1);
        return pause;
    }

    [Fact]
    public void J27_pause_key_stops_time_and_quit_returns_to_the_title()
    {
        var pause = Pause();
        int paused = 0;
        pause.OnPause.AddListener(() => paused++);
        Host.PressButton("Pause");
        Host.Step(2);
        Assert.True(pause.Background.activeSelf);
        // Opening the menu sets timeScale to 0, fires OnPause once and selects the default button.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, paused);
        Assert.Same(pause.DefaultSelection.gameObject, EventSystem.current.currentSelectedGameObject);
        Host.Run(2);
        // Time must stay stopped while the game is paused, however long the host runs.
        Assert.Equal(0, Time.timeScale);
        Host.PressButton("Pause");
        Host.Step(2);
        Assert.False(pause.Background.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Host.PressButton("Pause");
        Host.Step(2);
        Host.Click(pause._quitButton);
        Host.Step(1);
        Assert.Equal("Title", Host.SceneName);
        // Quitting from pause must restore game speed to 1 as well as load Title.
        Assert.Equal(1, ScreenFreeze.GameSpeed);
    }

    [Fact]
    public void Steam_overlay_opens_the_pause_until_it_is_disabled()
    {
        var pause = Pause();
        // m_bActive = 1 reports the overlay as opened.
        var overlay = new GameOverlayActivated_t { m_bActive = 1 };
        Host.FireSteamCallback(overlay);
        Assert.True(pause.Background.activeSelf);
        pause.Close();
        pause.enabled = false;
        Host.FireSteamCallback(overlay);
        // With the component disabled the same callback must not reopen the menu.
        Assert.False(pause.Background.activeSelf);
    }
}
