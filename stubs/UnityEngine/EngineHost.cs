// Stand-in for UnityEngine: the host API driving simulated frames (EngineHost), Time, Debug, Application, Input
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static partial class EngineHost {
		public const float frameTime = 1f / 60f;
		public static Action<string> trace = Console.WriteLine;
		public static Action<string> onSceneLoad = name => trace("scene load " + name);

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour b, string m, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static bool assetMode, endOfFrame;
		internal static int frame;

		internal static void Report(Exception e) => trace("Exception: " + e);

		public static void Step() {
			frame++;
			Time.time = frame * frameTime;
			foreach (var b in behaviours.ToArray())
				if (!b.started && b.Runs) {
					b.started = true;
					if (Messages.Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			foreach (var b in behaviours.ToArray())
				if (b.started && b.Runs) Messages.Call(b, "Update");
			RunCoroutines();
			var due = invokes.FindAll(i => Time.time >= i.at - 1e-4f);
			invokes.RemoveAll(due.Contains);
			foreach (var i in due) if (i.b) Messages.Call(i.b, i.m);
			try { DG.Tweening.DOTween.Tick(frameTime); } catch (Exception e) { Report(e); }
			endOfFrame = true;
			RunCoroutines();
			endOfFrame = false;
			while (destroyQueue.Count > 0) {
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o) o.DestroyNow();
			}
		}

		static void RunCoroutines() {
			foreach (var c in coroutines.ToArray()) {
				if (!c.done && (!c.owner || !c.owner.gameObject.Live)) c.done = true;
				if (!c.done && c.Ready(endOfFrame)) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		public static void Run(float seconds) {
			float end = Time.time + seconds;
			while (Time.time < end - 1e-4f) Step();
		}

		public static void Reset() {
			foreach (var go in objects.ToArray())
				if (go.transform.par == null) Object.DestroyImmediate(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			prefabs.Clear();
			assets.Clear();
			frame = 0;
			Time.time = 0;
			Input.Clear();
			press = null;
			PlayerPrefs.data = null;
			Random.rng = new System.Random(0);
			DG.Tweening.DOTween.Reset();
		}

		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) => prefabs[resourcesPath] = build;

		// Prefabs are built lazily, on first load, with asset mode on.
		internal static Object LoadAsset(string path) {
			if (assets.TryGetValue(path, out var a)) return a;
			if (!prefabs.TryGetValue(path, out var build)) return null;
			bool mode = assetMode;
			assetMode = true;
			try { a = build(); } finally { assetMode = mode; }
			return assets[path] = a;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// Always 1/60 s, the host's fixed frame step. In Unity, deltaTime follows the real length
		/// of the last frame.
		/// </summary>
		public static float deltaTime => EngineHost.frameTime;
	}

	public static class Debug {
		public static void Log(object message) => EngineHost.trace(message?.ToString() ?? "Null");
		/// <summary>
		/// Warnings and errors reach trace exactly like Log, with no level and no stack trace,
		/// unlike Unity's console.
		/// </summary>
		public static void LogWarning(object message) => Log(message);
		public static void LogError(object message) => Log(message);
	}

	public static class Application {
		static string data;
		/// <summary>
		/// Found by walking up to an Assets folder, first from the working directory and then from
		/// the program's base directory. Unity instead reports its own project or player data
		/// folder.
		/// </summary>
		public static string dataPath => data ?? (data = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory)
			?? Path.Combine(Directory.GetCurrentDirectory(), "Assets"));
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		static string FindAssets(string dir) {
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent) {
				if (d.Name == "Assets") return d.FullName;
				if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
			}
			return null;
		}
	}

	public static class Input {
		public static Vector3 mousePosition { get; internal set; }
		internal static bool held;
		internal static int downFrame = -1, upFrame = -1;
		/// <summary>
		/// Only button 0 is simulated, so buttons 1 and 2 always give false, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && downFrame == EngineHost.frame;
		public static bool GetMouseButtonUp(int button) => button == 0 && upFrame == EngineHost.frame;
		public static bool GetMouseButton(int button) => button == 0 && (held || downFrame == EngineHost.frame);
		internal static void Clear() { held = false; downFrame = upFrame = -1; mousePosition = Vector3.zero; }
	}
}
