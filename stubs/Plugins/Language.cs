// Replacement for the localization package: current language in PlayerPrefs, strings from Languages/<CODE>.txt files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum LanguageCode
{
    EN,
    RU,
    UK,
    ID,
    RO,
    ZH,
    ZH_TW,
    ES,
    JA
}

public static class Language
{
    const string PrefsKey = "Language";
    static readonly Dictionary<LanguageCode, Dictionary<string, string>> sStrings = new Dictionary<LanguageCode, Dictionary<string, string>>();

    public static LanguageCode CurrentLanguage()
    {
        LanguageCode code;
        return Enum.TryParse(PlayerPrefs.GetString(PrefsKey, "EN"), true, out code) ? code : LanguageCode.EN;
    }

    // Takes an enum name such as "ru" or "ZH_TW" (a '-' reads as '_'); an unknown name changes nothing.
    public static void SwitchLanguage(string code)
    {
        LanguageCode parsed;
        if (code != null && Enum.TryParse(code.Replace('-', '_'), true, out parsed) && Enum.IsDefined(typeof(LanguageCode), parsed))
        {
            SwitchLanguage(parsed);
        }
    }

    // Stores the choice, then sends "ChangedLanguage" to every live GameObject.
    public static void SwitchLanguage(LanguageCode code)
    {
        PlayerPrefs.SetString(PrefsKey, code.ToString());
        var objects = Engine.RootObjects()
            .SelectMany(root => root.GetComponentsInChildren<Transform>(true))
            .Select(t => t.gameObject)
            .ToList();
        foreach (var go in objects)
        {
            if (go != null)
            {
                go.SendMessage("ChangedLanguage", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // The string in the current language, else in English, else the key itself.
    public static string Get(string key)
    {
        string value;
        if (Strings(CurrentLanguage()).TryGetValue(key, out value) || Strings(LanguageCode.EN).TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }

    // Lines "key=value"; "\n" in a value is a line break.
    static Dictionary<string, string> Strings(LanguageCode code)
    {
        Dictionary<string, string> strings;
        if (sStrings.TryGetValue(code, out strings))
        {
            return strings;
        }
        strings = new Dictionary<string, string>();
        var path = Path.Combine(AppContext.BaseDirectory, "Languages", code + ".txt");
        if (File.Exists(path))
        {
            foreach (var line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
                }
            }
        }
        sStrings[code] = strings;
        return strings;
    }
}
