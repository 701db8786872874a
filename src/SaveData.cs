using System.Collections.Generic;

/// <summary>
/// One slot's contents. difficulty follows Difficulty.Level (0 easy .. 3 brutal); a negative color
/// keeps the player's own colours.
/// </summary>
[System.Serializable]
public class SaveData
{
    public int color;
    public string head;
    public string legs;
    public string stage;
    // The save's flags; the slot preview shows the ones that name an icon.
    public List<string> Unlocks = new List<string>();
    public int difficulty;
}
