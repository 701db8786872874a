using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared setup of the tests: a fresh stand-in engine and game-data folder for each test, and the
/// host's part of building a scene (objects, components, inspector fields).
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Host.Reset();
        RestoreGameStatics();
        UnityEngine.Random.InitState(1);
    }

    static List<(FieldInfo field, object value)> statics;

    /// <summary>Puts the game's static fields (singletons, settings, events) back to their first values, as a new run of the game has them.</summary>
    static void RestoreGameStatics()
    {
        if (statics == null)
        {
            statics = new List<(FieldInfo, object)>();
            foreach (var t in typeof(Mobile).Assembly.GetTypes())
                if (!t.ContainsGenericParameters)
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
        }
        foreach (var (field, value) in statics) field.SetValue(null, value);
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    protected string DataPath => dataPath;

    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static MemberInfo Find(Type t, string member)
    {
        for (; t != null; t = t.BaseType)
        {
            var m = (MemberInfo)t.GetField(member, All | BindingFlags.DeclaredOnly) ?? t.GetProperty(member, All | BindingFlags.DeclaredOnly);
            if (m != null) return m;
        }
        throw new MissingMemberException(member);
    }

    /// <summary>Sets an inspector field or a property, public or private, as the scene file would.</summary>
    protected static void Set(object target, string member, object value)
    {
        var m = Find(target as Type ?? target.GetType(), member);
        var obj = target is Type ? null : target;
        if (m is FieldInfo f) f.SetValue(obj, value);
        else ((PropertyInfo)m).SetValue(obj, value);
    }

    /// <summary>Reads a field or property, public or private.</summary>
    protected static T Get<T>(object target, string member)
    {
        var m = Find(target as Type ?? target.GetType(), member);
        var obj = target is Type ? null : target;
        return (T)(m is FieldInfo f ? f.GetValue(obj) : ((PropertyInfo)m).GetValue(obj));
    }

    /// <summary>Calls a method, public or private.</summary>
    protected static object Call(object target, string method, params object[] args)
    {
        var t = target as Type ?? target.GetType();
        for (; t != null; t = t.BaseType)
            foreach (var m in t.GetMethods(All | BindingFlags.DeclaredOnly))
                if (m.Name == method && m.GetParameters().Length == args.Length)
                    return m.Invoke(target is Type ? null : target, args);
        throw new MissingMethodException(method);
    }

    /// <summary>An object that stays inactive until <see cref="GameObject.SetActive"/>, so fields can be set before Awake.</summary>
    protected static GameObject Inactive(string name, Vector3 position = default, string layer = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    /// <summary>A box collider on a layer: floors and walls on "Solid", triggers elsewhere.</summary>
    protected static GameObject Block(string name, Vector2 position, Vector2 size, string layer = "Solid", bool trigger = false)
    {
        var go = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>A solid floor of a width whose top is at y + 0.5, centred on x = 0.</summary>
    protected static GameObject Floor(float width, float y = -0.5f) => Block("Floor", new Vector2(0, y), new Vector2(width, 1));

    /// <summary>The "Number" prefab (text and animator) that FloatingNumbers shows hits and heals with.</summary>
    protected static GameObject NumberPrefab()
    {
        var number = Host.Prefab("Number");
        number.AddComponent<TMPro.TextMeshPro>();
        number.AddComponent<Animator>();
        return number;
    }

    /// <summary>The floating numbers that Health reports every hit and heal to.</summary>
    protected static FloatingNumbers AddFloatingNumbers()
    {
        var go = Inactive("Numbers");
        var numbers = go.AddComponent<FloatingNumbers>();
        numbers.prefab = NumberPrefab();
        go.SetActive(true);
        return numbers;
    }

    /// <summary>A camera at (0, 2, -10).</summary>
    protected static Camera AddCamera()
    {
        var camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        camera.transform.position = new Vector3(0, 2, -10);
        return camera;
    }

    /// <summary>The floating numbers, a floor of a width and a camera: what a fight with an enemy needs.</summary>
    protected static void FightScene(float floorWidth)
    {
        AddFloatingNumbers();
        Floor(floorWidth);
        AddCamera();
    }

    /// <summary>The reset manager that respawns the player and resets the stage's objects.</summary>
    protected static ResetManager AddResetManager(Component player)
    {
        var go = Inactive("Reset");
        var manager = go.AddComponent<ResetManager>();
        manager.Player = player.transform;
        go.SetActive(true);
        return manager;
    }

    /// <summary>
    /// Puts an enemy's body on an object (left inactive) on the "Enemy" layer: a unit box collider
    /// (after a Rigidbody2D when asked), sprite, animator and Health with its hit points.
    /// </summary>
    protected static GameObject EnemyBody(GameObject go, int maxHP, bool rigidbody = false)
    {
        go.layer = LayerMask.NameToLayer("Enemy");
        if (rigidbody) go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<Health>().MaxHP = maxHP;
        return go;
    }

    /// <summary>A speech bubbler on a canvas, with the camera it places its arrow by.</summary>
    protected static SpeechBubbler AddSpeechBubbler()
    {
        var canvas = new GameObject("Canvas", typeof(UnityEngine.UI.CanvasScaler));
        new GameObject("Camera", typeof(Camera));
        var go = Inactive("Bubbler");
        go.transform.SetParent(canvas.transform);
        var bubbler = go.AddComponent<SpeechBubbler>();
        bubbler.TextBackground = new GameObject("Bubble");
        bubbler.Text = go.AddComponent<TMPro.TextMeshProUGUI>();
        var arrow = new GameObject("Arrow", typeof(RectTransform));
        arrow.transform.SetParent(canvas.transform);
        bubbler.Arrow = arrow.AddComponent<UIFollowWorld>();
        go.SetActive(true);
        return bubbler;
    }

    /// <summary>
    /// The player as the game builds it: a unit box on the "Player" layer with its Health,
    /// PlatformingController and the Input System behind NewInputSystem. More components are
    /// added before it wakes.
    /// </summary>
    protected static PlatformingController Player(Vector2 position, params Type[] more)
    {
        var go = Inactive("Player", position, "Player");
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<PlayerInput>().actions = Host.CreateActions("Move", "Attack", "Block", "Jump", "Special");
        go.AddComponent<Health>();
        var pc = go.AddComponent<PlatformingController>();
        pc.push = true;
        go.AddComponent<NewInputSystem>();
        foreach (var t in more) go.AddComponent(t);
        go.SetActive(true);
        return pc;
    }

    protected static PlayerInput InputOf(Component c) => c.GetComponent<PlayerInput>();

    /// <summary>Presses an action for one frame, as a tap on a key.</summary>
    protected static void Tap(Component player, string action, Vector2 value = default)
    {
        var input = InputOf(player);
        Host.Perform(input, action, value);
        Host.Step(1);
        Host.Release(input, action);
    }

    /// <summary>Holds a direction on "Move" for a number of frames, then lets go.</summary>
    protected static void Hold(Component player, Vector2 direction, int frames)
    {
        var input = InputOf(player);
        Host.Perform(input, "Move", direction);
        Host.Step(frames);
        Host.Release(input, "Move");
    }
}
