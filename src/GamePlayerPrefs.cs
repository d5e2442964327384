/*
 * Offers a PlayerPrefs-style API that passes each call to GameStorage, which keeps every value as
 * a string under a prefixed key.
 */
using UnityEngine;
using System;

public static class GamePlayerPrefs
{
    /// <summary>
    /// Save does nothing, because each Set call already hands its value to GameStorage.
    /// </summary>
    public static void Save() { }
    public static string GetString(string key, string def = "") { return GameStorage.GetValue (key, def); }
    public static int GetInt(string key, int def = 0) { return GameStorage.GetValue (key, def); }
    public static float GetFloat(string key, float def = 0f) { return GameStorage.GetValue (key, def); }
    public static bool GetBool (string key, bool def = false) { return GameStorage.GetValue (key, def); }

    public static void SetString(string key, string val) { GameStorage.SetValue(key, val); }
    public static void SetInt(string key, int val) { GameStorage.SetValue (key, val); }
    public static void SetFloat(string key, float val) { GameStorage.SetValue (key, val); }
    public static void SetBool(string key, bool val) { GameStorage.SetValue (key, val); }

    /// <summary>
    /// Reads the key as a string with a null default; since GameStorage returns the default for
    /// empty stored text, a key saved as an empty string reports as absent.
    /// </summary>
    public static bool HasKey(string key) { string ret = GameStorage.GetValue (key, null); return ret != null; }

    public static void DeleteKey(string key) { GameStorage.DeleteKeyValue (key); }
    /// <summary>
    /// Clearing every key is refused with an exception.
    /// </summary>
    public static void DeleteAll() { throw new Exception("DeleteAll is not possible with this version of GamePlayerPrefs"); }
}
