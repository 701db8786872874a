// Stand-in for Unity's UnityEngine.LayerMask and the project's layer table, written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers 0, 2 and 4, then one user layer (from 8) for every layer name the scripts use.
        static readonly string[] names = Table();

        static string[] Table()
        {
            var t = new string[32];
            t[0] = "Default";
            t[2] = "Ignore Raycast";
            t[4] = "Water";
            string[] user = { "Solid", "SemiSolid", "Stairs", "Ledges", "PhysicsTriggers", "Audio", "Player", "Enemy",
                              "Hitbox", "Pickups", "Interactable", "BodyPush", "AIStop", "LightningRelay" };
            Array.Copy(user, 0, t, 8, user.Length);
            return t;
        }

        int mask;

        public static implicit operator int(LayerMask mask) => mask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        // -1 for a name not in the table.
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);

        // Unknown names are skipped.
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int m = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) m |= 1 << layer;
            }
            return m;
        }
    }
}
