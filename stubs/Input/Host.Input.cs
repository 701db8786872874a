// Stand-in host calls for input, UI and Steam callbacks (part of the Unity stand-in, not Unity's API); written for this project.
using System;
using Steamworks;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using RebindingOperation = UnityEngine.InputSystem.InputActionRebindingExtensions.RebindingOperation;

namespace UnityEngine
{
    public static partial class Host
    {
        static GameObject hovered;

        static partial void BeginInputFrame()
        {
            Input.BeginFrame();
        }

        static partial void ResetInput()
        {
            Input.Reset();
            InputSystem.InputSystem.Reset();
            Keyboard.current = new Keyboard();
            Gamepad.current = new Gamepad();
            RebindingOperation.pending.Clear();
            EventSystem.Reset();
            CallbackRegistry.Clear();
            hovered = null;
        }

        /// <summary>Legacy input: the key is down (GetKeyDown, anyKeyDown) in the next frame only and held (anyKey)
        /// for that frame, or until ReleaseKey when hold is set.</summary>
        public static void PressKey(KeyCode key, bool hold = false) => Input.Press(key, hold);

        /// <summary>Lets go of a held key at the start of the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => Input.Release(key);

        /// <summary>Legacy input: GetButtonDown(button) is true in the next frame only.</summary>
        public static void PressButton(string button) => Input.PressButton(button);

        /// <summary>An InputActionAsset holding one action per name, for PlayerInput.actions.</summary>
        public static InputActionAsset CreateActions(params string[] names)
        {
            var asset = new InputActionAsset();
            foreach (var name in names) asset.Add(new InputAction(name));
            return asset;
        }

        /// <summary>Presses (or moves) the action now, from the keyboard or a gamepad: started and performed on its listeners
        /// and PlayerInput.onActionTriggered; while held, a new value fires performed and a zero value cancels. A change
        /// of device sets devices and currentControlScheme and raises onControlsChanged. Disabled actions ignore it.</summary>
        public static void Perform(PlayerInput input, string action, Vector2 value = default, bool gamepad = false)
        {
            var device = input.deviceArray[0];
            input.SwitchDevice(gamepad ? device as Gamepad ?? Gamepad.current : device as Keyboard ?? (InputDevice)Keyboard.current);
            input.actions[action].Press(value);
        }

        /// <summary>Lets go of the action: canceled, with a zero value.</summary>
        public static void Release(PlayerInput input, string action) => input.actions[action].Release();

        /// <summary>Pairs the PlayerInput with the device (e.g. a new DualShockGamepad), as when it is used; raises onControlsChanged on a change.</summary>
        public static void SetDevice(PlayerInput input, InputDevice device) => input.SwitchDevice(device);

        /// <summary>Raises InputSystem.onDeviceChange, and onDeviceLost/onDeviceRegained of the PlayerInputs using the device.</summary>
        public static void ChangeDevice(InputDevice device, InputDeviceChange change)
        {
            InputSystem.InputSystem.RaiseDeviceChange(device, change);
            foreach (var input in Object.FindObjectsOfType<PlayerInput>()) input.DeviceChanged(device, change);
        }

        /// <summary>The pending interactive rebind receives a control path such as "&lt;Keyboard&gt;/space": it completes,
        /// cancels (its canceling control) or ignores an excluded control (returns false, as with no rebind running).</summary>
        public static bool CompleteRebind(string path)
        {
            var pending = RebindingOperation.pending;
            return pending.Count > 0 && pending[pending.Count - 1].Receive(path);
        }

        /// <summary>The pointer enters the object: IPointerEnterHandler.OnPointerEnter on its enabled components.</summary>
        public static void Hover(GameObject target)
        {
            if (target == hovered) return;
            hovered = target;
            if (target == null) return;
            var data = new PointerEventData(EventSystem.current);
            foreach (var handler in target.GetComponents<IPointerEnterHandler>())
                if (!(handler is Behaviour b) || b.isActiveAndEnabled) handler.OnPointerEnter(data);
        }

        /// <summary>A pointer click: hovers, and if active and interactable selects it, then invokes Button.onClick or flips
        /// Toggle.isOn. Returns false when the click does nothing.</summary>
        public static bool Click(Selectable target)
        {
            Hover(target.gameObject);
            if (!target.isActiveAndEnabled || !target.interactable) return false;
            if (target.navigation.mode != Navigation.Mode.None) Select(target.gameObject);
            if (target is Button button) button.onClick.Invoke();
            else if (target is Toggle toggle) toggle.isOn = !toggle.isOn;
            return true;
        }

        /// <summary>EventSystem.current selects the object (null clears), calling ISelectHandler.OnSelect on it.</summary>
        public static void Select(GameObject target)
        {
            var system = EventSystem.current;
            if (system == null) throw new InvalidOperationException("Host.Select needs an active EventSystem");
            system.SetSelectedGameObject(target);
        }

        /// <summary>Sets the toggle as the user would: onValueChanged fires on a change.</summary>
        public static void SetToggle(Toggle toggle, bool isOn) => toggle.isOn = isOn;

        /// <summary>Sets the slider as the user would: clamped, onValueChanged fires on a change.</summary>
        public static void SetSlider(Slider slider, float value) => slider.value = value;

        /// <summary>Steam delivers the callback to every registered Callback&lt;T&gt;.</summary>
        public static void FireSteamCallback<T>(T value) where T : struct => Callback<T>.Dispatch(value);
    }
}
