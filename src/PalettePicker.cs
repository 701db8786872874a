/*
 * At Start, gives the SheetPainter on this object BaseColors as sources and the palette at index
 * Current as targets; a negative Current leaves the painter unchanged.
 */
using UnityEngine;

//basically only for the player character
public class PalettePicker : MonoBehaviour
{
    public static int Current;
    public Color[] BaseColors;
    public PaletteSwap[] Palettes;

    void Start()
    {
        // Without a save manager the index becomes -1, so no swap happens.
        if(SaveManager.Instance == null) Current = -1;
        SheetPainter painter = GetComponent<SheetPainter>();
        PaletteSwap palette = Current >= 0 ? Palettes[Current] : null;

        if(palette != null && palette.toColors.Length == 4)
            BaseColors = new Color[]{BaseColors[0], BaseColors[1], BaseColors[2], BaseColors[3]};//removes outline

        if(Current >= 0){
            painter.sourceColors = BaseColors;
            painter.targetColors = palette.toColors;
        }
    }
}

[CreateAssetMenu]
public class PaletteSwap : ScriptableObject
{
    [SerializeField]
    public Color[] toColors;
}
