/*
 * Asset pairing a SheetSet overlay with parallel From and To colour arrays, which SheetManager
 * merges into a SheetAdder.
 */
using UnityEngine;

namespace SpriteSheets {
    [CreateAssetMenu(fileName = "New Cosmetic Set", menuName = "Cosmetics", order = 13)]
    public class CosmeticsSet : ScriptableObject {
        public SheetSet SheetSet;
        public Color[] FromColors, ToColors;
    }
}
