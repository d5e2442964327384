/*
 * Keeps game values as strings in Soomla's KeyValueStorage under keys prefixed with "game.", so
 * "TopDistance" is stored as "game.TopDistance".
 */
using System;
using UnityEngine;
using Soomla;

public static class GameStorage
{
    private const string GAME_KEY_PREFIX = "game.";

    public static string GetValue(string key, string def = "")
    {
        string val = KeyValueStorage.GetValue (GenerateDBKey (key));
        // A missing or empty value yields def, which may itself be null.
        if (string.IsNullOrEmpty (val)) { val = def; }
        return val;
    }

    /// <summary>
    /// Typed getters turn the default into text, fetch the value, then parse it back:
    /// GetValue("Quality", 2) with nothing stored returns "2", which becomes 2. A stored value that
    /// is not a valid number or bool makes Convert throw.
    /// </summary>
    public static int GetValue(string key, int def = 0) { return Convert.ToInt32 (GetValue (key, Convert.ToString (def))); }
    public static float GetValue(string key, float def = 0f) { return (float) Convert.ToDouble (GetValue (key, Convert.ToString (def))); }
    public static bool GetValue(string key, bool def = false) { return Convert.ToBoolean (GetValue (key, Convert.ToString (def))); }

    public static void SetValue(string key, string val) { KeyValueStorage.SetValue (GenerateDBKey (key), val); }
    public static void SetValue(string key, int val) { SetValue (key, Convert.ToString (val)); }
    public static void SetValue(string key, float val) { SetValue (key, Convert.ToString (val)); }
    public static void SetValue(string key, bool val) { SetValue (key, Convert.ToString (val)); }

    public static void DeleteKeyValue(string key) { KeyValueStorage.DeleteKeyValue (GenerateDBKey (key)); }

    private static string GenerateDBKey(string key) { return string.Format ("{0}{1}", GAME_KEY_PREFIX, key); }
}
