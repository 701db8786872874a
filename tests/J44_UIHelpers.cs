/*
 * Tests the menu helpers and the UI followers. The first test builds a menu of button rows and
 * checks what the components do when it opens. FocusOnEnable selects a button,
 * NavigationGroupVertical wires up the navigation, ToggleActive flips a panel and SupressMenu
 * keeps the map off. The second test moves anchors and a world object and checks where UIFollowUI
 * and UIFollowWorld place their objects. It also checks how they clamp at the edges of a screen
 * scaled from a 960 by 540 reference.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class J44_UIHelpers : GameTest
{
    /// <summary>
    /// Adds a component on a new object under a parent; a null parent leaves the object at the
    /// root.
    /// </summary>
    static T Ui<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    [Fact]
    public void J44_gamepad_menu_focuses_navigates_and_toggles_panels()
    {
        new GameObject("Events").AddComponent<EventSystem>();
        var input = Player(Vector2.zero).GetComponent<PlayerInput>();
        Host.Perform(input, "Jump", default, true);
        var menu = Inactive("Menu");
        var options = Inactive("Options");
        var map = new GameObject("Map");
        menu.AddComponent<SupressMenu>().SupressThis = map;
        var top = Ui<Button>("Back", null);
        // The group wires navigation for the rows under the menu, and OnSelectUp is where the top
        // row points up.
        menu.AddComponent<NavigationGroupVertical>().OnSelectUp = top;
        var rows = new Transform[3];
        for (int i = 0; i < 3; i++) rows[i] = new GameObject("Row" + i).transform;
        foreach (var r in rows) r.SetParent(menu.transform);
        var a = Ui<Button>("A", rows[0]);
        var b = Ui<Button>("B", rows[0]);
        // A non-interactable button in the second row, which navigation is expected to skip.
        Ui<Button>("Off", rows[1]).interactable = false;
        var c = Ui<Button>("C", rows[1]);
        a.gameObject.AddComponent<FocusOnEnable>();
        b.gameObject.AddComponent<ToggleActive>().target = options;
        menu.SetActive(true);
        Host.Step(1);
        // FocusOnEnable has selected A as the menu woke.
        Assert.Equal(a.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(top, a.navigation.selectOnUp);
        // B's down goes to C, past the disabled button; C's up goes back to A, the first in the
        // row above; the last row has no down.
        Assert.Equal(c, b.navigation.selectOnDown);
        Assert.Equal(a, c.navigation.selectOnUp);
        Assert.Equal(b, a.navigation.selectOnRight);
        Assert.Null(c.navigation.selectOnDown);
        // ToggleActive flips the options panel on each click.
        Host.Click(b);
        Assert.True(options.activeSelf);
        Host.Click(b);
        Assert.False(options.activeSelf);
        map.SetActive(true);
        Host.Step(1);
        // While the menu is up, SupressMenu switches the map off again.
        Assert.False(map.activeSelf);
        Host.Select(null);
        Host.Step(1);
        // With the selection cleared, focus returns to A.
        Assert.Equal(a.gameObject, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void Followers_stay_inside_the_scaled_screen_edges()
    {
        var canvas = new GameObject("Canvas").AddComponent<CanvasScaler>();
        canvas.referenceResolution = new Vector2(960, 540);
        var anchor = new GameObject("Anchor").transform;
        var go = Inactive("Prompt");
        go.transform.SetParent(canvas.transform);
        ((RectTransform)go.AddComponent<RectTransform>()).sizeDelta = new Vector2(100, 50);
        var ui = go.AddComponent<UIFollowUI>();
        ui.uiObject = anchor;
        ui.offset = new Vector2(10, 5);
        go.SetActive(true);
        anchor.position = new Vector3(500, 500);
        Host.Step(1);
        // The offset (10, 5) lands as (20, 10), twice its size in reference units.
        Assert.Equal(new Vector3(520, 510), go.transform.position);
        anchor.position = new Vector3(-50, -50);
        Host.Step(1);
        // Near the low corner the prompt is held at (120, 70), so the 100 by 50 box stays on
        // screen.
        Assert.Equal(new Vector3(120, 70), go.transform.position);
        anchor.position = new Vector3(3000, 3000);
        Host.Step(1);
        // Near the high corner it is held at (1800, 1010), the same 120 and 70 from the far edges
        // of a 1920 by 1080 screen.
        Assert.Equal(new Vector3(1800, 1010), go.transform.position);

        new GameObject("Cam").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        var bubble = Inactive("Bubble");
        bubble.transform.SetParent(canvas.transform);
        bubble.AddComponent<RectTransform>();
        var w = bubble.AddComponent<UIFollowWorld>();
        w.worldObject = new GameObject("Npc").transform;
        w.worldObject.position = new Vector3(0, 1);
        w.offset = new Vector2(0, 30);
        bubble.SetActive(true);
        Host.Step(1);
        // The camera projects the object at (0, 1) to screen x 960, the middle of the screen, and
        // the offset adds to its height.
        Assert.Equal(new Vector3(960, 678), bubble.transform.position);
        Object.Destroy(w.worldObject.gameObject);
        w.worldPosition = new Vector3(0, -50);
        // Destroy takes effect at the end of the frame; once the object is gone, worldPosition is
        // followed instead.
        Host.Step(2);
        // A point far below the view is held at y 20, near the bottom edge.
        Assert.Equal(new Vector3(960, 20), bubble.transform.position);
    }
}
