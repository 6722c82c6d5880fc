/*
 * Loads comma-separated text into a dictionary of rows keyed by an integer, with an optional first
 * line that names the columns. Text can come from a Resources path, a TextAsset or a plain string,
 * and every route ends in LoadText, which splits on '\n' and ',' with no handling for quoted
 * fields. Named lookups go through ValueForKey, which finds the column's position in the header.
 * The typed getters build on ValueForKey and return 0, false or an empty string when anything
 * fails, so lookups by name need the table to have been loaded with a header.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
public class DMCSVTable
{
	protected Dictionary<int, string[]> grid;
	
	protected List<string> keys;
	
	public static DMCSVTable TableFromPath(string path, bool hasHeader = true, bool hasIndex = true)
	{		
		return TableFromTextAsset(Resources.Load<TextAsset>(path), hasHeader, hasIndex);
	}
	
	public static DMCSVTable TableFromTextAsset(TextAsset textAsset, bool hasHeader = true, bool hasIndex = true)
	{
		return TableFromText(textAsset.text, hasHeader, hasIndex);		
	}
 
	public static DMCSVTable TableFromText(string text, bool hasHeader = true, bool hasIndex = true)
	{
		var table = new DMCSVTable();
		table.LoadText(text, hasHeader, hasIndex);
		return table;
	}
	
	public static string[] ParseFile(string file)
	{
		return file.Split(new char[]{'\n'});
	}
	
	public static string[] ParseLine(string line)
	{
		var values = line.Split(new char[] { ',' });
		var count = values.Length;		
		if (count > 0) {
			// Only the last field is trimmed, which removes a trailing '\r' left behind when
			// Windows line endings are split on '\n' alone.
			values[count - 1] = values[count - 1].Trim();
		}
		return values;
	}
	
	public void LoadText(string text, bool hasHeader, bool hasIndex)
	{
		var newGrid = new Dictionary<int, string[]>();
		var lines = new List<string>(ParseFile(text));
		// Text with no newline at all gives an empty grid and leaves keys unchanged.
		if (lines.Count > 1) {
			if (hasHeader) {
				keys = new List<string>(ParseLine(lines[0]));
				lines.RemoveAt(0);
			}
			int rowIndex = 0;
			foreach (var line in lines) {
				var values = ParseLine(line);
				if (line.Length == 0) {
					continue;
				}
				// With an index column, a non-empty first field sets the row key, and blank ones
				// continue from the previous key plus one. For example, first fields "5", "", ""
				// give keys 5, 6 and 7. A repeated key overwrites the earlier row.
				if (hasIndex) {
					if (!string.IsNullOrEmpty(values[0])) {
						rowIndex = Convert.ToInt32(values[0]);
					}
				}				
				// Each row keeps every field, including the index column, so field positions line
				// up with the header keys.
				newGrid[rowIndex] = values;
				rowIndex++;				
			}
		}
		grid = newGrid;
	}
	
	public Dictionary<int, string[]> GetGrid()
	{
		return grid;
	}
	
	protected int? columnForKey(string key)
	{
		if (keys.Contains(key)) {
			return keys.IndexOf(key);
		} 
		return null;
	}

	public string ValueForKey(int index, string key)
	{
		string result = string.Empty;
		int? columnIndex = columnForKey(key); 
		if (columnIndex != null) {
			try {
				result = grid[index][columnIndex.Value];
			} catch {}
		}
		return result;
	}

	public float FloatValueForKey(int index, string key)
	{
		float result = 0;
		try {
			// Invariant culture makes "1.5" parse the same way whatever the device locale is.
			result = (float)Convert.ToDouble(ValueForKey(index, key), System.Globalization.CultureInfo.InvariantCulture);
		} catch {}
		return result;
	}
	
	public int IntValueForKey(int index, string key)
	{
		int result = 0;
		try {
			result = Convert.ToInt32(ValueForKey(index, key));
		} catch {}
		return result;
	}
	
	public bool BoolValueForKey(int index, string key)
	{
		// Only an exact, case-sensitive "Y" counts as true.
		return ValueForKey(index, key).Equals("Y");
	}
	
	public int NumberOfItems
	{
		get {
			return grid.Count;
		}
	}	
	
	/// <summary>
	/// With count above 1 it reads columns prefix1 to prefixN, and with count 1 it reads the prefix
	/// column itself. Blank or non-integer cells are skipped, so the array can be shorter than
	/// count.
	/// </summary>
	public int[] IntList(int index, string prefix, int count)
	{
		var resultList = new List<int>();
		for (int i = 1; i <= count; i++) {
			string columnKey = prefix;
			if (count > 1) {
				columnKey += i.ToString();
			}
			string value = ValueForKey(index, columnKey);
			if (string.IsNullOrEmpty(value)) {
				continue;
			}
			try {
				resultList.Add(Convert.ToInt32(value));
			} catch {}
		}
		return resultList.ToArray();
	}
	
	public float MedianValueForKey(float progress, string key)
	{
		var lastNumber = NumberOfItems - 1;
		// Row keys are treated as 0 to count-1. For example, with 5 rows and progress 0.3, the
		// position is 1.2, so rows 1 and 2 are blended with ratio 0.2.
		var startingNumber = Mathf.Clamp(Mathf.FloorToInt(progress * lastNumber), 0, lastNumber);
		var endingNumber = Mathf.Clamp(Mathf.CeilToInt(progress * lastNumber), 0, lastNumber);
		var startingValue = FloatValueForKey(startingNumber, key);
		var endingValue = FloatValueForKey(endingNumber, key);
		var ratio = Mathf.Clamp01(progress * lastNumber - startingNumber);
		return Mathf.Lerp(startingValue, endingValue, ratio);
	}
}
