// Stand-in for UnityEngine: Resources, TextAsset, WWW (local files) and PlayerPrefs (a key=value file)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			var a = EngineHost.LoadAsset(path);
			if (a is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return g.GetComponent<T>();
			if (a is T t) return t;
			if (a == null && (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object)))
				foreach (var ext in new[] { ".txt", ".csv", ".bytes", ".json" }) {
					var f = Path.Combine(Application.dataPath, "Resources", path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } as T;
				}
			return null;
		}
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	// Reads a local file at once; a url without a folder is taken under streamingAssetsPath.
	public class WWW : CustomYieldInstruction, IDisposable {
		public WWW(string url) {
			var path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (!Path.IsPathRooted(path)) path = Path.Combine(Application.streamingAssetsPath, path);
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}
		public byte[] bytes { get; }
		public string error { get; }
		public bool isDone => true;
		public Texture2D texture {
			get {
				var t = new Texture2D(8, 8);
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}
		public Texture2D textureNonReadable => texture;
		public override bool keepWaiting => false;
		public void Dispose() { }
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, string> data;
		static string loadedFrom;
		static string FilePath {
			get {
				var p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt") : p;
			}
		}
		static Dictionary<string, string> D {
			get {
				var f = FilePath;
				if (data != null && loadedFrom == f) return data;
				data = new Dictionary<string, string>();
				loadedFrom = f;
				if (File.Exists(f))
					foreach (var line in File.ReadAllLines(f)) {
						int i = line.IndexOf('=');
						if (i > 0) data[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return data;
			}
		}
		static void Write() => File.WriteAllLines(FilePath, D.Select(kv => kv.Key + "=" + kv.Value));
		/// <summary>
		/// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, string value) { D[key] = value; Write(); }

		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && int.TryParse(v, out var r) ? r : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void Save() { Write(); EngineHost.trace("PlayerPrefs saved"); }
	}
}
