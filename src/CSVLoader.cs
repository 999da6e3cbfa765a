using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Reads a "key,value,value..." text file (stage, mode mapping, scene info and ghost header files).
/// searchKey selects the row whose first column is the key. getString(i) and the other indexed
/// getters read value column i of that row; the getters without an index read the row's values in
/// order, starting again at the first value after each searchKey. A missing row or column reads as
/// "" or 0.
/// </summary>
public class CSVLoader
{
	private Dictionary<string, string[]> m_rows = new Dictionary<string, string[]>();
	private string[] m_curRow = new string[0];
	private int m_curCol = 0;

	/// <summary>
	/// hasHeader: the first line names the columns and is skipped. Blank lines are skipped too; the
	/// first row of a repeated key wins.
	/// </summary>
	public bool load(string path, bool hasHeader)
	{
		m_rows.Clear();
		m_curRow = new string[0];
		m_curCol = 0;
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return false;

		string[] lines = File.ReadAllLines(path);
		for (int i = hasHeader ? 1 : 0; i < lines.Length; ++i)
		{
			string line = lines[i].Trim();
			if (line.Length == 0)
				continue;
			string[] cols = line.Split(',');
			int count = cols.Length - 1;
			// Trailing empty cells (a spreadsheet's padding) are not values.
			while (count > 0 && cols[count].Trim().Length == 0)
				--count;
			string[] values = new string[count];
			for (int j = 0; j < count; ++j)
				values[j] = cols[j + 1].Trim();
			string key = cols[0].Trim();
			if (!m_rows.ContainsKey(key))
				m_rows.Add(key, values);
		}
		return true;
	}

	public bool searchKey(string key)
	{
		m_curCol = 0;
		if (key != null && m_rows.TryGetValue(key, out m_curRow))
			return true;
		m_curRow = new string[0];
		return false;
	}

	public int getParameterCount()
	{
		return m_curRow.Length;
	}

	public string[] getValue()
	{
		return (string[])m_curRow.Clone();
	}

	public string getString()
	{
		return getString(m_curCol++);
	}

	public string getString(int index)
	{
		if (index < 0 || index >= m_curRow.Length)
			return string.Empty;
		return m_curRow[index];
	}

	public int getInt()
	{
		return getInt(m_curCol++);
	}

	public int getInt(int index)
	{
		int value;
		if (int.TryParse(getString(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return value;
		return (int)getFloat(index);
	}

	public float getFloat()
	{
		return getFloat(m_curCol++);
	}

	public float getFloat(int index)
	{
		float value;
		if (float.TryParse(getString(index), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return value;
		return 0f;
	}
}
