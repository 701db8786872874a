// Stand-in for Unity's Input System package (rebinding, binding setup and saved binding overrides), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static void AddBinding(this InputAction action, InputBinding binding) => action.bindingList.Add(binding);

        public static void AddBinding(this InputAction action, string path) => action.bindingList.Add(new InputBinding { path = path });
    }

    public static class InputActionRebindingExtensions
    {
        /// <summary>The display strings of all bindings, joined with " | ".</summary>
        public static string GetBindingDisplayString(this InputAction action, InputBinding.DisplayStringOptions options = default, string group = null)
            => string.Join(" | ", action.bindingList.Select(b => b.ToDisplayString(options)).Where(s => s.Length > 0));

        /// <summary>Without an index the first binding is rebound (added if the action has none).</summary>
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            if (bindingIndex >= action.bindingList.Count) throw new ArgumentOutOfRangeException(nameof(bindingIndex));
            return new RebindingOperation(action, bindingIndex);
        }

        /// <summary>The bindings' paths as JSON by action name and binding index; a rebind here changes the path itself, so every path is written.</summary>
        public static string SaveBindingOverridesAsJson(this InputActionAsset actions) => JsonUtility.ToJson(new Overrides
        {
            bindings = actions.actions.SelectMany(a => a.bindingList.Select((b, i) => new Override { action = a.name, index = i, path = b.path })).ToList()
        });

        /// <summary>Puts the saved paths back on the bindings of the asset that are still there.</summary>
        public static void LoadBindingOverridesFromJson(this InputActionAsset actions, string json)
        {
            foreach (var o in JsonUtility.FromJson<Overrides>(json).bindings)
            {
                var action = actions.actions.Find(a => a.name == o.action);
                if (action != null && o.index < action.bindingList.Count)
                    action.bindingList[o.index] = new InputBinding { path = o.path };
            }
        }

        [Serializable] class Overrides { public List<Override> bindings; }
        [Serializable] class Override { public string action; public int index; public string path; }

        /// <summary>Waits after Start until the host presses a control (Host.CompleteRebind).</summary>
        public sealed class RebindingOperation
        {
            internal static readonly List<RebindingOperation> pending = new List<RebindingOperation>();

            readonly int bindingIndex;
            readonly List<string> excluded = new List<string>();
            string cancelPath;
            Action<RebindingOperation> onComplete, onCancel;

            internal RebindingOperation(InputAction action, int bindingIndex)
            {
                this.action = action;
                this.bindingIndex = bindingIndex;
            }

            public InputAction action { get; }
            public bool started { get; private set; }

            public RebindingOperation WithControlsExcluding(string path) { excluded.Add(Normalize(path)); return this; }
            public RebindingOperation WithCancelingThrough(string binding) { cancelPath = Normalize(binding); return this; }
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { onComplete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { onCancel = callback; return this; }

            public RebindingOperation Start()
            {
                if (!started)
                {
                    started = true;
                    pending.Add(this);
                }
                return this;
            }

            public void Cancel()
            {
                if (!started) return;
                Stop();
                onCancel?.Invoke(this);
            }

            /// <summary>Stops without calling back.</summary>
            public void Dispose() => Stop();

            void Stop()
            {
                started = false;
                pending.Remove(this);
            }

            /// <summary>A control was pressed: cancel through the canceling control, ignore excluded ones, else bind it.</summary>
            internal bool Receive(string path)
            {
                var control = Normalize(path);
                if (control == cancelPath)
                {
                    Cancel();
                    return true;
                }
                if (excluded.Any(e => control.Contains(e))) return false;
                if (bindingIndex < 0 && action.bindingList.Count == 0) action.bindingList.Add(default);
                int index = Math.Max(bindingIndex, 0);
                var binding = action.bindingList[index];
                binding.path = path;
                action.bindingList[index] = binding;
                Stop();
                onComplete?.Invoke(this);
                return true;
            }

            // "<Keyboard>/escape" and "Keyboard/Escape" name the same control.
            static string Normalize(string path) => path?.Replace("<", "").Replace(">", "").TrimStart('/').ToLowerInvariant();
        }
    }
}
