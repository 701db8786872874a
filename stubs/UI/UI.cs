// Stand-in for Unity's UI package (UnityEngine.UI), written for this project's scripts; not Unity's code.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public struct Navigation
    {
        /// <summary>
        /// Horizontal (1) and Vertical (2) are missing here, unlike Unity's Navigation.Mode.
        /// </summary>
        public enum Mode { None = 0, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public struct ColorBlock
    {
        public Color highlightedColor { get; set; }
        public Color selectedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
        /// <summary>
        /// Starts as an all-default ColorBlock, unlike Unity, whose new Selectable starts with
        /// ColorBlock.defaultColorBlock.
        /// </summary>
        public ColorBlock colors { get; set; }

        /// <summary>Makes this the EventSystem's selected object.</summary>
        public virtual void Select()
        {
            var system = EventSystem.current;
            if (system == null || system.alreadySelecting) return;
            system.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_Value;

        public float minValue { get; set; } = 0;
        public float maxValue { get; set; } = 1;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value { get => m_Value; set => Set(value, true); }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            var newValue = Mathf.Clamp(input, minValue, maxValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (notify) onValueChanged.Invoke(newValue);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}
