/*
 * Loads tab-separated text assets from Resources into a static cache keyed by table name, and
 * reads cells by column name, with the row chosen by its first cell or by its index. ExcelTable
 * splits the text into a header line of column names (TableTitle) and data rows (TableRow). Data
 * row 0 acts as the default row and supplies values for cells that are empty or missing elsewhere.
 * Unknown tables, columns or rows give an empty string; the key-based numeric getters then return
 * 0, while the index-based ones convert strictly and throw on empty or bad text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Tools
{
    public class TableReader
    {
        /// <summary>
        /// Returned for a cell past a row's end; like an empty cell, it makes a lookup fall back to
        /// row 0.
        /// </summary>
        public const string Cfg_DefaultValue = "undefined";
        static Dictionary<string, ExcelTable> tableDict = new Dictionary<string, ExcelTable>();

        /// <summary>
        /// Does nothing for a missing or empty asset; a name already loaded keeps its first table.
        /// </summary>
        public static void LoadResourceTable(string TableResourcePath, string TableName)
        {
            TextAsset Asset = Resources.Load<TextAsset>(TableResourcePath);
            if (Asset != null && !string.IsNullOrEmpty(Asset.text))
            {
                ExcelTable table;
                if (!tableDict.TryGetValue(TableName, out table))
                {
                    table = new ExcelTable(TableName, Asset.text);
                    table.szName = TableName;
                    tableDict[TableName] = table;
                }
                else
                {
                    DebugLogger.ShowLog("table is exist", LogLevel.Warning);
                }
            }

        }

        /// <summary>
        /// 通过行的第一个值，得到一行中另外一个列的值
        /// </summary>
        public static string GetStringFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                return table.GetTextByRowCellName(RowFirstCellContent, CellName);
            }
            return string.Empty;
        }

        public static double GetNumberFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string text = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            double value = 0;
            // Uses invariant culture with thousands separators, so "1,234.5" gives 1234.5; empty
            // or unparsable text gives 0.
            double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static float GetSingleFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string text = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            float value = 0;
            float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static int GetIntFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string text = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            int value = 0;
            // Uses the current culture and integer syntax only, so "3.0" fails and gives 0, unlike
            // the index-based version, which drops the fraction.
            int.TryParse(text, out value);
            return value;
        }


        public static long GetLongFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string text = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            long value = 0;
            long.TryParse(text, out value);
            return value;
        }

        /// <summary>
        /// 得到总共的行数
        /// </summary>
        public static int GetTableTotalRowNum(string tableName)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                return table.nTotalNum;
            }
            return 0;
        }

        /// <summary>
        /// 通过第一列查找的内容，获得行号
        /// </summary>
        public static int GetRowIndexByFirstCell(string tableName, string FirstCellContent)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                // An unmatched key yields row 0, so a result of 0 can mean the first row, no match
                // or no such table.
                var Row = table.GetRow(FirstCellContent);
                return Row.RowIndex;
            }
            return 0;
        }

        /// <summary>
        /// 得到行列数据
        /// </summary>
        public static string GetStringFromTable(string tableName, int RowIndex, string CellName)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                return table.GetTextByRowIndexCellName(RowIndex, CellName);
            }
            return string.Empty;
        }

        public static double GetNumberFromTable(string tableName, int RowIndex, string CellName)
        {
            string text = GetStringFromTable(tableName, RowIndex, CellName);
            // Convert throws FormatException on empty text, so an unknown table, column or row
            // raises here instead of returning 0.
            double value = System.Convert.ToDouble(text, CultureInfo.InvariantCulture);
            return value;
        }

        public static float GetSingleFromTable(string tableName, int RowIndex, string CellName)
        {
            string text = GetStringFromTable(tableName, RowIndex, CellName);
            float value = System.Convert.ToSingle(text, CultureInfo.InvariantCulture);
            return value;
        }

        public static int GetIntFromTable(string tableName, int RowIndex, string CellName)
        {
            string text = GetStringFromTable(tableName, RowIndex, CellName);
            // Keeps the part before the first '.', so "12.9" becomes 12 (truncated, not rounded)
            // and "-0.5" becomes 0. The rest is parsed in the current culture and throws on bad or
            // overflowing text.
            text = text.Split('.')[0];

            int value = System.Convert.ToInt32(text);
            return value;
        }

        public static long GetLongFromTable(string tableName, int RowIndex, string CellName)
        {
            string text = GetStringFromTable(tableName, RowIndex, CellName);
            text = text.Split('.')[0];

            long value = System.Convert.ToInt64(text);
            return value;
        }

        public static ulong GetuLongFromTable(string tableName, int RowIndex, string CellName)
        {
            string text = GetStringFromTable(tableName, RowIndex, CellName);
            text = text.Split('.')[0];

            ulong value = System.Convert.ToUInt64(text);
            return value;
        }

        public static decimal GetDecimalFromTable(string tableName, int RowIndex, string CellName)
        {
            string text = GetStringFromTable(tableName, RowIndex, CellName);

            decimal value = new decimal(0);
            // Exponent notation needs NumberStyles.Float, so "1E3" gives 1000; other text uses the
            // default Number style, which allows thousands separators.
            if (text.Contains("e") || text.Contains("E"))
            {
                value = decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else
            {
                value = decimal.Parse(text, CultureInfo.InvariantCulture);
            }
            return value;
        }
    }

    public struct ExcelTable
    {
        public string szName;
        TableTitle Title;
        List<TableRow> Rows;

        public ExcelTable(string TableName, string InputText)
        {
            string[] aText = InputText.Split('\n');
            // A table saved with Windows line ends ends its title line with CR: its lines are the
            // pieces between CRLFs, and a lone LF stays inside its cell.
            if (aText[0].EndsWith("\r"))
            {
                aText = InputText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            }
            Rows = new List<TableRow>();
            TableTitle TmpTitle = new TableTitle();
            szName = TableName;
            if (aText != null && aText.Length > 0)
            {
                for (int i = 0; i < aText.Length; ++i)
                {
                    // Blank lines use no row index, so row 0 is the first non-blank line after the
                    // header. If the first line is blank, the header is never set, no column is
                    // found and every lookup is empty.
                    if (string.IsNullOrEmpty(aText[i]))
                    {
                        continue;
                    }
                    if (i == 0)
                    {
                        TmpTitle.Init(aText[i]);
                    }
                    else
                    {
                        string szRow = aText[i];
                        // A piece containing CR is joined to the next piece with the LF that the
                        // split removed, so a cell holding a line break stays in one row; at most
                        // one extra piece is joined per row.
                        if (szRow.Contains('\r') && i < aText.Length - 1)
                        {
                            szRow += '\n';
                            szRow += aText[i + 1];
                            i++;
                        }
                        TableRow TmpRow = new TableRow();
                        TmpRow.Init(szRow, Rows.Count);
                        Rows.Add(TmpRow);
                    }
                }
            }
            Title = TmpTitle;
        }

        public string GetTextByRowCellName(string RowFirstCellContent, string CellName)
        {
            string szResult = string.Empty;
            // The first exact match wins; no match gives -1, which the index lookup treats as out
            // of range and answers with an empty string. TableInner[0] always exists because blank
            // lines never become rows.
            var rowIndex = Rows.FindIndex(p => p.TableInner[0] == RowFirstCellContent);

            szResult = GetTextByRowIndexCellName(rowIndex, CellName);
            return szResult;
        }

        public string GetTextByRowIndexCellName(int RowIndex, string CellName)
        {
            string szResult = string.Empty;
            int IndexCellName = Title.GetIndexByName(CellName);
            if (IndexCellName >= 0 && RowIndex >= 0 && RowIndex < Rows.Count)
            {
                szResult = Rows[RowIndex].GetTextByCell(IndexCellName);
                // Example: if column Speed is empty in row 3 but "5" in row 0, the result is "5".
                // Row 0 itself returns its own value, which may be empty or "undefined".
                if (string.IsNullOrEmpty(szResult) || szResult == TableReader.Cfg_DefaultValue)
                {
                    if (RowIndex != 0)
                    {
                        szResult = Rows[0].GetTextByCell(IndexCellName);
                    }
                }
            }
            return szResult;
        }

        public TableRow GetRow(string key)
        {
            var result = Rows.Find(p => p.TableInner[0] == key);
            // Find returns default(TableRow) on no match, and its TableInner is null, so this
            // reference check detects it.
            if (default(TableRow).TableInner == result.TableInner)   // 数据不匹配时，返回第一行（统一去一行表头，去二行通用数据
            {
                result = Rows[0];
            }
            return result;
        }

        public TableRow GetRow(int index)
        {
            // An index at or past the end gives an empty TableRow with null TableInner and
            // RowIndex 0; a negative index reaches the list and throws.
            if (index >= Rows.Count)
            {
                return new TableRow();
            }
            return Rows[index];
        }

        public TableTitle GetTitleTable()
        {
            return Title;
        }

        public int nTotalNum
        {
            get
            {
                // Counts data rows only, not the header; Rows is null only for a default
                // ExcelTable.
                if (Rows == null)
                {
                    return 0;
                }
                return Rows.Count;
            }
        }
    }

    public struct TableRow
    {
        public int RowIndex;
        public List<string> TableInner;
        public void Init(string InputTextRow, int Index)
        {
            if (TableInner == null)
            {
                TableInner = new List<string>();
            }
            if (!string.IsNullOrEmpty(InputTextRow))
            {
                // Splitting on tabs keeps empty cells: "a\t\tb" gives three cells, the middle one
                // empty.
                string[] rowTables = InputTextRow.Split('\t');
                if (rowTables != null && rowTables.Length > 0)
                {
                    TableInner = new List<string>();
                    TableInner.AddRange(rowTables);
                }
            }
            RowIndex = Index;
        }

        public string GetTextByCell(int index)
        {
            if (TableInner != null)
            {
                // Out-of-range columns return the sentinel instead of throwing, which the caller
                // turns into a fallback to row 0; a null TableInner gives an empty string.
                if (index >= TableInner.Count)
                {
                    return TableReader.Cfg_DefaultValue;
                }
                return TableInner[index];
            }
            return string.Empty;
        }
    }

    public struct TableTitle
    {
        public List<string> TitleInner;
        public void Init(string InputTextRow)
        {
            if (TitleInner == null)
            {
                TitleInner = new List<string>();
            }
            if (!string.IsNullOrEmpty(InputTextRow))
            {
                string[] Tables = InputTextRow.Split('\t');
                if (Tables != null && Tables.Length > 0)
                {
                    TitleInner = new List<string>();
                    TitleInner.AddRange(Tables);
                }
            }
        }

        public int GetIndexByName(string Name)
        {
            int nIndex = -1;
            if (TitleInner != null && TitleInner.Count > 0)
            {
                // Exact, case-sensitive match; with duplicate column names the first one wins, and
                // a missing header gives -1.
                nIndex = TitleInner.IndexOf(Name);
            }
            return nIndex;
        }
    }
}
