// Stand-in for the NGUI interface kit's Localization: the language's TextAsset holds lines
// "key = value".
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	private static Localization _instance;
	private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
	private string _language;

	public static Localization instance
	{
		get { return _instance ?? (_instance = new Localization()); }
	}

	/// <summary>
	/// Setting it loads the TextAsset of that name; "\n" in a value is a line break.
	/// </summary>
	public string currentLanguage
	{
		get { return _language; }
		set
		{
			_language = value;
			_values.Clear();
			var asset = (TextAsset)Resources.Load(value, typeof(TextAsset));
			if (asset == null) return;
			foreach (var line in asset.text.Split('\n'))
			{
				var split = line.IndexOf('=');
				if (split > 0) _values[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", Environment.NewLine);
			}
		}
	}

	/// <summary>
	/// The value, or the key itself where there is none.
	/// </summary>
	public static string Localize(string key)
	{
		string value;
		return instance._values.TryGetValue(key, out value) ? value : key;
	}
}
