// Stand-in for UnityEngine: Behaviour, MonoBehaviour, messages found by name, coroutines and yield instructions
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Behaviour : Component {
		bool on = true;
		[NonSerialized] internal bool awake, started;
		public bool enabled {
			get => on;
			set {
				if (on == value) return;
				on = value;
				if (awake && go.Live) Messages.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		internal bool Runs => awake && on && !destroyed && go.Live;

		internal void Wake() {
			if (!awake) { awake = true; Messages.Call(this, "Awake"); }
			if (on && !destroyed && go.Live) Messages.Call(this, "OnEnable");
		}
		internal void Sleep() {
			if (awake && on) Messages.Call(this, "OnDisable");
			(this as MonoBehaviour)?.StopAllCoroutines();
		}
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) return null;
			if (!gameObject.Live) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, it = routine };
			EngineHost.coroutines.Add(co);
			co.Advance();
			return co;
		}
		// Unity stops only coroutines started by name here, and none are.
		public void StopCoroutine(string methodName) { }
		public void StopAllCoroutines() {
			foreach (var c in EngineHost.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
		}
		public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, Time.time + time));
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator it;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;

		internal void Advance() {
			try {
				if (!it.MoveNext()) { done = true; return; }
			} catch (Exception e) {
				done = true;
				EngineHost.Report(e);
				return;
			}
			if (done) return;
			wait = it.Current;
			frame = EngineHost.frame + (EngineHost.endOfFrame && wait is WaitForEndOfFrame ? 1 : 0);
			if (wait is WaitForSeconds w) until = Time.time + w.seconds;
			else if (wait is IEnumerator e && !(wait is CustomYieldInstruction)) wait = owner.StartCoroutine(e);
		}

		internal bool Ready(bool endOfFrame) {
			if (wait is WaitForEndOfFrame) return endOfFrame && EngineHost.frame >= frame;
			if (endOfFrame || EngineHost.frame <= frame) return false;
			switch (wait) {
				case WaitForSeconds _: return Time.time >= until - 1e-4f;
				case CustomYieldInstruction c: return !c.keepWaiting;
				case Coroutine c: return c.done;
				default: return true;
			}
		}
	}

	// Unity messages: looked up by name on the class and its bases, whatever their access.
	static class Messages {
		static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();
		internal static MethodInfo Find(Type type, string name, Type arg = null) {
			if (cache.TryGetValue((type, name, arg), out var m)) return m;
			var args = arg == null ? Type.EmptyTypes : new[] { arg };
			for (var t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
			return cache[(type, name, arg)] = m;
		}
		internal static object Call(object target, string name) {
			var m = Find(target.GetType(), name);
			return m == null ? null : Invoke(target, m);
		}
		internal static object Invoke(object target, MethodInfo m, object[] args = null) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				EngineHost.Report(e.InnerException);
				return null;
			}
		}
	}
}
