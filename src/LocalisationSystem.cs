using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Texts from Resources/localisation.csv (columns key, en, pt), loaded on first use. The chosen
/// language is kept in PlayerPrefs.
/// </summary>
public static class LocalisationSystem
{
    public enum Language
    {
        English,
        Portuguese,
        Unknown
    }

    public static event Action OnLanguageChanged;

    private const string languageKey = "Language";

    private static Dictionary<string, string[]> _table;

    public static Language CurrentLanguage
    {
        get { return (Language)PlayerPrefs.GetInt(languageKey, (int)Language.English); }
        set
        {
            PlayerPrefs.SetInt(languageKey, (int)value);
            OnLanguageChanged?.Invoke();
        }
    }

    public static Language GetLanguageWithCode(string code)
    {
        switch (code?.ToLower())
        {
            case "en":
                return Language.English;
            case "pt":
                return Language.Portuguese;
            default:
                return Language.Unknown;
        }
    }

    /// <summary>
    /// An empty key gives an empty text; a key missing from the table, or with no text in the
    /// current language, gives the key itself. Unknown reads the English column.
    /// </summary>
    public static string GetLocalisedValue(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return "";
        }

        if (_table == null)
        {
            LoadTable();
        }

        Language language = CurrentLanguage == Language.Unknown ? Language.English : CurrentLanguage;
        int column = (int)language + 1;
        if (_table.TryGetValue(key, out string[] texts) && column < texts.Length && texts[column] != "")
        {
            return texts[column];
        }

        return key;
    }

    private static void LoadTable()
    {
        _table = new Dictionary<string, string[]>();
        TextAsset csv = Resources.Load<TextAsset>("localisation");
        string[] lines = csv.text.Split('\n');

        // The first line is the header.
        for (int i = 1; i < lines.Length; i++)
        {
            string[] fields = SplitLine(lines[i].TrimEnd('\r'));
            if (fields.Length > 1)
            {
                _table[fields[0]] = fields;
            }
        }
    }

    /// <summary>
    /// Fields are split on commas outside quotes; a doubled quote inside quotes is a quote.
    /// </summary>
    private static string[] SplitLine(string line)
    {
        List<string> fields = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;

        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
            {
                field.Append('"');
                i++;
            }
            else if (c == '"')
            {
                quoted = !quoted;
            }
            else if (c == ',' && !quoted)
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else
            {
                field.Append(c);
            }
        }

        fields.Add(field.ToString());
        return fields.ToArray();
    }
}
