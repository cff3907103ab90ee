/*
 * Small text helpers for spreadsheet cell strings, digit conversion, line splitting and debug
 * logging.
 */
using System;
using UnityEngine;
using System.Text;

public class TextUtil {
	public static readonly char cEmptyExcelStringChar = '\"';

	public TextUtil() {
		
	}

	/// <summary>
	/// A string made of only a double-quote character counts as an empty cell and, like null,
	/// becomes string.Empty.
	/// </summary>
	public static string ValidateExcelString(string pString) {
		if (pString != null && (pString.Length != 1 || pString[0] != cEmptyExcelStringChar)) {
			return pString;
		}
		return string.Empty;
	}

	/// <summary>
	/// Turns each ASCII character into its offset from '0', so "709" gives {7, 0, 9}.
	/// </summary>
	public static void ConvertStringToSByte(string pStr, out sbyte[] pSByte)
	{
		Byte[] bytes = new Byte[pStr.Length];
		ASCIIEncoding s = new ASCIIEncoding();
		bytes = s.GetBytes(pStr);
		
		pSByte = new sbyte[pStr.Length];
		
		for(int i = 0; i < pStr.Length; ++i)
		{
			pSByte[i] = Convert.ToSByte(bytes[i] - 0x30);
		}
	}

	public static string[] LoadLines(string pText) {
		// Splits on "\n" only and keeps empty entries, so a trailing newline gives a final empty
		// string and "\r" stays on lines that end in "\r\n".
		string[] lLines = pText.Split(new string[]{"\n"}, System.StringSplitOptions.None);
		return lLines;  
	}

	public static void DebugWriteLines(string[] pLines) {
		for (int i = 0; i < pLines.Length; i++) {
			Debug.Log(string.Format("[{0}] {1}", i, pLines[i]));
		}
	}
}
