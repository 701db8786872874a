// Stand-in for Unity's UnityEngine (sprites, textures), UnityEngine.U2D and UnityEngine.Rendering, written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }

    /// <summary>A texture with real pixel storage, row by row from the bottom left, as GetPixels gives them.</summary>
    public class Texture2D : Object
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        /// <summary>A copy of all pixels.</summary>
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("SetPixels needs width * height colours");
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Uploads to the GPU in Unity; the stand-in has nothing to upload.</summary>
        public void Apply() { }
    }

    /// <summary>A rectangle of a texture. pivot is kept in pixels, as Unity reports it.</summary>
    public class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>pivot is given from 0 to 1 of rect, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }

    /// <summary>Keeps what it is told; it draws nothing.</summary>
    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool flipX { get; set; }
        public Vector2 size { get; set; }
    }
}

namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        /// <summary>Pixels per unit of the art; positions snap to 1/assetsPPU.</summary>
        public int assetsPPU { get; set; } = 16;

        /// <summary>Snaps x and y to the pixel grid; z is kept.</summary>
        public Vector3 RoundToPixel(Vector3 position)
        {
            if (assetsPPU <= 0)
                return position;
            float ppu = assetsPPU;
            return new Vector3((float)Math.Round(position.x * ppu) / ppu, (float)Math.Round(position.y * ppu) / ppu, position.z);
        }
    }
}

namespace UnityEngine.Rendering
{
    // src only imports this namespace; an empty namespace is not kept in the assembly, so this type anchors it.
    internal static class NamespaceAnchor { }
}
