// Stands in for Easy Save 2 (ES2): a tagged store, one JSON file per file name, each tag a value.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES2
{
	// Values are kept by their public fields only, as ES2 saves the game's [Serializable] classes.
	static readonly JsonSerializerOptions Options = new JsonSerializerOptions
	{
		IncludeFields = true,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver
		{
			Modifiers = { info =>
			{
				if (info.Kind != JsonTypeInfoKind.Object) return;
				for (int i = info.Properties.Count - 1; i >= 0; i--)
					if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
			} }
		}
	};

	// "name?tag=T&encrypt=true&password=P": encrypt and password are accepted and ignored (files are plain JSON).
	static string Parse(string identifier, out string tag)
	{
		tag = "";
		int q = identifier.IndexOf('?');
		string name = q < 0 ? identifier : identifier.Substring(0, q);
		if (q >= 0)
			foreach (string pair in identifier.Substring(q + 1).Split('&'))
				if (pair.StartsWith("tag=")) tag = pair.Substring(4);
		return FullPath(name);
	}

	static string FullPath(string name) => Path.IsPathRooted(name) ? name : Path.Combine(Application.persistentDataPath, name);

	static JsonObject Read(string file)
	{
		byte[] bytes = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
		return bytes.Length == 0 ? new JsonObject() : JsonNode.Parse(bytes).AsObject();
	}

	static void Write(string file, JsonObject tags)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, tags.ToJsonString());
	}

	public static bool Exists(string identifier)
	{
		string file = Parse(identifier, out string tag);
		if (tag == "") return File.Exists(file) || Directory.Exists(file);
		return File.Exists(file) && Read(file).ContainsKey(tag);
	}

	public static void Save<T>(T param, string identifier)
	{
		string file = Parse(identifier, out string tag);
		JsonObject tags = Read(file);
		tags[tag] = JsonSerializer.SerializeToNode(param, Options);
		Write(file, tags);
	}

	public static void Save<T>(List<T> param, string identifier) => Save<List<T>>(param, identifier);

	public static T Load<T>(string identifier)
	{
		string file = Parse(identifier, out string tag);
		JsonObject tags = Read(file);
		if (!tags.ContainsKey(tag)) throw new IOException("ES2: no tag \"" + tag + "\" in " + file);
		return tags[tag].Deserialize<T>(Options);
	}

	public static List<T> LoadList<T>(string identifier) => Load<List<T>>(identifier);

	public static void Delete(string identifier)
	{
		string file = Parse(identifier, out string tag);
		if (tag == "")
		{
			if (File.Exists(file)) File.Delete(file);
			return;
		}
		JsonObject tags = Read(file);
		if (tags.Remove(tag)) Write(file, tags);
	}

	public static void Rename(string identifier, string newName)
	{
		string from = Parse(identifier, out _), to = Parse(newName, out _);
		Directory.CreateDirectory(Path.GetDirectoryName(to));
		File.Move(from, to, true);
	}

	public static string[] GetFiles(string path)
	{
		string folder = FullPath(path);
		if (!Directory.Exists(folder)) return new string[0];
		string[] files = Directory.GetFiles(folder);
		for (int i = 0; i < files.Length; i++) files[i] = Path.GetFileName(files[i]);
		return files;
	}

	public static void SaveRaw(byte[] bytes, string identifier)
	{
		string file = Parse(identifier, out _);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, bytes);
	}

	public static byte[] LoadRaw(string identifier) => File.ReadAllBytes(Parse(identifier, out _));
}
