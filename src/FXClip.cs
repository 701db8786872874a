/*
 * Asset holding a sprite sequence with its frame rate and sorting settings, and mapping a time in
 * seconds to the sprite shown at that time.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New FX Clip", menuName = "AF Animation/FX Clip", order = 0)]
public class FXClip : ScriptableObject
{
    public Sprite[] sprites;
    public int fps = 12;
    public bool realTime;

    public string sortingLayer = "default";
    public int sortingOrder = 1;

    /// <summary>
    /// The float cast keeps fractions: 6 sprites at 12 fps last 0.5 s.
    /// </summary>
    public float Length => (float)sprites.Length / fps;

    public Sprite SpriteAt(float time)
    {
        // The cast truncates toward zero. At 12 fps, 0.5 s gives frame 6, and -0.05 s still gives
        // frame 0. Times past the last frame, or at least one frame before 0, return null instead
        // of wrapping.
        var index = (int)(time * fps);
        if (index >= sprites.Length || index < 0)
            return null;

        return sprites[index];
    }
}
