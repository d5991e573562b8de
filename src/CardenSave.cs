/*
 * The game's key-value save. Values are handed on to the engine's PlayerPrefs, which keeps them
 * across a restart once saved; a checkpoint request saves at once.
 */
using UnityEngine;

public static class CardenSave
{
    public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
    public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    public static int GetInt(string key) => PlayerPrefs.GetInt(key);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    public static void Save() => PlayerPrefs.Save();
    public static void RequestCheckpoint() => Save();
}
