// Stand-in for UnityEngine: Object (fake null, Instantiate with reference remapping, Destroy, Find) and inspector attributes
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && Dead(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) {
			if (obj && !EngineHost.destroyQueue.Contains(obj)) EngineHost.destroyQueue.Add(obj);
		}
		/// <summary>
		/// The allowDestroyingAssets flag is ignored, so assets are destroyed too; Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) {
			if (obj) obj.DestroyNow();
		}
		internal virtual void DestroyNow() => destroyed = true;

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object {
			var list = new List<T>();
			foreach (var go in EngineHost.objects.ToArray()) {
				if (!go.Live) continue;
				if (go is T g) list.Add(g);
				list.AddRange(go.comps.OfType<T>());
			}
			return list.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object {
			var src = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a Component comes back as a shallow copy
			// with the same name, whereas Unity adds (Clone) to the name.
			if ((object)src == null) return (T)original.MemberwiseClone();
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
			if (root.Live) root.Propagate(true);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.selfActive = src.selfActive;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyPose(src.transform);
			foreach (var c in src.comps) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (var ch in src.transform.children)
				CloneTree(ch.gameObject, map).transform.SetParentRaw(go.transform);
			return go;
		}

		// Fields copied as Unity serializes them: public or [SerializeField], not [NonSerialized];
		// every field of the engine's own types (their state lives in private fields).
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			for (var t = src.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) && CopyValue(f.GetValue(src), map, out var v))
						f.SetValue(dst, v);
			}
		}

		static bool CopyValue(object v, Dictionary<Object, Object> map, out object r) {
			r = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out var c)) r = c; return true; }
			if (v is Events.UnityEventBase e) { r = e.Clone(map); return true; }
			if (v is Delegate) return false;
			var t = v.GetType();
			if (v is Array a) {
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), map, out var x); n.SetValue(x, i); }
				r = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { CopyValue(x, map, out var y); n.Add(y); }
				r = n;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")) {
				r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, r, map);
				return true;
			}
			return false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute {
		/// <summary>
		/// The height is discarded here, while Unity's SpaceAttribute keeps it in its height field.
		/// </summary>
		public SpaceAttribute(float height = 8) { }
	}
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute {
		/// <summary>
		/// The header text is discarded, unlike Unity, which keeps it in the attribute.
		/// </summary>
		public HeaderAttribute(string header) { }
	}
}
