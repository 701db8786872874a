using UnityEngine;

/// <summary>
/// Makes a slot current and starts its stage. Difficulty, game mode and palette are statics the
/// game reads, set here from the slot.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance { get; private set; }

    public SaveFile SaveFile => SaveFile.current;

    void Awake()
    {
        // The first one persists; copies in later scenes remove themselves.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool HasSave(string fileName) => SaveFile.Exists(fileName);

    public void Create(string fileName, int palette, GameMode.Mode mode)
    {
        var file = new SaveFile(fileName);
        file.Data.color = palette;
        file.Data.difficulty = (int)(DifficultyController.EasyMode ? Difficulty.Level.easy : Difficulty.Level.medium);
        file.Data.stage = "StartingArea";
        if (mode == GameMode.Mode.speedrun) file.Data.Unlocks.Add("Speedrun");
        file.Save();
        GameMode.Current = mode;
        Begin(file);
    }

    /// <summary>
    /// The mode is not stored apart from the "Speedrun" flag, so other saves load as standard.
    /// </summary>
    public void Load(string fileName)
    {
        var file = SaveFile.Load(fileName);
        GameMode.Current = file.HasFlag("Speedrun") ? GameMode.Mode.speedrun : GameMode.Mode.standard;
        Begin(file);
    }

    public void Delete(string fileName)
    {
        SaveFile.Delete(fileName);
    }

    /// <summary>
    /// The save holds only the stage, so play resumes at its entrance "1", the default name.
    /// </summary>
    void Begin(SaveFile file)
    {
        SaveFile.current = file;
        Difficulty.DifficultyLevel = (Difficulty.Level)file.Data.difficulty;
        PalettePicker.Current = file.Data.color;
        SceneTransitionManager.Instance.StartTransition(file.Data.stage, "1");
    }
}
