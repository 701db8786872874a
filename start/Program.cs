// The program's start. It plays the engine's part only: it loads the scenes (built in Scenes.cs) and drives frames
// and input as a player gives them through a short scripted session. What it prints is read from the game's
// components and its save file. Game data goes to a temporary folder, removed at the end.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// ToString("N") gives the GUID as 32 hex digits without dashes, so each run gets a data folder of
// its own.
var data = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
Directory.CreateDirectory(data);
Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
// The finally block resets the host and then deletes the folder with everything in it, also when
// Play throws.
try { Session.Play(); }
finally { Host.Reset(); Directory.Delete(data, true); }

static partial class Session
{
    // ---- the player's session ----

    static string scene, line;
    /// <summary>
    /// Counts the entries of Host.Exceptions already told, so Frames reports each exception once.
    /// </summary>
    static int errors;

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Looked up on every use, since each scene load brings a new player; where no player exists,
    /// as on the main menu, Pad throws on the null Player.
    /// </summary>
    static PlatformingController Player => Find<PlatformingController>();
    static PlayerInput Pad => Player.GetComponent<PlayerInput>();
    static void Say(string text) => Console.WriteLine($"{Time.realtimeSinceStartup,6:0.00}s  {text}");

    /// <summary>Steps frames (until the condition holds), telling scene changes, dialogue lines and game errors as they come.</summary>
    static void Frames(int n, Func<bool> until = null)
    {
        // The condition is tested before each step, so one that already holds steps no frame; n
        // caps the wait either way.
        for (int i = 0; i < n && (until == null || !until()); i++)
        {
            Host.Step();
            if (Host.SceneName != scene) Say("scene " + (scene = Host.SceneName));
            var ui = Find<DialogueUI>();
            var now = DialogueUI.Running && ui ? ui.Text.text : null;
            // line keeps the last text seen and turns null when no dialogue runs, so a line is
            // told once while shown and again only if it comes back after a gap.
            if (now != line && (line = now) != null) Say("dialogue: " + now);
            while (errors < Host.Exceptions.Count) Say("error in game code: " + Host.Exceptions[errors++].Message);
        }
    }

    static void Status(string what)
    {
        var pc = Player;
        if (pc)
        {
            var p = pc.transform.position;
            var mana = pc.GetComponent<Mana>();
            what += $": player ({p.x:0.00}, {p.y:0.00}) HP {pc.Health.HPLeft}/{pc.Health.MaxHP} mana {mana.Left}/{mana.Max}";
        }
        var money = Find<MoneyCounter>();
        if (money) what += $" money \"{money.Text.text}\"";
        var spawner = Find<EnemySpawner>();
        if (spawner) what += $" enemy HP {spawner.HPLeft}/{spawner.MaxHP}";
        Say(what);
    }

    static void SaySlot()
    {
        // anon is the FileName given to the menu's slot preview in Scenes.cs; the raw file text is
        // printed.
        var file = Path.Combine(Application.persistentDataPath, "anon.json");
        Say("save slot anon: " + (File.Exists(file) ? File.ReadAllText(file) : "(empty)"));
    }

    /// <summary>
    /// The action is held for exactly one frame and released before any later frame runs.
    /// </summary>
    static void Tap(string action)
    {
        var pad = Pad;
        Host.Perform(pad, action);
        Frames(1);
        Host.Release(pad, action);
    }

    static void Hold(Vector2 direction, int frames, Func<bool> until = null)
    {
        var pad = Pad;
        Host.Perform(pad, "Move", direction);
        Frames(frames, until);
        Host.Release(pad, "Move");
    }

    static void WalkTo(float x)
    {
        // dir is the sign toward x, and the stop test (position − x) × dir ≥ 0 holds once x is
        // reached or passed: from 2 toward 16.5, dir is 1 and walking stops at 16.5 or beyond,
        // within 600 frames, then 20 more let the player settle.
        float dir = Mathf.Sign(x - Player.transform.position.x);
        Hold(new Vector2(dir, 0), 600, () => (Player.transform.position.x - x) * dir >= 0);
        Frames(20);
    }

    public static void Play()
    {
        UnityEngine.Random.InitState(7);
        // Prefabs must run first, because the scene builders hand its blob, number, spark and dust
        // to the components they make.
        Prefabs();
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("StartingArea", StartingArea);
        Host.RegisterScene("NextArea", NextArea);
        SceneManager.LoadScene("MainMenu");
        Frames(10);
        Say($"slot \"{Find<SaveFilePreview>().FileName}\" shows: {Find<SaveFilePreview>().DifficultyText.text}");
        SaySlot();
        Host.Click(slot);
        Frames(2);
        Say("clicked the slot; new game panel open: " + (Find<NewGameUI>() != null));
        Host.Click(confirm);
        Frames(120);
        Status("new game");
        SaySlot();

        var pad = Pad;
        // Move stays held across the jump below and is released only after landing or after 40
        // more frames.
        Host.Perform(pad, "Move", Vector2.right);
        Frames(40);
        Status("walked right");
        Tap("Jump");
        Frames(20);
        Status("jumping");
        Frames(40, () => Player.Grounded);
        Host.Release(pad, "Move");
        Frames(10);
        Status("landed");

        // Fight: step up to the blob, open with a special (until one lands its cost), then jab until it drops.
        var spawner = Find<EnemySpawner>();
        // At most 40 rounds; specials++ runs only when mana is full, since && skips it otherwise,
        // so at most four specials are used before Attack taps take over.
        for (int i = 0, specials = 0; i < 40 && spawner.IsAlive && !Player.KO; i++)
        {
            float dx = spawner.Creature.transform.position.x - Player.transform.position.x;
            // Farther than 1.2 units away, Move is held 8 frames toward the blob; near but facing
            // away, a 2-frame press turns toward it.
            if (Mathf.Abs(dx) > 1.2f || Mathf.Sign(dx) != Player.Forward)
            {
                Hold(new Vector2(Mathf.Sign(dx), 0), Mathf.Abs(dx) > 1.2f ? 8 : 2);
                continue;
            }
            int before = spawner.HPLeft;
            var mana = Player.GetComponent<Mana>();
            var attack = mana.Left == mana.Max && specials++ < 4 ? "Special" : "Attack";
            Tap(attack);
            Frames(30);
            if (spawner.HPLeft != before) Status(attack.ToLower() + " hit");
        }
        Status(spawner.IsAlive ? "fight over, enemy standing" : "enemy dropped");
        Frames(150);

        // The coins lie at 8.5, 12 and 15.5, so walking to 16.5 passes all three.
        WalkTo(16.5f);
        Frames(60);
        Status("picked up coins");

        WalkTo(18.8f);
        // The villager stands at 19; up is held until the dialogue starts, then Space is pressed
        // every 20 frames, ten times at most, while it runs.
        Hold(Vector2.up, 30, () => DialogueUI.Running);
        for (int i = 0; i < 10 && DialogueUI.Running; i++)
        {
            Frames(20);
            Host.PressKey(KeyCode.Space);
        }
        Frames(20);
        Say("dialogue over");

        // The door is at 23 and leads to NextArea's West entrance.
        WalkTo(22.8f);
        Hold(Vector2.up, 5);
        Frames(120);
        Status("through the door");
        SaySlot();
        WalkTo(3);
        Status("walked on");

        Host.PressButton("Pause");
        Frames(2);
        Say("paused; quitting to the menu");
        Host.Click(quit);
        Frames(90);
        var preview = Find<SaveFilePreview>();
        Say($"slot \"{preview.FileName}\" shows: {preview.AreaText.text}, {preview.DifficultyText.text}");
        SaySlot();
        Host.Click(slot);
        Frames(120);
        Status("loaded the slot");
        SaySlot();
        Say($"done; {Host.Exceptions.Count} errors in game code");
    }
}
