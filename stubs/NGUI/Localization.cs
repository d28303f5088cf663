// Stand-in for NGUI's Localization: looks keys up in the CSV table Resources/Localization ("KEY,English,Chinese").
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    const string DefaultLanguage = "English";

    static string mLanguage;
    static string[] mHeader;
    static Dictionary<string, string[]> mTable;
    static readonly HashSet<string> mWarned = new HashSet<string>();

    /// <summary>The language whose column is read (English when unset).</summary>
    public static string language
    {
        get { return string.IsNullOrEmpty(mLanguage) ? DefaultLanguage : mLanguage; }
        set { mLanguage = value; }
    }

    /// <summary>
    /// The text of a key in the current language (English when the language has no column); the
    /// key itself when the key is missing or its cell is empty.
    /// </summary>
    public static string Get(string key, bool warnIfMissing = true)
    {
        if (string.IsNullOrEmpty(key)) return key;
        if (!Load()) return key;

        string[] row;
        if (!mTable.TryGetValue(key, out row))
        {
            if (warnIfMissing && mWarned.Add(key)) Debug.LogWarning("Localization key not found: '" + key + "'");
            return key;
        }

        int column = ColumnOf(language);
        if (column < 0) column = ColumnOf(DefaultLanguage);
        if (column < 0) column = 1;
        string text = column < row.Length ? row[column] : null;
        return string.IsNullOrEmpty(text) ? key : text;
    }

    static int ColumnOf(string name)
    {
        for (int i = 1; i < mHeader.Length; ++i)
        {
            if (string.Equals(mHeader[i].Trim(), name, StringComparison.OrdinalIgnoreCase)) return i;
        }
        return -1;
    }

    /// <summary>Reads the table on first use (again later only if it could not be read).</summary>
    static bool Load()
    {
        if (mTable != null) return true;
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null) return false;

        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0) return false;

        mHeader = rows[0].ToArray();
        Dictionary<string, string[]> table = new Dictionary<string, string[]>();
        for (int i = 1; i < rows.Count; ++i)
        {
            string k = rows[i][0].Trim();
            if (k.Length > 0) table[k] = rows[i].ToArray();
        }
        mTable = table;
        return true;
    }

    /// <summary>
    /// Splits CSV text into rows of cells. A cell may be wrapped in double quotes to hold commas or
    /// line breaks, a doubled quote inside standing for one. Lines end with LF; a CR is ignored.
    /// Blank lines are skipped.
    /// </summary>
    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        if (string.IsNullOrEmpty(text)) return rows;
        if (text[0] == '\uFEFF') text = text.Substring(1);

        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        bool rowHasContent = false;

        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); ++i; }
                    else quoted = false;
                }
                else if (c != '\r') cell.Append(c);
                continue;
            }

            switch (c)
            {
                case '"':
                    quoted = true;
                    rowHasContent = true;
                    break;
                case ',':
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    rowHasContent = true;
                    break;
                case '\r':
                    break;
                case '\n':
                    if (rowHasContent || cell.Length > 0)
                    {
                        row.Add(cell.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    cell.Length = 0;
                    rowHasContent = false;
                    break;
                default:
                    cell.Append(c);
                    break;
            }
        }
        if (rowHasContent || cell.Length > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
