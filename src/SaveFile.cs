using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One save slot, kept as JSON in its own file under Application.persistentDataPath. Setting a
/// flag writes the file; the scene transition and a change of the worn outfit write it too.
/// </summary>
public class SaveFile
{
    public static SaveFile current;

    public SaveData Data { get; private set; } = new SaveData();
    readonly string path;

    public SaveFile(string fileName)
    {
        path = PathFor(fileName);
    }

    static string PathFor(string fileName) => Path.Combine(Application.persistentDataPath, fileName + ".json");

    public static bool Exists(string fileName) => File.Exists(PathFor(fileName));

    public static void Delete(string fileName) => File.Delete(PathFor(fileName));

    /// <summary>
    /// Reads a slot without making it current.
    /// </summary>
    public static SaveFile Load(string fileName)
    {
        var file = new SaveFile(fileName);
        file.Data = JsonUtility.FromJson<SaveData>(File.ReadAllText(file.path));
        return file;
    }

    public void Save()
    {
        File.WriteAllText(path, JsonUtility.ToJson(Data));
    }

    public IEnumerable<string> FlagEnum => Data.Unlocks;

    public bool HasFlag(string flag) => Data.Unlocks.Contains(flag);

    public void SetFlag(string flag, bool value)
    {
        if (HasFlag(flag) == value) return;
        if (value) Data.Unlocks.Add(flag);
        else Data.Unlocks.Remove(flag);
        Save();
    }
}
