/*
 * Tests the fast-travel map. Opening it marks the current stage's point and scrolls the map image.
 * Selecting a point moves the marker and scrolls, hovering moves only the marker, and travelling
 * or pausing closes the map. Map registers four scenes, each with a "goony" entrance, loads the
 * starting scene, spawns the player, and places Forest and Caves points under the image at the
 * given x, with anchors at 0 and 16.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class J33_FastTravel : GameTest
{
    PlatformingController pc;

    MapUI Map(string scene, float cavesX)
    {
        new GameObject("Manager", typeof(SceneTransitionManager), typeof(EventSystem));
        // Every registered scene makes an entrance named "goony", so StartTransition to any of
        // them finds its target.
        foreach (var s in new[] { "Title", "Forest", "Caves", "Town" }) Host.RegisterScene(s, () => new GameObject("Door", typeof(Entrance)).GetComponent<Entrance>().EntranceName = "goony");
        SceneTransitionManager.Instance.StartTransition(scene, "goony");
        Host.Step(2);
        pc = Player(Vector2.zero);
        var go = Inactive("Map");
        var map = go.AddComponent<MapUI>();
        map.MapImage = new GameObject("Image").AddComponent<Image>();
        map.MapImage.transform.SetParent(go.transform);
        foreach (var (name, x) in new[] { ("Forest", 2f), ("Caves", cavesX) })
        {
            var b = new GameObject(name, typeof(Button), typeof(SelectEvent));
            b.transform.SetParent(map.MapImage.transform);
            b.transform.position = new Vector3(x, 0);
        }
        map.Filly = new GameObject("Filly").transform;
        map.LeftAnchor = new GameObject("Left").transform;
        map.RightAnchor = new GameObject("Right").transform;
        map.RightAnchor.position = new Vector3(16, 0);
        return map;
    }

    static GameObject Point(MapUI map, int i) => map.MapImage.transform.GetChild(i).gameObject;

    [Fact]
    public void J33_map_opens_at_this_stage_and_travels_to_the_chosen_one()
    {
        var map = Map("Caves", 10);
        map.Open();
        Assert.Equal(10, map.Filly.position.x);
        Assert.Equal(-6, map.MapImage.transform.position.x);
        Assert.Equal("Caves", EventSystem.current.currentSelectedGameObject.name);
        // An open map keeps the player disabled at 1000. Closing sets it to −1.
        Assert.Equal(1000, pc.Disable);
        Host.Step(1);
        Host.Select(Point(map, 0));
        // −4 is Forest's position (local 2) while the image was still at −6, so the marker takes
        // the point's position before the image scrolls to 2.
        Assert.Equal(-4, map.Filly.position.x);
        Assert.Equal(2, map.MapImage.transform.position.x);
        Host.Hover(Point(map, 1));
        // Hover puts the marker on Caves at 2 + 10 = 12 but leaves the scroll as it was.
        Assert.Equal(12, map.Filly.position.x);
        Assert.Equal(2, map.MapImage.transform.position.x);
        map.Travel("Forest");
        Assert.False(map.gameObject.activeSelf);
        Assert.Equal(-1, pc.Disable);
        Host.Step(3);
        Assert.Equal("Forest", Host.SceneName);
        // Travel hides the map at once. The scene change completes over the next steps.
        Assert.Equal("Forest", SceneTransitionManager.Instance.activeScene);
    }

    [Fact]
    public void Stage_without_a_point_starts_at_the_first_the_scroll_is_clamped_and_pause_closes()
    {
        var map = Map("Town", 40);
        map.Open();
        // Town has no point, so the first point, Forest, is selected.
        Assert.Equal("Forest", EventSystem.current.currentSelectedGameObject.name);
        Host.Step(1);
        Host.Select(Point(map, 1));
        // Caves at local 40 would scroll far left, and the clamp stops the image at −8.
        Assert.Equal(-8, map.MapImage.transform.position.x);
        Host.PressButton("Pause");
        Host.Step(1);
        Assert.False(map.gameObject.activeSelf);
        Assert.Equal(-1, pc.Disable);
    }
}
