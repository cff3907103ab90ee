using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using DALTETEC.Table;

// CSV 테이블: 첫 행은 컬럼 이름, 이후 행은 컬럼 이름으로 읽는 데이터
// 값: milli = 소수 x 1000 ("1.5" -> 1500), centi = x 100, percent = x 100 (1/10000 단위)

public interface ICSVLoader {
    string LoadCSVText(string pCSVTablePath);
}

public class CSVObject {
    private List<CSVRow> mRows = new List<CSVRow>();

    public int RowNum {
        get { return mRows.Count; }
    }

    public void LoadCSV(string pCSVText, int pHeaderRowIdx = 0) {
        mRows.Clear();
        List<string[]> lLines = CSVParser.Parse(pCSVText ?? string.Empty);
        if (lLines.Count <= pHeaderRowIdx) {
            Debug.LogError("csv has no header row");
            return;
        }

        Dictionary<string, int> lColumns = new Dictionary<string, int>();
        for (int i = 0; i < lLines[pHeaderRowIdx].Length; i++) {
            lColumns[lLines[pHeaderRowIdx][i]] = i;
        }
        for (int i = pHeaderRowIdx + 1; i < lLines.Count; i++) {
            mRows.Add(new CSVRow(lColumns, lLines[i]));
        }
    }

    public CSVRow GetRow(int pRowIdx) {
        return mRows[pRowIdx];
    }

    public void UnloadCSV() {
        mRows.Clear();
    }
}

public class CSVRow {
    private delegate bool ParseDelegate<T>(string pText, out T pValue);

    private Dictionary<string, int> mColumns;
    private string[] mCells;
    private Func<string, string> mOnParsingLogPrefix;
    private string mRowInfo;

    public CSVRow(Dictionary<string, int> pColumns, string[] pCells) {
        mColumns = pColumns;
        mCells = pCells;
    }

    public void SetParsingLogPrefix(Func<string, string> pOnParsingLogPrefix, string pRowInfo) {
        mOnParsingLogPrefix = pOnParsingLogPrefix;
        mRowInfo = pRowInfo;
    }

    public bool TryIntValue(string pColumn, out int pValue, int pDefault = 0) {
        return _TryValue(pColumn, _ParseInt, out pValue, pDefault);
    }

    public bool TryStringValue(string pColumn, out string pValue, string pDefault = "") {
        return _TryValue(pColumn, _ParseString, out pValue, pDefault);
    }

    public string TryGetStringValue(string pColumn, string pDefault) {
        string lValue;
        _TryValue(pColumn, _ParseString, out lValue, pDefault);
        return lValue;
    }

    public int TryGetIntValue(string pColumn, int pDefault) {
        int lValue;
        _TryValue(pColumn, _ParseInt, out lValue, pDefault);
        return lValue;
    }

    public int TryGetMilliIntValue(string pColumn, int pDefault) {
        int lValue;
        _TryValue(pColumn, _ParseMilli, out lValue, pDefault);
        return lValue;
    }

    public string GetStringValue(string pColumn) {
        return _GetValue<string>(pColumn, _ParseString) ?? string.Empty;
    }

    public int GetIntValue(string pColumn) {
        return _GetValue<int>(pColumn, _ParseInt);
    }

    public bool GetBoolValue(string pColumn) {
        return _GetValue<bool>(pColumn, _ParseBool);
    }

    public float GetFloatValue(string pColumn) {
        return _GetValue<float>(pColumn, _ParseFloat);
    }

    public int GetMilliIntValue(string pColumn) {
        return _GetValue<int>(pColumn, _ParseMilli);
    }

    public int GetCentiIntValue(string pColumn) {
        return _GetValue<int>(pColumn, _ParseCenti);
    }

    public int GetPercentIntValue(string pColumn) {
        return _GetValue<int>(pColumn, _ParseCenti);
    }

    // "r,g,b[,a]" (0..1 범위)
    public Color GetColorValue(string pColumn) {
        string[] lParts = GetStringSplitValue(pColumn);
        float[] lRGBA = { 0f, 0f, 0f, 1f };
        for (int i = 0; lParts != null && i < lParts.Length && i < 4; i++) {
            if (!_ParseFloat(lParts[i], out lRGBA[i])) {
                _LogError(pColumn, GetStringValue(pColumn));
            }
        }
        return new Color(lRGBA[0], lRGBA[1], lRGBA[2], lRGBA[3]);
    }

    // "a|b|c" (또는 , ;) -> { "a", "b", "c" }, 빈 셀은 null
    public string[] GetStringSplitValue(string pColumn) {
        string lText = GetStringValue(pColumn);
        if (lText.Length == 0) {
            return null;
        }
        string[] lParts = lText.Split(new[] { '|', ',', ';' });
        for (int i = 0; i < lParts.Length; i++) {
            lParts[i] = lParts[i].Trim();
        }
        return lParts;
    }

    private string _GetCell(string pColumn) {
        int lIdx;
        if (!mColumns.TryGetValue(pColumn, out lIdx)) {
            return null;
        }
        return lIdx < mCells.Length ? mCells[lIdx] : string.Empty;
    }

    private bool _TryValue<T>(string pColumn, ParseDelegate<T> pParse, out T pValue, T pDefault) {
        string lCell = _GetCell(pColumn);
        if (!string.IsNullOrEmpty(lCell) && pParse(lCell, out pValue)) {
            return true;
        }
        pValue = pDefault;
        return false;
    }

    private T _GetValue<T>(string pColumn, ParseDelegate<T> pParse) {
        string lCell = _GetCell(pColumn);
        T lValue;
        if (lCell != null && pParse(lCell, out lValue)) {
            return lValue;
        }
        _LogError(pColumn, lCell);
        return default(T);
    }

    private void _LogError(string pColumn, string pCell) {
        string lPrefix = mOnParsingLogPrefix != null ? mOnParsingLogPrefix(mRowInfo) : "CSVRow";
        Debug.LogError(lPrefix + (pCell == null ? " no column '" + pColumn + "'" : " invalid value '" + pCell + "' of '" + pColumn + "'"));
    }

    private static bool _ParseString(string pText, out string pValue) {
        pValue = pText;
        return true;
    }

    private static bool _ParseInt(string pText, out int pValue) {
        return int.TryParse(pText, NumberStyles.Integer, CultureInfo.InvariantCulture, out pValue);
    }

    private static bool _ParseFloat(string pText, out float pValue) {
        return float.TryParse(pText, NumberStyles.Float, CultureInfo.InvariantCulture, out pValue);
    }

    private static bool _ParseMilli(string pText, out int pValue) {
        return _ParseScaled(pText, 1000, out pValue);
    }

    private static bool _ParseCenti(string pText, out int pValue) {
        return _ParseScaled(pText, 100, out pValue);
    }

    private static bool _ParseBool(string pText, out bool pValue) {
        pValue = pText == "1" || string.Equals(pText, "TRUE", StringComparison.OrdinalIgnoreCase);
        return pValue || pText == "0" || string.Equals(pText, "FALSE", StringComparison.OrdinalIgnoreCase);
    }

    private static bool _ParseScaled(string pText, int pScale, out int pValue) {
        decimal lValue;
        pValue = 0;
        if (!decimal.TryParse(pText, NumberStyles.Float, CultureInfo.InvariantCulture, out lValue)) {
            return false;
        }
        lValue = Math.Round(lValue * pScale, MidpointRounding.AwayFromZero);
        if (lValue < int.MinValue || lValue > int.MaxValue) {
            return false;
        }
        pValue = (int)lValue;
        return true;
    }
}

public class CSVTable {
    private CSVObject mCSVObject = new CSVObject();
    private Dictionary<string, CSVRow> mRows = new Dictionary<string, CSVRow>();

    public CSVTable() {
    }

    // 이름 컬럼의 값을 키로 하는 행
    public void Load(string pCSVText, string pNameColumnName) {
        mCSVObject.LoadCSV(pCSVText, 0);
        mRows.Clear();
        for (int i = 0; i < mCSVObject.RowNum; i++) {
            CSVRow lRow = mCSVObject.GetRow(i);
            string lName;
            if (!lRow.TryStringValue(pNameColumnName, out lName)) {
                continue;
            }
            lRow.SetParsingLogPrefix(pRowInfo => "CSVTable[" + pRowInfo + "]", lName);
            mRows[lName] = lRow;
        }
    }

    public CSVRow GetRow(string pRowName) {
        CSVRow lRow;
        return mRows.TryGetValue(pRowName, out lRow) ? lRow : null;
    }

    // 없는 행은 기본값
    public string GetStringValue(CSVRow pRow, string pColumn) {
        return pRow == null ? string.Empty : pRow.GetStringValue(pColumn);
    }

    public bool GetBoolValue(CSVRow pRow, string pColumn) {
        return pRow != null && pRow.GetBoolValue(pColumn);
    }

    public int GetIntValue(CSVRow pRow, string pColumn) {
        return pRow == null ? 0 : pRow.GetIntValue(pColumn);
    }

    public int GetCentiIntValue(CSVRow pRow, string pColumn) {
        return pRow == null ? 0 : pRow.GetCentiIntValue(pColumn);
    }

    public int GetMilliIntValue(CSVRow pRow, string pColumn) {
        return pRow == null ? 0 : pRow.GetMilliIntValue(pColumn);
    }

    public int GetPercentIntValue(CSVRow pRow, string pColumn) {
        return pRow == null ? 0 : pRow.GetPercentIntValue(pColumn);
    }

    public float GetFloatValue(CSVRow pRow, string pColumn) {
        return pRow == null ? 0f : pRow.GetFloatValue(pColumn);
    }

    public Color GetColorValue(CSVRow pRow, string pColumn) {
        return pRow == null ? new Color(0f, 0f, 0f, 1f) : pRow.GetColorValue(pColumn);
    }

    public string[] GetStringSplitValue(CSVRow pRow, string pColumn) {
        return pRow == null ? null : pRow.GetStringSplitValue(pColumn);
    }
}

namespace DALTETEC.Table {
    // RFC 4180 텍스트 -> 앞뒤 공백을 뺀 셀의 줄 목록 (따옴표 셀은 쉼표, "", 줄바꿈 포함 가능, BOM과 빈 줄은 건너뜀)
    public static class CSVParser {
        public static List<string[]> Parse(string pText) {
            List<string[]> lLines = new List<string[]>();
            List<string> lCells = new List<string>();
            StringBuilder lCell = new StringBuilder();
            bool lIsQuoted = false;

            for (int i = pText.Length > 0 && pText[0] == '\uFEFF' ? 1 : 0; i <= pText.Length; i++) {
                char lChar = i < pText.Length ? pText[i] : '\n';
                if (lIsQuoted && i < pText.Length) {
                    if (lChar != '"') {
                        lCell.Append(lChar);
                    } else if (i + 1 < pText.Length && pText[i + 1] == '"') {
                        lCell.Append(pText[++i]);
                    } else {
                        lIsQuoted = false;
                    }
                } else if (lChar == '"') {
                    lIsQuoted = true;
                } else if (lChar == ',') {
                    lCells.Add(lCell.ToString().Trim());
                    lCell.Length = 0;
                } else if (lChar == '\n' || lChar == '\r') {
                    if (lChar == '\r' && i + 1 < pText.Length && pText[i + 1] == '\n') {
                        i++;
                    }
                    lCells.Add(lCell.ToString().Trim());
                    lCell.Length = 0;
                    lIsQuoted = false;
                    if (lCells.Exists(pCell => pCell.Length > 0)) {
                        lLines.Add(lCells.ToArray());
                    }
                    lCells.Clear();
                } else {
                    lCell.Append(lChar);
                }
            }
            return lLines;
        }
    }
}
