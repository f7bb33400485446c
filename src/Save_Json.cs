/*
 * Keeps the game's save files as JSON text under <persistentDataPath>/Database/<name>.json.
 * FileLoad gives string.Empty for a file that isn't there yet.
 */
using UnityEngine;
using System.IO;

public static class Save_Json {

	static string FilePath(string name) {
		return Application.persistentDataPath + "/Database/" + name + ".json";
	}

	public static string FileLoad(string name) {
		string path = FilePath(name);
		if (!File.Exists(path)) {
			return string.Empty;
		}
		return File.ReadAllText(path);
	}

	public static void FileWrite(string name, string text) {
		Directory.CreateDirectory(Application.persistentDataPath + "/Database");
		File.WriteAllText(FilePath(name), text);
	}
}
