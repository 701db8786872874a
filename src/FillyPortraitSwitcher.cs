/*
 * Swaps the health display's portrait sprites for the set that matches the save file's color
 * index.
 */
using UnityEngine;

public class FillyPortraitSwitcher : MonoBehaviour
{
    public Sprite[] File1;
    public Sprite[] File2;
    public Sprite[] File3;
    // Start is called before the first frame update
    void Start()
    {
        var display = GetComponent<HealthDisplay>();
        int color = SaveFile.current.Data.color;
        Debug.Log(color);
        // A negative index keeps the display's existing sprites; 1 picks File2, 2 picks File3, and
        // any other value picks File1.
        if (color < 0) return;
        Sprite[] sprites = File1;
        if (color == 1) sprites = File2;
        if (color == 2) sprites = File3;

        // Each set needs at least four sprites: 0 healthy, 3 KO, 2 for the lowest HealthSprites
        // slot and 1 for the upper two.
        display.HealthySprite = sprites[0];
        display.KOSprite = sprites[3];
        display.HealthSprites[0] = sprites[2];
        display.HealthSprites[1] = sprites[1];
        display.HealthSprites[2] = sprites[1];
        display.Portrait.sprite = sprites[0];
    }

    // Update is called once per frame
    void Update()
    {

    }
}
