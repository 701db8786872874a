/*
 * Shows collected key items as child images named after save flags, and merges parts into combined
 * items. Refresh and Add fill the unlocked set, which only grows. CheckForCombinations then hides
 * a full set of parts, shows and saves the combined item, hides each combined item once its
 * matching gem is unlocked, and hides the gems once Bracelet is.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class KeyItemDisplay : MonoBehaviour
{
    GameObject[] children;
    HashSet<string> unlocked = new HashSet<string>();

    // Start is called before the first frame update
    void Start()
    {
        List<GameObject> gameObjects = new List<GameObject>();
        // Without includeInactive this skips children that are already inactive at Start, so those
        // are never tracked; an Image on this object itself is included.
        var images = GetComponentsInChildren<Image>();
        foreach(var i in images)
        {
            gameObjects.Add(i.gameObject);
        }
        children = gameObjects.ToArray();
        Refresh();
    }

    public void Refresh()
    {
        var manager = SaveManager.Instance;
        foreach (var go in children)
        {
            // An object is shown only when its name is a set flag; without a SaveManager every
            // object is hidden.
            if (manager != null && manager.SaveFile.HasFlag(go.name))
            {
                go.SetActive(true);
                unlocked.Add(go.name);
            }
            else
            {
                go.SetActive(false);
            }
        }

        CheckForCombinations();
    }

    public void Add(string flag)
    {
        // Shown at once, whether or not the flag is saved.
        unlocked.Add(flag);
        Show(flag);
        CheckForCombinations();
    }

    void CheckForCombinations()
    {
        if (unlocked.Contains("Key1") && unlocked.Contains("Key2"))
        {
            Hide("Key1");
            Hide("Key2");
            Show("Key");
            // Saving the combined flag lets Refresh show it directly on later loads.
            SaveManager.Instance?.SaveFile.SetFlag("Key", true);
        }
        // Runs after the merge, so Key1, Key2 and BlueGem together leave Key saved but hidden.
        if (unlocked.Contains("BlueGem")) Hide("Key");

        if (unlocked.Contains("Crystal1") && unlocked.Contains("Crystal2") && unlocked.Contains("Crystal3"))
        {
            Hide("Crystal1");
            Hide("Crystal2");
            Hide("Crystal3");
            Show("Crystal");
            SaveManager.Instance?.SaveFile.SetFlag("Crystal", true);
        }
        if (unlocked.Contains("RedGem")) Hide("Crystal");

        if (unlocked.Contains("Plate1") && unlocked.Contains("Plate2") && unlocked.Contains("Plate3"))
        {
            Hide("Plate1");
            Hide("Plate2");
            Hide("Plate3");
            Show("Plate");
            SaveManager.Instance?.SaveFile.SetFlag("Plate", true);
        }
        if (unlocked.Contains("GreenGem")) Hide("Plate");

        if (unlocked.Contains("Bracelet"))
        {
            Hide("RedGem");
            Hide("GreenGem");
            Hide("BlueGem");
        }



    }
    void Show(string flag)
    {
        // Only the first child with the name is used; an unknown name does nothing.
        var obj = children.FirstOrDefault(o => o.name == flag);
        obj?.SetActive(true);
    }
    void Hide(string flag)
    {
        var obj = children.FirstOrDefault(o => o.name == flag);
        obj?.SetActive(false);
    }
}
