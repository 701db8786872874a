// Stand-in for Unity's Input System package (UnityEngine.InputSystem), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Only three of Unity's change kinds, with different underlying values; Unity also has
    /// Removed, Enabled, Disabled and others.
    /// </summary>
    public enum InputDeviceChange { Added, Disconnected, Reconnected }

    public class InputDevice
    {
        public override string ToString() => GetType().Name + ":/" + GetType().Name;
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// A keyboard is present from the start here, while Unity's Keyboard.current is null when
        /// no keyboard is connected.
        /// </summary>
        public static Keyboard current { get; internal set; } = new Keyboard();
    }

    public class Gamepad : InputDevice
    {
        /// <summary>
        /// A gamepad is present from the start here, while Unity's Gamepad.current is null when no
        /// gamepad is connected.
        /// </summary>
        public static Gamepad current { get; internal set; } = new Gamepad();

        // Rumble as last told, readable by tests.
        internal float lowFrequency, highFrequency;
        internal bool hapticsPaused;

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            this.lowFrequency = lowFrequency;
            this.highFrequency = highFrequency;
            hapticsPaused = false;
        }

        public void PauseHaptics() => hapticsPaused = true;
    }

    public static class InputSystem
    {
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        internal static void RaiseDeviceChange(InputDevice device, InputDeviceChange change) => onDeviceChange?.Invoke(device, change);
        internal static void Reset() => onDeviceChange = null;
    }

    public struct InputBinding
    {
        /// <summary>Only <c>default</c> is passed by the callers.</summary>
        [Flags] public enum DisplayStringOptions { }

        public string path { get; set; }

        /// <summary>"&lt;Keyboard&gt;/leftArrow" shows as "Left Arrow".</summary>
        public string ToDisplayString(DisplayStringOptions options = default)
        {
            if (string.IsNullOrEmpty(path)) return "";
            var control = path.Substring(path.LastIndexOf('/') + 1);
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < control.Length; i++)
            {
                if (i > 0 && char.IsUpper(control[i]) && !char.IsUpper(control[i - 1])) text.Append(' ');
                text.Append(i == 0 ? char.ToUpperInvariant(control[i]) : control[i]);
            }
            return text.ToString();
        }
    }

    internal enum InputActionPhase { Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly Vector2 value;
            readonly InputActionPhase phase;

            internal CallbackContext(InputAction action, InputActionPhase phase, Vector2 value)
            {
                this.action = action;
                this.phase = phase;
                this.value = value;
            }

            public InputAction action { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool canceled => phase == InputActionPhase.Canceled;
            /// <summary>
            /// Asking for any type other than Vector2 gives default here, where Unity throws an
            /// InvalidOperationException for a mismatched value type.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;
        }

        internal readonly List<InputBinding> bindingList = new List<InputBinding>();
        internal InputActionAsset asset;
        Vector2 value;
        bool inProgress;

        public InputAction(string name = null) { this.name = name; }

        public string name { get; }
        public bool enabled { get; private set; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(bindingList.ToArray());

        public event Action<CallbackContext> started, performed, canceled;

        public void Enable() => enabled = true;

        /// <summary>Disabling an action in progress cancels it, as in Unity.</summary>
        public void Disable()
        {
            Release();
            enabled = false;
        }

        /// <summary>Press or move: started and performed; while in progress a changed value fires performed and a zero value cancels.</summary>
        internal void Press(Vector2 newValue)
        {
            if (!enabled) return;
            if (inProgress)
            {
                if (newValue == value) return;
                if (newValue == Vector2.zero) { Release(); return; }
                value = newValue;
                Fire(InputActionPhase.Performed);
                return;
            }
            value = newValue;
            inProgress = true;
            Fire(InputActionPhase.Started);
            Fire(InputActionPhase.Performed);
        }

        internal void Release()
        {
            if (!enabled || !inProgress) return;
            inProgress = false;
            value = Vector2.zero;
            Fire(InputActionPhase.Canceled);
        }

        void Fire(InputActionPhase phase)
        {
            var context = new CallbackContext(this, phase, value);
            var listeners = phase == InputActionPhase.Started ? started : phase == InputActionPhase.Performed ? performed : canceled;
            listeners?.Invoke(context);
            asset?.actionTriggered?.Invoke(context);
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputAction> actions = new List<InputAction>();
        // Listeners on every action of the asset, as PlayerInput uses them.
        internal Action<InputAction.CallbackContext> actionTriggered;

        public InputAction this[string actionNameOrId]
        {
            get
            {
                // Matches by action name only, ignoring case; Unity's lookup also accepts an
                // action's id or a "map/action" name.
                foreach (var action in actions)
                    if (string.Equals(action.name, actionNameOrId, StringComparison.OrdinalIgnoreCase))
                        return action;
                throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{this}'");
            }
        }

        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());

        internal void Add(InputAction action)
        {
            action.asset = this;
            actions.Add(action);
        }

        public IEnumerator<InputAction> GetEnumerator() => actions.GetEnumerator();
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }

    /// <summary>Starts on the keyboard ("Keyboard&amp;Mouse"); Host.Perform/SetDevice switch the device and scheme.</summary>
    public class PlayerInput : MonoBehaviour
    {
        InputActionAsset m_Actions;
        internal InputDevice[] deviceArray = { Keyboard.current };

        public event Action<InputAction.CallbackContext> onActionTriggered;
        public event Action<PlayerInput> onDeviceLost, onDeviceRegained, onControlsChanged;

        public string currentControlScheme { get; private set; } = "Keyboard&Mouse";
        public ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(deviceArray);

        /// <summary>The actions are enabled, and reported through onActionTriggered, while the PlayerInput is enabled.</summary>
        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (ReferenceEquals(m_Actions, value)) return;
                bool on = isActiveAndEnabled;
                if (on) OnDisable();
                m_Actions = value;
                if (on) OnEnable();
            }
        }

        void Triggered(InputAction.CallbackContext context) => onActionTriggered?.Invoke(context);

        void OnEnable()
        {
            if (m_Actions == null) return;
            m_Actions.actionTriggered -= Triggered;
            m_Actions.actionTriggered += Triggered;
            m_Actions.Enable();
        }

        void OnDisable()
        {
            if ((object)m_Actions == null) return;
            m_Actions.actionTriggered -= Triggered;
            m_Actions.Disable();
        }

        internal void SwitchDevice(InputDevice device)
        {
            if (deviceArray.Length == 1 && deviceArray[0] == device) return;
            deviceArray = new[] { device };
            currentControlScheme = device is Gamepad ? "Gamepad" : "Keyboard&Mouse";
            onControlsChanged?.Invoke(this);
        }

        internal void DeviceChanged(InputDevice device, InputDeviceChange change)
        {
            if (Array.IndexOf(deviceArray, device) < 0) return;
            if (change == InputDeviceChange.Disconnected) onDeviceLost?.Invoke(this);
            else if (change == InputDeviceChange.Reconnected) onDeviceRegained?.Invoke(this);
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue>
    {
        readonly TValue[] array;

        public ReadOnlyArray(TValue[] array) { this.array = array; }

        public int Count => array?.Length ?? 0;
        /// <summary>
        /// An index out of range throws the array's IndexOutOfRangeException here; Unity's
        /// ReadOnlyArray throws ArgumentOutOfRangeException.
        /// </summary>
        public TValue this[int index] => (array ?? Array.Empty<TValue>())[index];
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Empty, so it turns no input into UI navigation or pointer events, unlike Unity's module,
    /// which feeds the event system from input actions.
    /// </summary>
    public class InputSystemUIInputModule : MonoBehaviour { }
}

namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad { }
}

namespace UnityEngine.InputSystem.LowLevel
{
    // src only imports this namespace; an empty namespace is not kept in the assembly, so this type anchors it.
    internal static class NamespaceAnchor { }
}
