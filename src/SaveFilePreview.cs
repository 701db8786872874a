/*
 * Fills a save-slot card from the save named FileName. Refresh first hides all unlock icons. If
 * the save exists, it loads the file and shows the difficulty, area, worn socks and bow, and each
 * icon whose name matches an unlock. Otherwise it shows a blank "New Game" card.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaveFilePreview : MonoBehaviour
{
    public string FileName = "";
    public TextMeshProUGUI AreaText;
    public TextMeshProUGUI DifficultyText;
    public Image Socks;
    public Image Bow;
    public Transform IconsParent;
    public StageDictionary StageDictionary;
    public ShopUnlockTrack ShopUnlockTrack;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Hiding every icon first keeps icons from an earlier refresh, such as one for a
        // just-deleted file, from staying visible.
        foreach (Transform o in IconsParent)
            o.gameObject.SetActive(false);

        if (SaveManager.Instance.HasSave(FileName))
        {
            var file = SaveFile.Load(FileName);

            DifficultyText.text = DifficultyString(file);
            AreaText.text = StageDictionary.NameFor(file.Data.stage);
            Socks.enabled = !string.IsNullOrEmpty(file.Data.legs);
            if (Socks.enabled)
            {
                Socks.sprite = GetSprite(file.Data.legs);
            }
            Bow.enabled = !string.IsNullOrEmpty(file.Data.head);
            Bow.sprite = GetSprite(file.Data.head);
            foreach (string unlock in file.Data.Unlocks)
                foreach (Transform o in IconsParent)
                    if (o.name == unlock)
                        o.gameObject.SetActive(true);
        }
        else
        {
            Socks.enabled = false;
            Bow.enabled = false;
            AreaText.text = "";
            DifficultyText.text = "New Game";
        }
    }

    /// <summary>
    /// Difficulty 1, and any value other than 0, 2 or 3, reads as Normal.
    /// </summary>
    private string DifficultyString(SaveFile file)
    {
        if (file.Data.difficulty == 0) { return "Easy";  }
        if (file.Data.difficulty == 2) { return "Hard";  }
        if (file.Data.difficulty == 3) { return "Brutal";  }
        return "Normal";
    }

    /// <summary>
    /// Searches socks first, then bows, by exact name; returns the first match's sprite, or null if
    /// neither list has it.
    /// </summary>
    private Sprite GetSprite(string name)
    {
        foreach (var equip in ShopUnlockTrack.Socks)
            if (equip.name == name)
                return equip.sprite;
        foreach (var equip in ShopUnlockTrack.Bows)
            if (equip.name == name)
                return equip.sprite;
        return null;
    }
}
