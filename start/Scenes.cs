// The scenes of the start program: each builder creates the objects the scene holds, with the game's own components
// and their inspector fields set, as a scene file would; assets a scene refers to are made in code.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Yarn.Unity;

static partial class Session
{
    // ---- the scenes ----

    static readonly List<GameObject> made = new List<GameObject>(), off = new List<GameObject>();
    /// <summary>
    /// blob, number, spark and dust are built once in Prefabs and shared by every stage; canvas and
    /// the three buttons are replaced by each scene build, so Program's clicks reach the current
    /// scene's objects.
    /// </summary>
    static GameObject blob, number, spark, dust, canvas;
    static Button slot, confirm, quit;

    /// <summary>
    /// Objects start inactive, so every component and field is in place before Wake activates them;
    /// made collects them for that.
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, string layer = null, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent) go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y);
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        made.Add(go);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent: parent).AddComponent<T>();

    /// <summary>
    /// The collider is w by h, centred on (x, y), on the Solid layer and not a trigger unless the
    /// caller says otherwise.
    /// </summary>
    static GameObject Box(string name, float x, float y, float w, float h, string layer = "Solid", bool trigger = false, GameObject parent = null)
    {
        var go = Obj(name, x, y, layer, parent);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>Wakes what the builder made, as a scene load does; objects saved inactive stay so.</summary>
    static void Wake()
    {
        // Objects listed in off stay inactive; both lists are emptied so the next builder starts
        // afresh.
        foreach (var go in made) go.SetActive(!off.Contains(go));
        made.Clear();
        off.Clear();
    }

    /// <summary>
    /// 4410 mono samples at 44100 Hz make a clip of 0.1 seconds.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);
    /// <summary>
    /// Each sprite shows an 8×8 texture at 16 pixels per unit, so it is half a world unit square,
    /// with its pivot at the centre.
    /// </summary>
    static List<Sprite> Sprites(int n) =>
        Enumerable.Range(0, n).Select(_ => Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 16)).ToList();

    static GameObject Hearts(string name, GameObject parent)
    {
        var display = Add<HeartDisplay>(name, parent);
        display.Sprites = Sprites(5);
        display.Hearts = new List<Image> { Add<Image>("Heart", display.gameObject) };
        return display.gameObject;
    }

    /// <summary>
    /// force pushes along x only; powClip is empty and MomentumMultiplier is 0.5 in every part.
    /// </summary>
    static AnimationComponent Part(AnimationComponentType type, int start, int frames, DamageCategory category = default, float force = 0) =>
        new AnimationComponent { type = type, startFrame = start, activeFrames = frames, DamageCategory = category, powClip = "", force = new Vector2(force, 0), MomentumMultiplier = 0.5f };

    static AttackPattern Pattern(string clip, int duration, params AnimationComponent[] parts)
    {
        var frames = ScriptableObject.CreateInstance<FrameData>();
        frames.name = frames.AnimationClip = clip;
        frames.duration = duration;
        // The cancel frame falls six frames before the end, e.g. 12 for the 18-frame Jab; the
        // empty Chain means no pattern follows.
        frames.cancelFrame = duration - 6;
        frames.Components = parts;
        var pattern = ScriptableObject.CreateInstance<AttackPattern>();
        pattern.name = clip;
        pattern.FrameData = frames;
        pattern.Chain = new FrameData[0];
        return pattern;
    }

    /// <summary>What every scene holds: managers (later copies remove themselves), UI events, the fader and dialogue.</summary>
    static void Common()
    {
        // SaveManager and SceneTransitionManager destroy a later copy in Awake, so the ones from
        // the first scene stay across loads.
        Add<SaveManager>("Save Manager");
        Add<SceneTransitionManager>("Scene Transition Manager");
        Add<Volume>("Volume").audioModule = new AudioMixer();
        Add<EventSystem>("Event System");
        canvas = Obj("Canvas");
        // The fader starts clear; SceneTransitionManager fades out only when the fader is not
        // already black.
        Add<OverlayFader>("Fader", canvas).GetComponent<Image>().color = Color.clear;
        var runner = Add<DialogueRunner>("Dialogue Runner");
        var ui = runner.gameObject.AddComponent<DialogueUI>();
        off.Add(ui.TextBox = Obj("Text Box", parent: canvas));
        ui.Text = Add<TextMeshProUGUI>("Line", ui.TextBox);
        runner.dialogueUI = ui;
    }

    static void MainMenu()
    {
        Common();
        var menu = Add<MainMenu>("Main Menu", canvas);
        menu.extraButton = Add<Button>("Extras", menu.gameObject);
        menu.extraButton.interactable = false;
        var slotGo = Obj("Save Slot", parent: canvas);
        var shown = Obj("Slot Preview", parent: slotGo);
        var newGame = Obj("New Game", parent: slotGo);
        var preview = slotGo.AddComponent<SaveFilePreview>();
        preview.FileName = "anon";
        preview.AreaText = Add<TextMeshProUGUI>("Area", shown);
        preview.DifficultyText = Add<TextMeshProUGUI>("Difficulty", shown);
        preview.Socks = Add<Image>("Socks", shown);
        preview.Bow = Add<Image>("Bow", shown);
        preview.IconsParent = Obj("Icons", parent: shown).transform;
        // The icon has the name of the unlock SaveManager.Create adds in speedrun mode.
        Add<Image>("Speedrun", preview.IconsParent.gameObject);
        preview.StageDictionary = ScriptableObject.CreateInstance<StageDictionary>();
        // Each scene file name maps to the name the preview shows; both registered stages are
        // listed.
        preview.StageDictionary.StageNames = new[]
        {
            new StageDictionary.StringTouple { file = "StartingArea", name = "Starting Area" },
            new StageDictionary.StringTouple { file = "NextArea", name = "Next Area" },
        };
        var track = preview.ShopUnlockTrack = ScriptableObject.CreateInstance<ShopUnlockTrack>();
        // One empty array serves all three equipment lists.
        track.Socks = track.Bows = track.Specials = new Equipment[0];
        var interact = slotGo.AddComponent<SaveFileInteract>();
        interact.NewGameUI = newGame;
        interact.DefaultUI = shown;
        slot = slotGo.AddComponent<Button>();
        slot.onClick.AddListener(interact.ClickOn);
        var ui = newGame.AddComponent<NewGameUI>();
        ui.DifficultyController = newGame.AddComponent<DifficultyController>();
        ui.DifficultyController.HardEnemies = Add<Toggle>("Easy Enemies", newGame);
        confirm = Add<Button>("Confirm", newGame);
        confirm.onClick.AddListener(ui.Confirm);
        off.Add(newGame);
        Wake();
    }

    /// <summary>A stage: floor and walls, camera rig, the effects the game's statics use, the player, HUD and pause menu.</summary>
    static void Stage(float width)
    {
        Common();
        // The floor spans x from −3 to width − 3 with its top at y 0; each wall is 1 wide and 8
        // tall, just past the floor's ends. For width 30: floor −3 to 27, walls −4 to −3 and 27 to
        // 28.
        Box("Floor", width / 2 - 3, -0.5f, width, 1);
        Box("West Wall", -3.5f, 4, 1, 8);
        Box("East Wall", width - 2.5f, 4, 1, 8);
        var rig = Obj("Camera Rig", 0, 2);
        rig.AddComponent<CameraFollow>();
        // The hierarchy is rig, then the ScreenShake object, then Main Camera, with no offset on
        // the camera itself.
        var cam = Obj("Main Camera", parent: Add<ScreenShake>("Shake", rig).gameObject);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        var numbers = Add<FloatingNumbers>("Floating Numbers");
        numbers.prefab = number;
        numbers.HurtColor = new Color(1, 0.3f, 0.3f);
        numbers.HealColor = new Color(0.3f, 1, 0.3f);
        var hits = Add<HitEffectPool>("Hit Effects");
        // All four hit effect kinds use the one spark prefab.
        hits.Small = hits.Big = hits.Low = hits.SRK = spark;

        var player = Obj("Player", 0, 0.5f, "Player");
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        // The action names are the ones Program performs; Block is created but never pressed
        // there.
        player.AddComponent<PlayerInput>().actions = Host.CreateActions("Move", "Attack", "Block", "Jump", "Special");
        var health = player.AddComponent<Health>();
        health.MaxHP = 30;
        health.EasyMultiplier = 1;
        player.AddComponent<Mana>().Max = 36;
        player.AddComponent<PlatformingController>().push = true;
        player.AddComponent<NewInputSystem>();
        var attacks = player.AddComponent<AttackController>();
        // The kick hitbox sits at x −0.8: sprites face left, so local −x is in front when the
        // player is not turned.
        attacks.KickHitbox = Box("Kick Hitbox", -0.8f, 0, 1, 1, "Hitbox", true, player).GetComponent<Collider2D>();
        // Jab strikes on frames 4 to 6 of 18 and can be cancelled from frame 12; its ground
        // friction covers all 18 frames.
        attacks.NeutralAttack = Pattern("Jab", 18, Part(AnimationComponentType.strike, 4, 3, DamageCategory.light), Part(AnimationComponentType.groundFriction, 0, 18));
        attacks.ForwardAttack = Pattern("Kick", 24, Part(AnimationComponentType.addForce, 2, 1, force: 2), Part(AnimationComponentType.strike, 6, 3, DamageCategory.medium));
        attacks.AirAttack = Pattern("Air Kick", 20, Part(AnimationComponentType.strike, 3, 6, DamageCategory.light));
        attacks.GroundSpecial = Pattern("Burst", 30, Part(AnimationComponentType.strike, 8, 4, DamageCategory.heavy), Part(AnimationComponentType.groundFriction, 0, 30));
        player.AddComponent<PlatformingAnimator>().JumpClip = dust;
        player.AddComponent<PlayerInventory>();
        off.Add(player.AddComponent<InteractController>().marker = Obj("Interact Marker", 0, 1, parent: player));
        var sounds = player.AddComponent<Sounds>();
        sounds.StepSound = Clip("step");
        sounds.HurtSound = Clip("hurt");
        Add<ResetManager>("Reset Manager").Player = player.transform;

        var hud = Obj("HUD", parent: canvas);
        var hp = Add<HealthDisplay>("Health", hud);
        hp.TargetHealth = player;
        hp.Portrait = Add<Image>("Portrait", hp.gameObject);
        // Of the five faces, 0 is healthy, 4 is KO and 1 to 3 are the in-between health sprites.
        var faces = Sprites(5);
        hp.HealthySprite = faces[0];
        hp.KOSprite = faces[4];
        hp.HealthSprites = faces.GetRange(1, 3).ToArray();
        hp.HealthBar = Hearts("Hearts", hp.gameObject);
        var mana = Add<ManaBar>("Mana", hud);
        mana.manaBar = Hearts("Mana Bar", mana.gameObject);
        mana.maxBar = Hearts("Mana Max", mana.gameObject);
        mana.ActiveSprites = Sprites(5);
        mana.InactiveSprites = Sprites(5);
        var money = Add<MoneyCounter>("Money", hud);
        money.Text = money.gameObject.AddComponent<TextMeshProUGUI>();
        money.smolCoinClip = money.lastCoinClip = money.bigCoinClip = Clip("coin");

        var pause = Add<PauseMenu>("Pause Menu", canvas);
        off.Add(pause.Background = Obj("Pause Background", parent: pause.gameObject));
        // The quit button is also the pause menu's default selection and the button Program clicks
        // to leave the stage.
        pause.DefaultSelection = quit = pause._quitButton = Add<Button>("Quit To Menu", pause.Background);
    }

    static void Entrance(string name, float x, TransitionTypes type)
    {
        // Entrances stand at y 0.5, the player's starting height, so a player moved onto one keeps
        // that height.
        var e = Obj("Entrance " + name, x, 0.5f).AddComponent<Entrance>();
        e.EntranceName = name;
        e.transition = type;
    }

    static void StartingArea()
    {
        Stage(30);
        // Entrance 1 is the one SaveManager.Begin asks for when a game starts or loads.
        Entrance("1", 0, TransitionTypes.Fade);
        Box("Checkpoint", 2, 1, 1, 1, "PhysicsTriggers", true).AddComponent<Checkpoint>();
        // The spawner at x 6 clones the blob prefab; Program fights that blob before walking on
        // east.
        Obj("Blob Spawner", 6, 0.5f).AddComponent<EnemySpawner>().Prefab = blob;
        foreach (var x in new[] { 8.5f, 12f, 15.5f })
        {
            var coin = Obj("Coin", x, 1, "Pickups");
            coin.AddComponent<BoxCollider2D>().isTrigger = true;
            coin.AddComponent<SpriteRenderer>();
            coin.AddComponent<Coin>();
        }
        var talk = Box("Villager", 19, 1, 1, 2, "Interactable", true).AddComponent<InteractableDialoguestarter>();
        // A Yarn node titled Start with two lines; StartNode must match that title.
        talk.YarnFile = new TextAsset("title: Start\n---\nHello there.\nThe door to the east leads on.\n===");
        talk.StartNode = "Start";
        var door = Box("Door", 23, 1, 1, 2, "Interactable", true).AddComponent<InteractableTransition>();
        door.targetScene = "NextArea";
        door.targetEntrance = "West";
        Wake();
    }

    static void NextArea()
    {
        Stage(16);
        Entrance("West", 0, TransitionTypes.ZipRight);
        // NextArea also needs entrance 1, because SaveManager.Begin resumes every loaded save
        // there.
        Entrance("1", 6, TransitionTypes.Fade);
        Wake();
    }

    /// <summary>Prefab assets: the blob the spawner clones, a floating number, a hit spark and jump dust.</summary>
    static void Prefabs()
    {
        blob = Host.Prefab("Blob");
        blob.layer = LayerMask.NameToLayer("Enemy");
        blob.AddComponent<Rigidbody2D>();
        blob.AddComponent<BoxCollider2D>();
        blob.AddComponent<SpriteRenderer>();
        blob.AddComponent<Animator>();
        blob.AddComponent<Health>().MaxHP = 20;
        // The Bump child is made through Box, so it goes into made and the Wake at the end of
        // Prefabs activates it.
        var passive = Box("Bump", 0, 0, 1, 1, "Hitbox", true, blob).AddComponent<PassiveHitbox>();
        passive.Collider = passive.GetComponent<Collider2D>();
        passive.damage = 3;
        var b = blob.AddComponent<Blob>();
        b._PassiveHitbox = passive;
        // Both strike hurtboxes reuse the bump's collider.
        b.StrikeHurtbox = b.QuickStrikeHurtbox = passive.Collider;
        number = Host.Prefab("Number");
        number.AddComponent<TextMeshPro>();
        number.AddComponent<Animator>();
        (spark = Host.Prefab("Hit Spark")).AddComponent<SpriteRenderer>();
        (dust = Host.Prefab("Jump Dust")).AddComponent<SpriteRenderer>();
        Wake();
    }
}
