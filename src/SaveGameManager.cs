using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves each registered entry as JSON in its own file under Application.persistentDataPath and
/// hands it back on Load. Only mandatory data is registered in this game.
/// </summary>
public class SaveGameManager : Singleton<SaveGameManager>
{
    private readonly Dictionary<string, ISaveData> mMandatoryData = new Dictionary<string, ISaveData>();

    public void RegisterMandatoryData(string key, ISaveData data)
    {
        mMandatoryData[key] = data;
    }

    /// <summary>
    /// Hands each entry its stored text, or null where nothing is stored yet.
    /// </summary>
    public void Load(bool loadMandatory, bool loadOptional)
    {
        if (!loadMandatory)
            return;

        foreach (var pair in mMandatoryData)
        {
            string path = GetPath(pair.Key);
            pair.Value.SetData(File.Exists(path) ? File.ReadAllText(path) : null);
        }
    }

    public void Save(bool saveMandatory, bool saveOptional)
    {
        if (!saveMandatory)
            return;

        Directory.CreateDirectory(Application.persistentDataPath);
        foreach (var pair in mMandatoryData)
        {
            File.WriteAllText(GetPath(pair.Key), JsonUtility.ToJson(pair.Value.GetData()));
        }
    }

    private static string GetPath(string key)
    {
        return Path.Combine(Application.persistentDataPath, key + ".json");
    }
}
