// Stand-in for Unity's UnityEngine (Object.Instantiate), written for this project's scripts; not Unity's code.
// Stand-in component types copy all their instance fields; game types copy what Unity serializes (public or
// [SerializeField], not [NonSerialized], readonly or delegates). References into the original hierarchy are re-pointed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        sealed class Ctx
        {
            internal readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            internal readonly Dictionary<object, object> memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour),
            typeof(MonoBehaviour), typeof(ScriptableObject), typeof(GameObject), typeof(Transform), typeof(RectTransform) };
        static readonly Dictionary<Type, FieldInfo[]> plans = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plains = new Dictionary<Type, bool>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var ctx = new Ctx();
            var src = original as GameObject ?? (original as Component)?.go;
            if (src is null)
            {
                var copy = (Object)New(original.GetType());
                ctx.map[original] = copy;
                CopyFields(original, copy, ctx);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            var root = Build(src, null, ctx, pairs);
            foreach (var (a, b) in pairs)
            {
                if (a is Transform ta)
                {
                    var tb = (Transform)b;
                    tb.lp = ta.lp; tb.lr = ta.lr; tb.ls = ta.ls;
                    if (ta is RectTransform ra) ((RectTransform)tb).sizeDelta = ra.sizeDelta;
                }
                CopyFields(a, b, ctx);
            }
            var rt = root.tr;
            if (placed) { rt.lp = pos; rt.lr = rot; }
            else if (parent is null) { rt.lp = src.tr.position; rt.lr = src.tr.rotation; }
            if (!(parent is null)) { rt.par = parent; parent.kids.Add(rt); }
            root.name = src.name + "(Clone)";
            root.asset = false;
            if (root.activeInHierarchy) Host.Activate(root);
            return original is GameObject ? root : ctx.map[original];
        }

        static GameObject Build(GameObject src, GameObject parent, Ctx ctx, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name);
            if (parent is null) g.asset = true; // keeps the clone out of the scene until it is complete
            else { g.tr.par = parent.tr; parent.tr.kids.Add(g.tr); }
            if (src.tr.GetType() != typeof(Transform)) Host.AddComponent(g, src.tr.GetType());
            g.layer = src.layer;
            g.active = src.active;
            ctx.map[src] = g;
            foreach (var c in src.comps)
            {
                if (c.destroyed) continue;
                var cc = c is Transform ? g.tr : Host.CreateComponent(g, c.GetType());
                cc.flag = c.flag;
                ctx.map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var k in src.tr.kids) Build(k.go, g, ctx, pairs);
            return g;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static void CopyFields(object from, object to, Ctx ctx)
        {
            foreach (var f in Plan(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), ctx));
        }

        static FieldInfo[] Plan(Type t)
        {
            if (plans.TryGetValue(t, out var plan)) return plan;
            var list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType) && !core.Contains(k); k = k.BaseType)
                foreach (var f in k.GetFields(Fields))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (k.Assembly != stubs && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serialized(f.FieldType))) continue;
                    list.Add(f);
                }
            return plans[t] = list.ToArray();
        }

        /// <summary>As Unity's serializer does for a new game component: null strings, containers and serializable classes get empty values.</summary>
        internal static void FillSerialized(Component c)
        {
            if (c.GetType().Assembly == stubs) return;
            foreach (var f in Plan(c.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(c) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                f.SetValue(c, t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true));
            }
        }

        /// <summary>Whether Unity would serialize a field of this type on a game class.</summary>
        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(YieldInstruction).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            var e = t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (e != null) return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && Serialized(e);
            if (t.IsArray) return false;
            return t.Assembly == stubs || IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            if (plains.TryGetValue(t, out var p)) return p;
            p = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) if (!Plain(f.FieldType)) { p = false; break; }
            return plains[t] = p;
        }

        static object Copy(object v, Ctx ctx)
        {
            if (v == null) return null;
            if (v is Object o) return ctx.map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (v is string || Plain(t) || v is Delegate || v is YieldInstruction || v is MemberInfo) return v;
            // Meeting the same serializable object again returns the one copy already made, so
            // shared references and cycles survive within a clone; Unity's serializer instead
            // gives each field of a plain serializable class (one without SerializeReference) its
            // own copy and keeps no sharing.
            if (!t.IsValueType && ctx.memo.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                ctx.memo[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), ctx), i);
                return n;
            }
            if (t.IsGenericType)
            {
                var d = t.GetGenericTypeDefinition();
                if (d == typeof(List<>) || d == typeof(Dictionary<,>) || d == typeof(HashSet<>))
                {
                    var n = Activator.CreateInstance(t);
                    ctx.memo[v] = n;
                    if (v is IDictionary dict) foreach (DictionaryEntry e in dict) ((IDictionary)n).Add(Copy(e.Key, ctx), Copy(e.Value, ctx));
                    else if (v is IList list) foreach (var x in list) ((IList)n).Add(Copy(x, ctx));
                    else { var add = t.GetMethod("Add"); foreach (var x in (IEnumerable)v) add.Invoke(n, new[] { Copy(x, ctx) }); }
                    return n;
                }
            }
            if (t.Assembly != stubs && !IsSerializableClass(t)) return v;
            var copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : New(t);
            if (!t.IsValueType) ctx.memo[v] = copy;
            CopyFields(v, copy, ctx);
            return copy;
        }
    }
}
