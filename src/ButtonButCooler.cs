using System;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Button with a plain C# click event, a settable label and a selected check.
/// </summary>
public class ButtonButCooler : Button
{
    Action clicked;
    bool listening;

    /// <summary>
    /// Fired from Button's onClick, which is hooked up by the first subscriber. No Awake is
    /// declared, since that would hide Selectable's own.
    /// </summary>
    public event Action OnClick
    {
        add
        {
            if (!listening) onClick.AddListener(() => clicked?.Invoke());
            listening = true;
            clicked += value;
        }
        remove => clicked -= value;
    }

    /// <summary>
    /// Sets the child TextMeshPro label.
    /// </summary>
    public string Text
    {
        set => GetComponentInChildren<TextMeshProUGUI>().text = value;
    }

    public bool IsSelected => EventSystem.current.currentSelectedGameObject == gameObject;
}
