using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Legacy key bindings, stored by KeyBinder in PlayerPrefs as "Key" plus the button name.
/// </summary>
public static class MyInput
{
    static readonly string[] Buttons = { "Up", "Down", "Left", "Right", "Jump", "Attack", "Block", "Special", "Pause" };

    /// <summary>
    /// Null until LoadBindings; holds only the buttons that have a stored key.
    /// </summary>
    public static Dictionary<string, KeyCode> Bindings;

    public static void LoadBindings()
    {
        Bindings = new Dictionary<string, KeyCode>();
        foreach (var button in Buttons)
        {
            if (PlayerPrefs.HasKey("Key" + button) && Enum.TryParse(PlayerPrefs.GetString("Key" + button), out KeyCode key))
                Bindings[button] = key;
        }
    }
}
