using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// The game's texts by id (Data/Language.json) and the number and time formats shown with them.
/// </summary>
public class LanguageManager
{
    private static readonly string[] unitSuffixes = { "", "K", "M", "B", "T", "Q" };

    private Dictionary<int, string> words = new Dictionary<int, string>();

    public LanguageManager()
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Data", "Language.json");
        var table = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path));
        foreach (var word in table)
        {
            words.Add(int.Parse(word.Key), word.Value);
        }
    }

    /// <summary>
    /// The text of id; a missing id shows as "#id".
    /// </summary>
    public string Word(int id)
    {
        string word;
        return words.TryGetValue(id, out word) ? word : "#" + id;
    }

    public string Indexing(eText text)
    {
        return Word((int)text);
    }

    /// <summary>
    /// Gold with thousands separators, or in the short unit form when shortForm is set.
    /// </summary>
    public string Gold(long gold, bool shortForm = false)
    {
        return shortForm ? Unit(gold) : gold.ToString("#,##0");
    }

    /// <summary>
    /// Short form with a thousands unit: 950, 1.5K, 12.35M.
    /// </summary>
    public string Unit(long value)
    {
        double shown = value;
        int unit = 0;
        while (Math.Abs(Math.Round(shown, 2)) >= 1000 && unit < unitSuffixes.Length - 1)
        {
            shown /= 1000;
            unit++;
        }
        return Math.Round(shown, 2).ToString("0.##") + unitSuffixes[unit];
    }

    public string TimeSecToHHMMSS(int seconds)
    {
        var time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }
}
