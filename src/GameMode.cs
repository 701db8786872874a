using UnityEngine;
using UnityEngine.Events;

public class GameMode
{

    [System.Serializable]
    /// <summary>
    /// Standard: Get x amount of datas from the level for bad end, y for good end, and time-end
    /// Speedrun: Standard, but individual timers for each level
    /// Arcade: You get a timer, you get points, you wanna go fast!
    /// </summary>
    public enum Mode {standard, arcade, speedrun}

    /// <summary>
    /// Static, so the chosen mode survives scene loads. It starts as standard, the first enum
    /// value.
    /// </summary>
    public static Mode Current;
}
