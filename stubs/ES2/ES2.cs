// Stand-in for Easy Save 2: a save file is a JSON object of tag -> value text under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
	// "file" or "file?tag=name"
	public static bool Exists(string path)
	{
		string[] parts = path.Split("?tag=");
		return parts.Length > 1 ? Load(parts[0]).ContainsKey(parts[1]) : File.Exists(PathOf(path));
	}

	internal static string PathOf(string file)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		return Path.Combine(Application.persistentDataPath, file);
	}

	internal static Dictionary<string, string> Load(string file)
	{
		string path = PathOf(file);
		return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
	}
}

public class ES2Writer : IDisposable
{
	string file;
	Dictionary<string, string> tags;

	public static ES2Writer Create(string file)
	{
		return new ES2Writer { file = file, tags = ES2.Load(file) };
	}

	public void Write<T>(T value, string tag)
	{
		tags[tag] = Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public void Save()
	{
		File.WriteAllText(ES2.PathOf(file), JsonSerializer.Serialize(tags));
	}

	/// <summary>
	/// Does nothing here, as no file stays open between calls; in Easy Save 2, disposing a reader
	/// or writer closes its file stream.
	/// </summary>
	public void Dispose()
	{
	}
}

public class ES2Reader : IDisposable
{
	Dictionary<string, string> tags;

	public static ES2Reader Create(string file)
	{
		return new ES2Reader { tags = ES2.Load(file) };
	}

	public T Read<T>(string tag)
	{
		return (T)Convert.ChangeType(tags[tag], typeof(T), CultureInfo.InvariantCulture);
	}

	public void Dispose()
	{
	}
}
