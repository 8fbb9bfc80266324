// Replacement for the outside EncryptedPlayerPrefs helper, with just the members that GamePlay calls.
// Values are kept encrypted (AES) through PlayerPrefs, under hashed key names, so they outlive a
// restart; a missing value reads as the caller's default.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    static byte[] m_Key;

    /// <summary>Must run before any other member.</summary>
    public static void PrepareUse()
    {
        m_Key = SHA256.HashData(Encoding.UTF8.GetBytes("EncryptedPlayerPrefs"));
    }

    static string HashedKey(string key)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key)));
    }

    public static void SetString(string key, string value)
    {
        using Aes aes = Aes.Create();
        aes.Key = m_Key;
        byte[] sealedValue = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
        PlayerPrefs.SetString(HashedKey(key), Convert.ToBase64String(aes.IV.Concat(sealedValue).ToArray()));
    }

    public static string GetString(string key, string defaultValue)
    {
        string stored = PlayerPrefs.GetString(HashedKey(key), null);
        if (stored == null)
            return defaultValue;
        byte[] bytes = Convert.FromBase64String(stored);
        using Aes aes = Aes.Create();
        aes.Key = m_Key;
        return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static int GetInt(string key, int defaultValue)
    {
        return int.TryParse(GetString(key, null), out int value) ? value : defaultValue;
    }
}
