// Stand-in for NGUI's Localization: texts by key for the current language, read from Resources/Localization.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization
{
	static string mLanguage = "English";
	static Dictionary<string, string[]> mTexts;
	static string[] mLanguages;

	public static string language
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}

	// The text of the key in the current language, else in English; a missing key gives the key itself.
	public static string Get(string key)
	{
		Load();
		string[] values;
		if (key == null || !mTexts.TryGetValue(key, out values)) return key;
		int index = Array.IndexOf(mLanguages, mLanguage);
		if (index >= 0 && index < values.Length && values[index].Length > 0) return values[index];
		index = Array.IndexOf(mLanguages, "English");
		if (index >= 0 && index < values.Length && values[index].Length > 0) return values[index];
		return key;
	}

	public static bool Exists(string key)
	{
		Load();
		return key != null && mTexts.ContainsKey(key);
	}

	// Reads the CSV once: a header "KEY,English,..." then one key a line; quoted values may hold
	// commas, line breaks and "" for a quote.
	static void Load()
	{
		if (mTexts != null) return;
		mTexts = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt");
		if (!File.Exists(path)) return;
		List<List<string>> rows = ReadCsv(File.ReadAllText(path));
		if (rows.Count == 0) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count < 2 || row[0].Length == 0) continue;
			string[] values = new string[mLanguages.Length];
			for (int i = 0; i < values.Length; ++i)
				values[i] = i + 1 < row.Count ? row[i + 1].Replace("\\n", "\n") : "";
			mTexts[row[0]] = values;
		}
	}

	static List<List<string>> ReadCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(cell.ToString());
				cell.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0)
		{
			row.Add(cell.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
