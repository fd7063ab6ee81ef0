// Stand-in for NGUI's Localization: reads Resources/Localization.txt (CSV: KEY, then one column per language), with the project's Get(key, args).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string[]> sDict;
    static string[] sLangs;
    static int sIndex;
    static Localization() { Engine.OnReset += () => sDict = null; }

    public static string language
    {
        get { Load(); return sIndex < sLangs.Length ? sLangs[sIndex] : null; }
        set { Load(); int i = Array.IndexOf(sLangs, value); if (i >= 0) { sIndex = i; PlayerPrefs.SetString("Language", value); } }
    }

    public static string Get(string key, params object[] args)
    {
        Load();
        string s = sDict.TryGetValue(key, out var v) && sIndex < v.Length && v[sIndex].Length > 0 ? v[sIndex] : key;
        return args != null && args.Length > 0 ? string.Format(s, args) : s;
    }

    static void Load()
    {
        if (sDict != null) return;
        sDict = new Dictionary<string, string[]>();
        sLangs = new string[0];
        var asset = Resources.Load("Localization") as TextAsset;
        var rows = Parse(asset != null ? asset.text.TrimStart('\uFEFF') : "");
        for (int r = 0; r < rows.Count; r++)
        {
            var row = rows[r];
            if (r == 0) sLangs = row.GetRange(1, row.Count - 1).ToArray();
            else if (row[0].Length > 0) sDict[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
        }
        int l = Array.IndexOf(sLangs, PlayerPrefs.GetString("Language", ""));
        sIndex = l < 0 ? 0 : l;
    }

    // Quoted cells may hold commas, line breaks and "" for a quote; \n inside a cell stands for a line break.
    static List<List<string>> Parse(string s)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var sb = new StringBuilder();
        bool q = false;
        for (int i = 0; i <= s.Length; i++)
        {
            char c = i < s.Length ? s[i] : '\n';
            if (q) { if (c != '"') sb.Append(c); else if (i + 1 < s.Length && s[i + 1] == '"') sb.Append(s[++i]); else q = false; }
            else if (c == '"') q = true;
            else if (c == ',' || c == '\n')
            {
                row.Add(sb.ToString().Replace("\\n", "\n")); sb.Clear();
                if (c == '\n') { if (row.Count > 1 || row[0].Length > 0) rows.Add(row); row = new List<string>(); }
            }
            else if (c != '\r') sb.Append(c);
        }
        return rows;
    }
}
