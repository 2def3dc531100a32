/*
 * Wrapper over PlayerPrefs that uses each PrefsKind's name as the key of a stored int; Save writes
 * the prefs out.
 */
using UnityEngine;

public static class Prefs
{
    public static int GetInt(PrefsKind kind, int defaultValue)
    {
        return PlayerPrefs.GetInt(kind.ToString(), defaultValue);
    }

    public static void SetInt(PrefsKind kind, int value)
    {
        PlayerPrefs.SetInt(kind.ToString(), value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
