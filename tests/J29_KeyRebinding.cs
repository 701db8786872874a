/*
 * Tests key rebinding and input prompts. KeyBindUI makes one row per named action, showing the
 * action name and its key text. A click on a row starts an interactive rebind that accepts only
 * keyboard keys. RebindKey handles one binding slot and can add a missing slot. Escape cancels a
 * rebind, and a second RebindKey starting takes over from the first. Rebound keys survive a reset.
 * Prompt events follow the active device, disconnects are reported, and a KeybindEvent toggles an
 * object on its action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class J29_KeyRebinding : GameTest
{
    /// <summary>
    /// Builds a standalone action with a single binding at index 0, for RebindKey tests that need
    /// no PlayerInput.
    /// </summary>
    static InputAction Action(string name, string path)
    {
        var a = new InputAction(name);
        a.AddBinding(path);
        return a;
    }

    [Fact]
    public void J29_a_row_rebinds_its_action_to_the_next_key_pressed()
    {
        new GameObject("Events", typeof(EventSystem));
        var input = new GameObject("Input").AddComponent<PlayerInput>();
        input.actions = Host.CreateActions("Jump", "Attack");
        input.actions["Jump"].AddBinding("<Keyboard>/space");
        input.actions["Attack"].AddBinding("<Keyboard>/leftArrow");
        var row = Host.Prefab("Row");
        // The row prefab holds a label text and a Bind button with its own key text, so each row
        // yields two TextMeshProUGUI texts in that order.
        new GameObject("Label", typeof(TextMeshProUGUI)).transform.SetParent(row.transform);
        var key = new GameObject("Bind", typeof(Button));
        key.transform.SetParent(row.transform);
        new GameObject("Key", typeof(TextMeshProUGUI)).transform.SetParent(key.transform);
        var go = Inactive("Keys");
        var ui = go.AddComponent<KeyBindUI>();
        ui.inputManager = input;
        ui.ListPrefab = row;
        ui.UpIsJump = go.AddComponent<Toggle>();
        ui.DiagonalCrouch = go.AddComponent<Toggle>();
        ui.buttons = new[] { "Jump", "Attack" };
        go.SetActive(true);
        // After one step KeyBindUI has made one row for each entry in buttons, in array order.
        Host.Step(1);
        var texts = go.GetComponentsInChildren<TextMeshProUGUI>();
        // Texts come in child order: name then key for Jump, then name then key for Attack, so
        // index 3 is Attack's key text.
        Assert.Equal(new[] { "Jump", "Space", "Attack", "Left Arrow" }, System.Array.ConvertAll(texts, t => t.text));
        // Child 0 is the Jump row and child 1 is the Attack row, so this click rebinds Attack.
        var bind = go.transform.GetChild(1).GetComponentInChildren<Button>();
        Host.Click(bind);
        Host.Step(10);
        // A mouse button is turned down and the rebind keeps waiting. The keyboard key that
        // follows completes it.
        Assert.False(Host.CompleteRebind("<Mouse>/leftButton"));
        Assert.True(Host.CompleteRebind("<Keyboard>/k"));
        Assert.Equal("K", texts[3].text);
        Assert.Equal("<Keyboard>/k", input.actions["Attack"].bindings[0].path);
        // After rebinding, focus goes back to the button that was clicked.
        Assert.Same(bind.gameObject, EventSystem.current.currentSelectedGameObject);
        // Other actions stay disabled while the panel is open, so the key pressed during a rebind
        // cannot also trigger them. Deactivating the panel enables them again.
        Assert.False(input.actions["Jump"].enabled);
        go.SetActive(false);
        Assert.True(input.actions["Jump"].enabled);
    }

    [Fact]
    public void Single_rebind_adds_a_missing_slot_cancels_on_escape_and_yields_to_another()
    {
        RebindKey Key(InputAction action, int index)
        {
            var go = Inactive("Rebind");
            var r = go.AddComponent<RebindKey>();
            r.inputAction = InputActionReference.Create(action);
            r.index = index;
            r.previewDisplay = go.AddComponent<TextMeshProUGUI>();
            r.ShowWhenBinding = new GameObject("Press a key");
            r.ShowWhenNotBinding = new GameObject("Key");
            go.SetActive(true);
            return r;
        }
        var jump = Action("Jump", "<Keyboard>/space");
        // Jump has only binding 0, so index 1 starts empty (preview "") and the rebind has to add
        // the slot.
        var a = Key(jump, 1);
        var b = Key(Action("Block", "<Keyboard>/b"), 0);
        Host.Step(1);
        Assert.Equal("", a.previewDisplay.text);
        Assert.Equal("B", b.previewDisplay.text);
        a.OnStartRebind();
        Assert.True(a.ShowWhenBinding.activeSelf);
        Assert.False(Host.CompleteRebind("<Gamepad>/buttonSouth"));
        Assert.True(Host.CompleteRebind("<Keyboard>/w"));
        Assert.Equal("W", a.previewDisplay.text);
        // Rebinding slot 1 leaves the original Space binding at index 0 as it was.
        Assert.Equal("Space", jump.bindings[0].ToDisplayString());
        Assert.True(jump.enabled);
        Assert.False(a.ShowWhenBinding.activeSelf);
        // A second start while one is already running leaves the action disabled, and nothing
        // switches it back on too early.
        a.OnStartRebind();
        a.OnStartRebind();
        Assert.False(jump.enabled);
        // Starting b cancels a's pending rebind: a's binding prompt hides and a keeps "W".
        b.OnStartRebind();
        Assert.False(a.ShowWhenBinding.activeSelf);
        Assert.True(b.ShowWhenBinding.activeSelf);
        // Escape ends the rebind as completed but cancelled, so b keeps its old "B" binding.
        Assert.True(Host.CompleteRebind("<Keyboard>/escape"));
        Assert.Equal("B", b.previewDisplay.text);
        Assert.Equal("W", a.previewDisplay.text);
    }

    [Fact]
    public void Rebound_keys_are_kept_for_the_next_run()
    {
        var pc = Player(Vector2.zero);
        InputOf(pc).actions["Jump"].AddBinding("<Keyboard>/space");
        Host.Step(1);
        InputOf(pc).actions["Jump"].PerformInteractiveRebinding().Start();
        // Completing the rebind, then destroying the player and stepping, is the path by which the
        // override gets stored before Host.Reset.
        Host.CompleteRebind("<Keyboard>/k");
        Object.Destroy(pc.gameObject);
        Host.Step(1);
        Host.Reset();
        var jump = InputOf(Player(Vector2.zero)).actions["Jump"];
        // The new player adds the default Space binding again, yet the display shows K, so the
        // stored override is applied over it.
        jump.AddBinding("<Keyboard>/space");
        Host.Step(1);
        Assert.Equal("K", jump.GetBindingDisplayString());
    }

    [Fact]
    public void Prompts_follow_the_device_keybind_toggles_and_disconnect_is_reported()
    {
        var pc = Player(Vector2.zero);
        var shown = "";
        var prompts = new GameObject("Prompts").AddComponent<PrimaryInputDeviceEvent>();
        prompts.OnKeyboard.AddListener(() => shown += "K");
        prompts.OnXBox.AddListener(() => shown += "X");
        prompts.OnDualSense.AddListener(() => shown += "D");
        int lost = 0;
        new GameObject("Lost").AddComponent<DisconnectEvent>().OnDisconnect.AddListener(() => lost++);
        var map = Inactive("Map");
        var ev = Inactive("MapKey").AddComponent<KeybindEvent>();
        ev.KeyBind = "Special";
        ev.ToggleActive = map;
        ev.gameObject.SetActive(true);
        Host.Step(1);
        Host.SetDevice(InputOf(pc), new Gamepad());
        Host.SetDevice(InputOf(pc), new UnityEngine.InputSystem.DualShock.DualShockGamepad());
        prompts.gameObject.SetActive(false);
        prompts.gameObject.SetActive(true);
        Host.SetDevice(InputOf(pc), Keyboard.current);
        // One letter per prompt event. A plain Gamepad raises the XBox prompt, the DualShock
        // raises the DualSense prompt, and returning to the keyboard raises K again.
        Assert.Equal("KXDK", shown);
        Host.ChangeDevice(Gamepad.current, InputDeviceChange.Added);
        // Only the Disconnected change counts. Added does not, which gives exactly one.
        Host.ChangeDevice(Gamepad.current, InputDeviceChange.Disconnected);
        Assert.Equal(1, lost);
        Tap(pc, "Special");
        Assert.True(map.activeSelf);
        Tap(pc, "Special");
        Assert.False(map.activeSelf);
        // A disabled KeybindEvent no longer reacts, so the map stays hidden after the third tap.
        ev.enabled = false;
        Tap(pc, "Special");
        Assert.False(map.activeSelf);
    }
}
