// Stand-in for the NGUI toolkit: Localization (string table from Resources "Localization") and UILocalize.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>The string table: a CSV TextAsset loaded through Resources.Load("Localization"), first line
/// "KEY,English[,OtherLanguage...]", then one "key,text..." line per key; a text holding commas or quotes
/// is quoted "..." with "" for a quote; "\n" in a text becomes a new line. A language without a column,
/// or with an empty cell, reads the English (first text) column.</summary>
public static class Localization
{
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static string mLanguage = "English";
	static int mColumn = 0;

	/// <summary>Setting it re-localizes every UILocalize.</summary>
	public static string language
	{
		get { return mLanguage; }
		set
		{
			mLanguage = string.IsNullOrEmpty(value) ? "English" : value;
			SelectColumn();
			foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>())
				loc.OnLocalize();
		}
	}

	/// <summary>Text of key in the current language; the key itself when the table lacks it.</summary>
	public static string Get(string key)
	{
		if (key == null) return null;
		if (mDictionary == null) Reload();
		string[] vals;
		if (mDictionary == null || !mDictionary.TryGetValue(key, out vals) || vals.Length == 0) return key;
		if (mColumn < vals.Length && !string.IsNullOrEmpty(vals[mColumn])) return vals[mColumn];
		return vals[0];
	}

	/// <summary>(Re)reads the table; none without a "Localization" resource.</summary>
	static void Reload()
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) { mDictionary = null; return; }
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		bool header = true;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0) continue;
			List<string> fields = ParseCsvLine(line);
			string key = fields[0].Trim();
			fields.RemoveAt(0);
			if (header) { mLanguages = fields.ToArray(); header = false; continue; }
			if (string.IsNullOrEmpty(key)) continue;
			mDictionary[key] = fields.ConvertAll(f => f.Replace("\\n", "\n")).ToArray();
		}
		SelectColumn();
	}

	static void SelectColumn()
	{
		mColumn = 0;
		if (mLanguages == null) return;
		for (int i = 0; i < mLanguages.Length; ++i)
			if (mLanguages[i] == mLanguage) mColumn = i;
	}

	static List<string> ParseCsvLine(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; ++i)
		{
			char ch = line[i];
			if (quoted)
			{
				if (ch != '"') sb.Append(ch);
				else if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); ++i; }
				else quoted = false;
			}
			else if (ch == '"') quoted = true;
			else if (ch == ',') { fields.Add(sb.ToString()); sb.Length = 0; }
			else sb.Append(ch);
		}
		fields.Add(sb.ToString());
		return fields;
	}
}

/// <summary>Puts the text of key into the UILabel on its object, on Start, on each later enable, on
/// Refresh and when the language changes.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnEnable()
	{
		if (mStarted) OnLocalize();
	}

	public void Refresh()
	{
		OnLocalize();
	}

	public void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
