/*
 * Stores cosmetic and mode unlocks in PlayerPrefs and keeps the chosen cosmetics set in a static
 * field across scenes. On start it applies that set to the player by adding a SheetAdder with the
 * set's sheets and colour swaps, then refreshing.
 */
using UnityEngine;
using SpriteSheets;
public class Unlockables : MonoBehaviour
{
    public SheetMirror Player;
    public static CosmeticsSet ActiveSet;

    public static bool BlackSockIsUnlocked
    {
        // A missing key reads as 0, so nothing is unlocked by default; the setters save
        // immediately.
        get { return PlayerPrefs.GetInt("BlackSocks") > 0; }
        set {PlayerPrefs.SetInt("BlackSocks", value ? 1 : 0); PlayerPrefs.Save();}
    }

    public static bool GoldenSockIsUnlocked
    {
        get { return PlayerPrefs.GetInt("GoldenSocks") > 0; }
        set {PlayerPrefs.SetInt("GoldenSocks", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    /// <summary>
    /// Both modes read one counter: any clear unlocks hard mode, and a value of 2 or more also
    /// unlocks speedrun.
    /// </summary>
    public static bool HardUnlocked
    {
        get { return PlayerPrefs.GetInt("cleared") > 0; }
    }
    public static bool SpeedrunUnlocked
    {
        get { return PlayerPrefs.GetInt("cleared") > 1; }
    }

    
    void Start()
    {
        if (ActiveSet != null)
        {
            SheetAdder adder = Player.gameObject.AddComponent<SheetAdder>();
            adder.AddThese = new SheetSet[] { ActiveSet.SheetSet };
            adder.ReplaceColor = ActiveSet.FromColors;
            adder.ReplaceColorsWith = ActiveSet.ToColors;
            Player.Refresh();
        }
    }

}
