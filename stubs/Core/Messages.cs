// Stand-in for Unity's UnityEngine (message dispatch by name), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Per component type: the compiled message methods, execution order and required components.</summary>
    internal sealed class Messages
    {
        internal const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5, OnDisable = 6, OnDestroy = 7;
        static readonly string[] names = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, Type), Func<Component, object, object>> sends = new Dictionary<(Type, string, Type), Func<Component, object, object>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal readonly Func<Component, object>[] m = new Func<Component, object>[names.Length];
        internal bool any;
        internal int order;
        internal Type[] requires = Type.EmptyTypes;

        internal static Messages For(Type t)
        {
            if (cache.TryGetValue(t, out var msg)) return msg;
            msg = new Messages();
            for (int i = 0; i < names.Length; i++)
            {
                var mi = FindMethod(t, names[i], 0, null);
                if (mi == null) continue;
                var p = Expression.Parameter(typeof(Component));
                Expression call = Expression.Call(Expression.Convert(p, mi.DeclaringType), mi);
                call = mi.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
                msg.m[i] = Expression.Lambda<Func<Component, object>>(call, p).Compile();
                msg.any = true;
            }
            msg.order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            var req = new List<Type>();
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var x in new[] { r.m_Type0, r.m_Type1, r.m_Type2 }) if (x != null) req.Add(x);
            msg.requires = req.ToArray();
            cache[t] = msg;
            return msg;
        }

        /// <summary>Most derived method of that name, private or public: parameterless, or with one parameter taking argType (null: any class).</summary>
        static MethodInfo FindMethod(Type t, string name, int arity, Type argType)
        {
            for (var k = t; k != null && k != typeof(Component) && k != typeof(object); k = k.BaseType)
                foreach (var mi in k.GetMethods(Flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    var ps = mi.GetParameters();
                    if (ps.Length == arity && (arity == 0 || (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))) return mi;
                }
            return null;
        }

        internal static void Send(Component c, string method, object arg)
        {
            var key = (c.GetType(), method, arg?.GetType());
            if (!sends.TryGetValue(key, out var f))
            {
                var mi = FindMethod(key.Item1, method, 1, key.Item3);
                var p = Expression.Parameter(typeof(Component));
                var a = Expression.Parameter(typeof(object));
                if (mi == null) mi = FindMethod(key.Item1, method, 0, null);
                if (mi != null)
                {
                    Expression call = mi.GetParameters().Length == 0
                        ? Expression.Call(Expression.Convert(p, mi.DeclaringType), mi)
                        : Expression.Call(Expression.Convert(p, mi.DeclaringType), mi, Expression.Convert(a, mi.GetParameters()[0].ParameterType));
                    call = mi.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
                    f = Expression.Lambda<Func<Component, object, object>>(call, p, a).Compile();
                }
                sends[key] = f;
            }
            if (f == null) return;
            try { f(c, arg); }
            catch (Exception e) { Host.Report(e); }
        }
    }
}
