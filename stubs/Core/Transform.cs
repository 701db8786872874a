// Stand-in for Unity's UnityEngine (Transform, RectTransform), written for this project's scripts; not Unity's code.
// World values compose local position, rotation and scale up the parent chain with full Quaternion math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = new Vector3(1, 1, 1);
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => par == null ? lp : par.TransformPoint(lp);
            set => lp = par == null ? value : par.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value.x, value.y, value.z); }

        public Vector3 lossyScale
        {
            get
            {
                // Scales multiply per axis and rotation is ignored, so under a rotated parent the
                // result differs from Unity, whose lossyScale takes rotation into account.
                if (par == null) return ls;
                var p = par.lossyScale;
                return new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z);
            }
        }

        public Vector3 right { get => rotation * new Vector3(1, 0, 0); set => rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), value); }

        /// <summary>Setting it keeps the world position, rotation and scale (as SetParent(p, true)).</summary>
        public Transform parent { get => par; set => SetParent(value, true); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            if (p != null) for (var t = p; t != null; t = t.par) if (t == this) return;
            bool before = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            par?.kids.Remove(this);
            par = p is null || p.destroyed ? null : p;
            par?.kids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = par == null ? new Vector3(1, 1, 1) : par.lossyScale;
                ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Host.Changed(go, before);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Translate(Vector3 translation) => position = position + TransformDirection(translation);

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = lp + lr * new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z);
            return par == null ? local : par.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (par != null) p = par.InverseTransformPoint(p);
            var v = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Only sizeDelta is kept and no layout runs. Unity's RectTransform also has anchors, a
        /// pivot and a rect that drive layout.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
    }
}
