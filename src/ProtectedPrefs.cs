/*
 * Every setter writes the value to PlayerPrefs and then, under the key plus #check, the hex
 * SHA-256 of the key, the value's type name and its invariant text. Every getter recomputes that
 * hash from the value it reads and returns the type's default on a mismatch. Because the type name
 * is hashed, reading a key through a getter of another type also yields the default.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's save store over PlayerPrefs. Each value is stored with a check of its key and value, so a
/// value changed outside the game reads as unset (0, 0f or "").
/// </summary>
public static class ProtectedPrefs
{
    const string CheckSuffix = "#check";

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        Sign(key, value);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        Sign(key, value);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        Sign(key, value);
    }

    public static int GetInt(string key)
    {
        int value = PlayerPrefs.GetInt(key);
        return IsSigned(key, value) ? value : 0;
    }

    public static float GetFloat(string key)
    {
        float value = PlayerPrefs.GetFloat(key);
        return IsSigned(key, value) ? value : 0f;
    }

    public static string GetString(string key)
    {
        string value = PlayerPrefs.GetString(key);
        return IsSigned(key, value) ? value : "";
    }

    public static bool HasKey(string key)
    {
        // Both the value and its check must exist, which is why DeleteKey removes the two
        // together.
        return PlayerPrefs.HasKey(key) && PlayerPrefs.HasKey(key + CheckSuffix);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.DeleteKey(key + CheckSuffix);
    }

    static void Sign(string key, object value)
    {
        PlayerPrefs.SetString(key + CheckSuffix, Check(key, value));
    }

    static bool IsSigned(string key, object value)
    {
        return PlayerPrefs.GetString(key + CheckSuffix) == Check(key, value);
    }

    static string Check(string key, object value)
    {
        // SetInt("Rope", 80) hashes the text Rope=Int32:80, while GetFloat("Rope") would hash
        // Rope=Single:..., so the two never match.
        string text = key + "=" + value.GetType().Name + ":" + Convert.ToString(value, CultureInfo.InvariantCulture);
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
