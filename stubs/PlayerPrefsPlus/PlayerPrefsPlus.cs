// Stand-in for the PlayerPrefsPlus plug-in, written for this project: it keeps the values in
// Unity's PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsPlus
{
    public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
    public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
}
