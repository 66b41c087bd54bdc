// Stand-in for the EasySave file-saving asset: arrays saved as text files (one entry a line) under windowsDataPath; real MD5; the upload makes no request.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EasySave {
	public enum Mode { Overwrite }

	// Files go under windowsDataPath (the current folder when empty); osxDataPath is kept but not used here.
	public static string windowsDataPath = string.Empty, osxDataPath = string.Empty;

	static string PathOf(string file) { return string.IsNullOrEmpty(windowsDataPath) ? file : Path.Combine(windowsDataPath, file); }

	static void Write(string file, string[] lines) {
		string path = PathOf(file), dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		File.WriteAllLines(path, lines);
	}

	public static void save(string[] data, string file, Mode mode) { Write(file, data); }

	// A Vector3 is a line "x,y,z" in invariant culture.
	public static void save(Vector3[] data, string file, Mode mode) {
		string[] lines = new string[data.Length];
		for (int i = 0; i < data.Length; i++)
			lines[i] = string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", data[i].x, data[i].y, data[i].z);
		Write(file, lines);
	}

	public static string[] loadStringArray(string file) {
		string path = PathOf(file);
		return File.Exists(path) ? File.ReadAllLines(path) : null;
	}

	public static Vector3[] loadVector3Array(string file) {
		string[] lines = loadStringArray(file);
		if (lines == null) return null;
		Vector3[] result = new Vector3[lines.Length];
		for (int i = 0; i < lines.Length; i++) {
			string[] p = lines[i].Split(',');
			result[i] = new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
		}
		return result;
	}

	public static string stringToMD5(string text) {
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	// The game's score server is not rebuilt: the coroutine ends at once without a request.
	public static IEnumerator uploadFileToWeb(string file, string remoteName) { yield break; }
}
