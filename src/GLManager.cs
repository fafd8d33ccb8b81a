/*
 * Loads six comma-separated tables from Resources text assets into static lists the first time the
 * class is used. Each row is a dictionary from a trimmed header name to its trimmed cell text,
 * stored as object, which callers read with ToString and parse themselves. SaveData writes
 * PlayerPrefs to storage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's data tables, read from Resources once on first use: one row per line, each row keyed
/// by the header's column names.
/// </summary>
public static class GLManager {

	public static List<Dictionary<string, object>> fieldDataTableList = ReadTable ("FieldData");
	public static List<Dictionary<string, object>> stageDataTableList = ReadTable ("StageData");
	public static List<Dictionary<string, object>> expertStageDataTableList = ReadTable ("ExpertStageData");
	public static List<Dictionary<string, object>> jumpStageDataTableList = ReadTable ("JumpStageData");
	public static List<Dictionary<string, object>> stageModeDataTableList = ReadTable ("StageModeData");
	public static List<Dictionary<string, object>> costumeDataTableList = ReadTable ("CostumeData");

	/// <summary>
	/// Carriage returns are removed and the whole text is trimmed before it is split into lines.
	/// The first line gives the column names, and every cell is split on a bare comma, so a cell
	/// cannot hold a comma; lists inside a cell use '|' instead.
	/// </summary>
	static List<Dictionary<string, object>> ReadTable (string _name) {
		List<Dictionary<string, object>> _table = new List<Dictionary<string, object>> ();
		string[] _lines = Resources.Load<TextAsset> (_name).text.Replace ("\r", "").Trim ().Split ('\n');
		string[] _header = _lines [0].Split (',');
		for (int i = 1; i < _lines.Length; i++) {
			string[] _values = _lines [i].Split (',');
			Dictionary<string, object> _row = new Dictionary<string, object> ();
			for (int j = 0; j < _header.Length; j++) {
				_row [_header [j].Trim ()] = _values [j].Trim ();
			}
			_table.Add (_row);
		}
		return _table;
	}

	public static void SaveData () {
		PlayerPrefs.Save ();
	}
}
