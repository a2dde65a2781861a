using System.IO;
using UnityEngine;

/// <summary>
/// Keeps each save as a JSON file named after it under persistentDataPath.
/// </summary>
public static class SaveGameSystem
{
    public static void SaveGame(MainSave save, string name)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetPath(name), JsonUtility.ToJson(save));
    }

    public static MainSave LoadGame(string name)
    {
        return JsonUtility.FromJson<MainSave>(File.ReadAllText(GetPath(name)));
    }

    public static bool DoesSaveGameExist(string name)
    {
        return File.Exists(GetPath(name));
    }

    static string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".sav");
    }
}
