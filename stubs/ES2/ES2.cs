// Replacement for the Easy Save 2 plugin (ES2): tagged values in a plain text file under
// Application.persistentDataPath, one "tag=value" line each, written from how the game calls it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Saves and loads tagged values: "File.sav?tag=name".</summary>
public static class ES2
{
	static void Split (string identifier, out string path, out string tag)
	{
		int q = identifier.IndexOf ("?tag=", StringComparison.Ordinal);
		path = Path.Combine (Application.persistentDataPath, q < 0 ? identifier : identifier.Substring (0, q));
		tag = q < 0 ? "" : identifier.Substring (q + 5);
	}

	static Dictionary<string, string> Read (string path)
	{
		return File.ReadAllLines (path).Where (l => l.Contains ('='))
			.ToDictionary (l => l.Substring (0, l.IndexOf ('=')), l => l.Substring (l.IndexOf ('=') + 1));
	}

	public static void Save<T> (T value, string identifier)
	{
		Split (identifier, out string path, out string tag);
		Directory.CreateDirectory (Path.GetDirectoryName (path));
		var values = File.Exists (path) ? Read (path) : new Dictionary<string, string> ();
		values[tag] = Convert.ToString (value, CultureInfo.InvariantCulture);
		File.WriteAllLines (path, values.Select (p => p.Key + "=" + p.Value));
	}

	/// <summary>Throws when the folder, file or tag is missing or the value does not parse.</summary>
	public static T Load<T> (string identifier)
	{
		Split (identifier, out string path, out string tag);
		if (!Directory.Exists (Path.GetDirectoryName (path))) throw new DirectoryNotFoundException (path);
		if (!File.Exists (path)) throw new FileNotFoundException (path);
		if (!Read (path).TryGetValue (tag, out string text)) throw new KeyNotFoundException (tag);
		return (T)Convert.ChangeType (text, typeof(T), CultureInfo.InvariantCulture);
	}
}
