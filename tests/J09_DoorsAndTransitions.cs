/*
 * Checks doors, one-way doors and scene changes. A test places triggers and doors, moves the
 * player by holding or tapping input, and reads positions, facing and the fader image. For scene
 * changes, Manager creates the transition manager before the room, and Host.RegisterScene supplies
 * a builder that runs when the scene loads. Because that builder runs Room again, the player found
 * after a load is a new object and is looked up again with FindObjectOfType. SaveFile.current is
 * static, so tests that set it clear it again.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J09_DoorsAndTransitions : GameTest
{
    /// <summary>
    /// Each room has the fader, camera follow and local transition objects that transitions use.
    /// </summary>
    static PlatformingController Room(float x)
    {
        Floor(80);
        new GameObject("Fader", typeof(OverlayFader));
        new GameObject("Camera", typeof(CameraFollow));
        new GameObject("Local", typeof(LocalTransition));
        var pc = Player(new Vector2(x, 0.5f), typeof(InteractController));
        pc.push = false; // the stand-in has no layer matrix, so the push trigger would enter doorways
        pc.GetComponent<InteractController>().marker = new GameObject("Marker");
        return pc;
    }

    /// <summary>
    /// A 1 by 2 trigger block centred at y 1.1 spans y 0.1 to 2.1, so it overlaps a player standing
    /// at y 0.5.
    /// </summary>
    static T Trigger<T>(float x, string layer = "PhysicsTriggers") where T : Component =>
        Block(typeof(T).Name, new Vector2(x, 1.1f), new Vector2(1, 2), layer, true).AddComponent<T>();

    /// <summary>
    /// A named spawn point at height 0.5; the name is what a transition's entrance string selects.
    /// </summary>
    static Entrance Entrance(string name, float x, TransitionTypes type)
    {
        var e = new GameObject("Entrance " + name).AddComponent<Entrance>();
        e.transform.position = new Vector3(x, 0.5f);
        e.EntranceName = name;
        e.transition = type;
        return e;
    }

    static void Manager()
    {
        // SaveFile.current is cleared before the manager is created; a test that needs a save sets
        // one afterwards.
        SaveFile.current = null;
        new GameObject("Transitions", typeof(SceneTransitionManager));
    }

    [Fact]
    public void J09_player_takes_a_door_across_the_room_and_a_doorway_to_the_next_scene()
    {
        Manager();
        // A named slot, so the scene change can be checked in slot.json under DataPath.
        SaveFile.current = new SaveFile("slot");
        var pc = Room(2);
        var door = Trigger<InteractableDoor>(2, "Interactable");
        var exit = Trigger<InteractableDoor>(20, "Interactable");
        // The exit is expected to leave the player facing left, Forward -1.
        exit.LookOnExitDirection = -1;
        door.Destination = exit;
        var way = Trigger<SceneTransition>(14);
        way.SceneName = "Cave";
        // Entrance "2" selects the Fade entrance at x 8 in Cave, not entrance "1" at x 5.
        way.Entrance = "2";
        Host.RegisterScene("Cave", () =>
        {
            Room(0);
            Entrance("1", 5, TransitionTypes.ZipLeft);
            Entrance("2", 8, TransitionTypes.Fade);
        });
        Host.Step(2);
        Tap(pc, "Move", Vector2.up);
        // Tapping up at the door at x 2 must move the player to the exit at 20 within two seconds.
        Host.Run(2);
        Assert.Equal(20, pc.transform.position.x, 2);
        Assert.Equal(-1, pc.Forward);
        // From x 20, holding left reaches the doorway at x 14.
        Hold(pc, Vector2.left, 150);
        Host.Run(2);
        Assert.Equal("Cave", Host.SceneName);
        pc = Object.FindObjectOfType<PlatformingController>();
        Assert.Equal(8, pc.transform.position.x, 1);
        // The fader image must be disabled again once the fade finishes.
        Assert.False(Object.FindObjectOfType<OverlayFader>().GetComponent<Image>().enabled);
        Assert.Contains("Cave", File.ReadAllText(Path.Combine(DataPath, "slot.json")));
        Assert.Empty(Host.Exceptions);
        // Cleared so the static save does not carry into later tests.
        SaveFile.current = null;
    }

    [Fact]
    public void One_way_door_opens_from_its_side_unless_locked_and_closes_on_reset()
    {
        var pc = Room(0);
        var manager = AddResetManager(pc);
        var b = AddSpeechBubbler();
        // Built inactive and activated only after every field is set; the child on the Solid layer
        // is the collider that blocks the player, inside a 3-wide trigger.
        OneWayDoor Door(float x, bool locked)
        {
            var go = Inactive("Door", new Vector3(x, 1.1f));
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(3, 2);
            box.isTrigger = true;
            var block = Inactive("Block", go.transform.position, "Solid");
            block.transform.SetParent(go.transform);
            block.SetActive(true);
            var d = go.AddComponent<OneWayDoor>();
            d.blockCollider = block.AddComponent<BoxCollider2D>();
            d.SpriteRenderer = go.AddComponent<SpriteRenderer>();
            var tex = new Texture2D(1, 1);
            d.openSprites = new[] { Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.zero, 1), Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.zero, 1) };
            // Set up so the left-to-right pass opens the door, while the pass from the right at x
            // 9 leaves it closed and shows message.
            d.blockedFromRight = true;
            d.resets = true;
            d.locked = locked;
            go.SetActive(true);
            return d;
        }
        var door = Door(5, false);
        Host.Step(2);
        Hold(pc, Vector2.right, 150);
        // An open door shows the second sprite and lets the player past x 6.
        Assert.True(door.IsOpen);
        Assert.True(pc.transform.position.x > 6);
        Assert.Same(door.openSprites[1], door.SpriteRenderer.sprite);
        // With resets set, Reset returns the door to closed and the first sprite.
        manager.Reset();
        Host.Run(1);
        Assert.True(door.IsClosed);
        Assert.Same(door.openSprites[0], door.SpriteRenderer.sprite);
        pc.transform.position = new Vector3(9, 0.5f);
        Hold(pc, Vector2.left, 120);
        Assert.True(door.IsClosed);
        Assert.True(pc.transform.position.x > 6);
        Assert.Equal(door.message, b.Text.text);
        // A locked door at 12 must keep the player, walking right, below x 11.
        var locked = Door(12, true);
        Hold(pc, Vector2.right, 120);
        Assert.True(locked.IsClosed);
        Assert.True(pc.transform.position.x < 11);
    }

    [Fact]
    public void Touch_door_keeps_facing_and_drops_a_second_transition_while_busy()
    {
        var pc = Room(0);
        var door = Trigger<InteractableDoor>(3, "Interactable");
        // TouchTransition makes walking into the door start the transition without pressing up.
        door.TouchTransition = true;
        door.Destination = Trigger<InteractableDoor>(30, "Interactable");
        Host.Step(2);
        Hold(pc, Vector2.right, 40);
        // A second LocalTransition started while the door's is running must be dropped: the player
        // ends at 30, not 50.
        Object.FindObjectOfType<LocalTransition>().StartTransition(new Vector2(50, 0.5f));
        // GameSpeed is 0.33 while a transition runs and returns to 1 after.
        Assert.Equal(0.33f, ScreenFreeze.GameSpeed);
        Host.Run(2);
        Assert.Equal(30, pc.transform.position.x, 0);
        // Forward stays 1, the way the player walked in.
        Assert.Equal(1, pc.Forward);
        Assert.Equal(1, ScreenFreeze.GameSpeed);
    }

    [Fact]
    public void Scene_change_keeps_one_manager_and_handles_a_missing_entrance()
    {
        Manager();
        var first = SceneTransitionManager.Instance;
        var pc = Room(0);
        var door = Trigger<InteractableTransition>(0, "Interactable");
        door.targetScene = "Cave";
        // Cave has no entrance "9": the player must stay at Room's start x 3, OnEnter must not
        // fire, and OnSceneWasLoaded reports "Cave9", scene plus entrance.
        door.targetEntrance = "9";
        string loaded = null;
        int entered = 0;
        first.OnSceneWasLoaded += (s, e) => loaded = s + e;
        Host.RegisterScene("Cave", () =>
        {
            // The Cave builder creates a second manager; after loading, only the first Instance
            // may remain.
            Manager();
            Room(3);
            Entrance("1", 5, TransitionTypes.none).OnEnter.AddListener(() => entered++);
        });
        Host.Step(2);
        Tap(pc, "Move", Vector2.up);
        Host.Run(1.5f);
        Assert.Equal("Cave", Host.SceneName);
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<SceneTransitionManager>()));
        Assert.Equal("Cave9", loaded);
        Assert.Equal(3, Object.FindObjectOfType<PlatformingController>().transform.position.x, 1);
        Assert.Equal(0, entered);
        Assert.False(Object.FindObjectOfType<OverlayFader>().GetComponent<Image>().enabled);
        // A transition to the existing entrance "1" must move the player to 5 and fire OnEnter
        // once.
        first.StartTransition("Cave", "1");
        Host.Run(0.6f);
        Host.Step(2);
        Assert.Equal(1, entered);
        Assert.Equal(5, Object.FindObjectOfType<PlatformingController>().transform.position.x, 1);
        Assert.False(Object.FindObjectOfType<OverlayFader>().GetComponent<Image>().enabled);
    }
}
