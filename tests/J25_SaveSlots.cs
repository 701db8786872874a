/*
 * Tests save slots: starting a new game in an empty slot, the preview of a written save, delete
 * mode and stored settings restored on load. Game creates the save and scene-transition managers
 * and registers a StartingArea scene whose Entrance sets the entered flag. Slot builds a
 * SaveFilePreview for a file name plus a SaveFileInteract whose button click either opens the
 * new-game UI or loads, and Write puts a save file straight to disk so previews have data to show.
 * Each Slot call replaces newGame and def, so they refer to the last slot built.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class J25_SaveSlots : GameTest
{
    GameObject newGame, def;
    bool entered;

    void Game()
    {
        new GameObject("Saves", typeof(SaveManager), typeof(SceneTransitionManager));
        new GameObject("Events", typeof(EventSystem));
        // The scene factory runs when StartingArea loads, so entered shows that the load actually
        // reached the scene.
        Host.RegisterScene("StartingArea", () => new GameObject("Door").AddComponent<Entrance>().OnEnter.AddListener(() => entered = true));
    }

    SaveFilePreview Slot(string file, params string[] icons)
    {
        var go = Inactive("Slot " + file);
        var p = go.AddComponent<SaveFilePreview>();
        p.FileName = file;
        p.AreaText = go.AddComponent<TextMeshProUGUI>();
        p.DifficultyText = New<TextMeshProUGUI>();
        p.Socks = New<Image>();
        p.Bow = New<Image>();
        p.IconsParent = new GameObject("Icons").transform;
        // Each icon name doubles as the save flag whose presence shows or hides that icon.
        foreach (var i in icons) new GameObject(i).transform.SetParent(p.IconsParent);
        p.StageDictionary = ScriptableObject.CreateInstance<StageDictionary>();
        // Maps the stored stage file name to the area name shown in the preview.
        p.StageDictionary.StageNames = new[] { new StageDictionary.StringTouple { file = "StartingArea", name = "Meadow" } };
        p.ShopUnlockTrack = ScriptableObject.CreateInstance<ShopUnlockTrack>();
        // The only equipment defined is named RedSocks, so the saved legs or head names are
        // matched against it.
        var socks = ScriptableObject.CreateInstance<Equipment>();
        socks.name = "RedSocks";
        socks.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        p.ShopUnlockTrack.Socks = new[] { socks };
        p.ShopUnlockTrack.Bows = new Equipment[0];
        var i2 = go.AddComponent<SaveFileInteract>();
        i2.NewGameUI = newGame = Inactive("New game");
        i2.DefaultUI = def = new GameObject("Slots");
        go.AddComponent<Button>().onClick.AddListener(i2.ClickOn);
        go.SetActive(true);
        return p;
    }

    static T New<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    static Button Button(SaveFilePreview slot) => slot.GetComponent<Button>();

    [Fact]
    public void J25_new_game_writes_a_slot_that_a_load_restores()
    {
        Game();
        var slot = Slot("anon", "Key", "Crystal");
        var easy = new GameObject("Easy").AddComponent<Toggle>();
        new GameObject("Options").AddComponent<DifficultyController>().HardEnemies = easy;
        Host.Step(1);
        // An empty slot is expected to show "New Game" in place of a difficulty.
        Assert.Equal("New Game", slot.DifficultyText.text);
        // The Easy toggle is on before the click, so the new save records easy difficulty.
        Host.SetToggle(easy, true);
        Host.Click(Button(slot));
        Assert.True(newGame.activeSelf);
        Assert.False(def.activeSelf);
        var ui = newGame.AddComponent<NewGameUI>();
        ui.palette = 2;
        ui.Confirm();
        Host.Step(3);
        Assert.Equal("StartingArea", Host.SceneName);
        Assert.True(entered);
        SaveFile.current.SetFlag("Key", true);

        // Tears down the whole scene and clears static state so the second half reads only what
        // was written to disk.
        Host.Reset();
        SaveFile.current = null;
        Difficulty.DifficultyLevel = Difficulty.Level.medium;
        Game();
        slot = Slot("anon", "Key", "Crystal");
        Host.Step(1);
        Assert.Equal("Easy", slot.DifficultyText.text);
        Assert.Equal("Meadow", slot.AreaText.text);
        // Only the Key flag was set, so the first icon shows and the Crystal icon stays hidden.
        Assert.True(slot.IconsParent.GetChild(0).gameObject.activeSelf);
        Assert.False(slot.IconsParent.GetChild(1).gameObject.activeSelf);
        Host.Click(Button(slot));
        Host.Step(3);
        Assert.Equal("StartingArea", Host.SceneName);
        Assert.True(SaveFile.current.HasFlag("Key"));
        Assert.Equal(Difficulty.Level.easy, Difficulty.DifficultyLevel);
        Assert.Equal(2, PalettePicker.Current);
        Assert.Empty(Host.Exceptions);
        // Clears the static easy-mode flag so it does not leak into later tests.
        DifficultyController.EasyMode = false;
    }

    static void Write(string name, int difficulty, string legs = null, string head = null, int color = 0)
    {
        // Builds a save in memory with the given difficulty number, worn items and colour, and
        // writes it with Save.
        var f = new SaveFile(name);
        f.Data.color = color;
        f.Data.stage = "StartingArea";
        f.Data.difficulty = difficulty;
        f.Data.legs = legs;
        f.Data.head = head;
        f.Save();
    }

    [Fact]
    public void Preview_names_each_difficulty_and_shows_the_worn_items()
    {
        Game();
        Write("b", 2, "RedSocks");
        var slot = Slot("b");
        Host.Step(1);
        // Legs saved as RedSocks should show the socks image with that item's sprite, while the
        // empty head leaves the bow hidden.
        Assert.True(slot.Socks.enabled);
        Assert.Same(slot.ShopUnlockTrack.Socks[0].sprite, slot.Socks.sprite);
        Assert.False(slot.Bow.enabled);
        // Difficulty numbers 2 and 3 map to Hard and Brutal, and 7, outside those shown, is
        // expected to show Normal.
        foreach (var (d, label) in new[] { (2, "Hard"), (3, "Brutal"), (7, "Normal") })
        {
            Write("b", d, "", "RedSocks");
            slot.Refresh();
            Assert.Equal(label, slot.DifficultyText.text);
        }
        Assert.False(slot.Socks.enabled);
        Assert.True(slot.Bow.enabled);
        // With legs empty and head RedSocks, the socks image hides and the bow image shows the
        // RedSocks sprite.
        Assert.Same(slot.ShopUnlockTrack.Socks[0].sprite, slot.Bow.sprite);
    }

    [Fact]
    public void Delete_mode_deletes_the_clicked_slot_once_then_clicks_load_again()
    {
        Game();
        Write("a", 1);
        Write("b", 1);
        var a = Slot("a");
        var b = Slot("b");
        var go = Inactive("Delete");
        var del = go.AddComponent<FileDeleteButton>();
        del.textMesh = go.AddComponent<TextMeshProUGUI>();
        del.GlowColor.colorKeys = new[] { new GradientColorKey(Color.gray, 0), new GradientColorKey(Color.gray, 1) };
        del.DefaultColor = Color.white;
        del.FileDeleteColor = Color.gray;
        del.FileDefaultColor = Color.black;
        del.fileButtons = new[] { Button(a), Button(b) };
        go.SetActive(true);
        Host.Step(1);
        // Outside delete mode each file button's selected colour is FileDefaultColor.
        Assert.Equal(Color.black, Button(b).colors.selectedColor);
        del.DeleteMode = true;
        Host.Step(1);
        Assert.Equal(Color.gray, del.textMesh.color);
        Assert.True(b.GetComponent<SaveFileInteract>().DeleteMode);
        Host.Click(Button(a));
        Host.Step(1);
        // A click in delete mode removes that slot's JSON file, then the slot shows "New Game" and
        // the delete text returns to DefaultColor.
        Assert.False(File.Exists(Path.Combine(DataPath, "a.json")));
        Assert.Equal("New Game", a.DifficultyText.text);
        Assert.Equal(Color.white, del.textMesh.color);
        var i = a.GetComponent<SaveFileInteract>();
        i.EngageDeleteMode();
        a.gameObject.SetActive(false);
        a.gameObject.SetActive(true);
        // Disabling and re-enabling the slot is expected to clear a delete mode it had engaged.
        Assert.False(i.DeleteMode);
        Host.Click(Button(b));
        Host.Step(3);
        // After deletion clicks load again: clicking b loads its stage.
        Assert.Equal("StartingArea", Host.SceneName);
    }

    [Fact]
    public void Speedrun_flag_and_stored_difficulty_and_palette_come_back_on_load()
    {
        Game();
        // Palette -1 with speedrun mode; loading it should keep medium difficulty.
        SaveManager.Instance.Create("s", -1, GameMode.Mode.speedrun);
        Host.Step(3);
        Assert.Equal(Difficulty.Level.medium, Difficulty.DifficultyLevel);
        Assert.Equal(-1, PalettePicker.Current);
        Assert.Equal(GameMode.Mode.speedrun, GameMode.Current);
        Write("h", 3, color: 1);
        SaveManager.Instance.Load("h");
        Host.Step(3);
        Assert.Equal(Difficulty.Level.brutal, Difficulty.DifficultyLevel);
        Assert.Equal(1, PalettePicker.Current);
        // Loading h, written with difficulty 3 and colour 1, gives brutal and palette 1, and a
        // save without speedrun mode sets standard.
        Assert.Equal(GameMode.Mode.standard, GameMode.Current);
        SaveManager.Instance.Load("s");
        Assert.Equal(GameMode.Mode.speedrun, GameMode.Current);
        Assert.Equal(Difficulty.Level.medium, Difficulty.DifficultyLevel);
        // Restores the static game mode so later tests start in standard mode.
        GameMode.Current = GameMode.Mode.standard;
    }
}
