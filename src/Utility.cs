using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers the screens and packets share: number and time formats, chance rolls, delayed
/// calls, child lookup and the packet body's AES-128.
/// </summary>
public static partial class Utility
{
    public const int SecondInDay = 86400;
    public const int SecondInWeek = SecondInDay * 7;

    /// <summary>
    /// 1234567 reads "1,234,567".
    /// </summary>
    public static string InsertComma(long value)
    {
        return value.ToString("#,##0");
    }

    public static string InsertComma(float value)
    {
        return InsertComma((long)value);
    }

    /// <summary>
    /// Large counts in short form: 1500 reads "1.5K", 2000000 reads "2M".
    /// </summary>
    public static string Short_Num(long value)
    {
        if (value >= 1000000)
            return string.Format("{0:0.#}M", value / 1000000f);
        if (value >= 1000)
            return string.Format("{0:0.#}K", value / 1000f);
        return value.ToString();
    }

    /// <summary>
    /// The server's time now, from the seconds TimeManager keeps.
    /// </summary>
    public static DateTime GetTime()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return epoch.AddSeconds(MonoSingleton<TimeManager>.Instance.ServerTime).ToLocalTime();
    }

    /// <summary>
    /// True with a chance of rate in 100.
    /// </summary>
    public static bool Random(int rate)
    {
        return Random(rate, 0, 100);
    }

    /// <summary>
    /// True with a chance of rate in (max - min): a roll from min up to max is below min + rate.
    /// </summary>
    public static bool Random(int rate, int min, int max)
    {
        return UnityEngine.Random.Range(min, max) < min + rate;
    }

    public static IEnumerator DelayRun(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);

        if (callback != null)
            callback();
    }

    /// <summary>
    /// The child of that name; with isRecursive also the children's children.
    /// </summary>
    public static Transform GetChild(Transform parent, string name, bool isRecursive)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
                return child;

            if (isRecursive)
            {
                Transform found = GetChild(child, name, true);
                if (found != null)
                    return found;
            }
        }
        return null;
    }

    /// <summary>
    /// A server text holding one text per language, split by '|' in LanguageType order; the
    /// first stands for a language it lacks.
    /// </summary>
    public static string MultiLangMsg(string message)
    {
        if (string.IsNullOrEmpty(message))
            return string.Empty;

        string[] texts = message.Split('|');
        int index = (int)OptionConfig.Language;
        return (index >= 0 && index < texts.Length) ? texts[index] : texts[0];
    }

    public static string GetStatName(int index)
    {
        return MessageManager.GetMessage(MessageID.eStatName_Attack + (index - 1));
    }

    public static string GetArmyTypeName(ArmyType type)
    {
        return "icon_army_" + type.ToString().ToLower();
    }

    /// <summary>
    /// The real-money price of a store item as the table keeps it.
    /// </summary>
    public static float GetCachePriceValue(float price)
    {
        return price;
    }

    public static string GetCachePrice(float price, bool isComma)
    {
        return isComma ? InsertComma(price) : price.ToString("0.##");
    }

    /// <summary>
    /// AES-128 in CBC mode with a zero IV and PKCS7 padding over the UTF-8 text. The game server
    /// stand-in uses this same pair.
    /// </summary>
    public static byte[] AES_Encrypt128(string text, byte[] key)
    {
        using (Aes aes = CreateAes(key))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }
    }

    public static string AES_Decrypt128(byte[] data, byte[] key)
    {
        using (Aes aes = CreateAes(key))
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            byte[] plain = decryptor.TransformFinalBlock(data, 0, data.Length);
            return Encoding.UTF8.GetString(plain);
        }
    }

    private static Aes CreateAes(byte[] key)
    {
        Aes aes = Aes.Create();
        aes.KeySize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = key;
        aes.IV = new byte[16];
        return aes;
    }
}
