// Stand-in for UnityEngine: GameObject and Component (components, activation, SendMessage, Find)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal readonly bool isAsset = EngineHost.assetMode;
		internal bool selfActive = true;
		public Transform transform { get; private set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			if (!isAsset) EngineHost.objects.Add(this);
			foreach (var t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool Live => !destroyed && !isAsset && activeInHierarchy;

		public void SetActive(bool value) {
			if (value == selfActive) return;
			bool was = Live;
			selfActive = value;
			if (Live != was) Propagate(!was);
		}

		// Awake/OnEnable or OnDisable for a subtree whose effective activity just changed.
		internal void Propagate(bool on) {
			foreach (var c in comps.ToArray())
				if (c is Behaviour b && !b.destroyed) { if (on) b.Wake(); else b.Sleep(); }
			foreach (var ch in transform.children.ToArray())
				if (ch.gameObject.selfActive) ch.gameObject.Propagate(on);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			if (type == typeof(RectTransform)) {
				if (!(transform is RectTransform)) {
					var rt = new RectTransform();
					rt.go = this;
					rt.Replace(transform);
					comps[0] = transform = rt;
				}
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour b && Live) b.Wake();
			return c;
		}
		internal void Attach(Component c) {
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour m && !isAsset) EngineHost.behaviours.Add(m);
		}

		public T GetComponent<T>() {
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => Collect<T>(includeInactive, true).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(includeInactive, false).ToArray();
		internal List<T> Collect<T>(bool inactive, bool first, List<T> list = null) {
			list = list ?? new List<T>();
			if (!inactive && !activeInHierarchy) return list;
			list.AddRange(comps.OfType<T>());
			foreach (var ch in transform.children) {
				if (first && list.Count > 0) break;
				ch.gameObject.Collect(inactive, first, list);
			}
			return list;
		}

		// Synchronous, to every MonoBehaviour of this object with a method of that name (taking the value, or nothing).
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			// Components are reached here even when the object is inactive, whereas Unity sends no
			// message to inactive objects.
			foreach (var c in comps.ToArray()) {
				if (!(c is MonoBehaviour)) continue;
				var m = (value == null ? null : Messages.Find(c.GetType(), methodName, value.GetType())) ?? Messages.Find(c.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Messages.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Active scene objects only; "a/b" matches an object b whose parent is a.
		public static GameObject Find(string name) {
			var parts = name.Trim('/').Split('/');
			foreach (var go in EngineHost.objects) {
				if (!go.Live) continue;
				var t = go.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parent;
				if (i < 0) return go;
			}
			return null;
		}

		internal override void DestroyNow() {
			if (destroyed) return;
			if (Live) Propagate(false);
			transform.SetParentRaw(null);
			DestroyTree();
		}
		void DestroyTree() {
			foreach (var ch in transform.children.ToArray()) ch.gameObject.DestroyTree();
			foreach (var c in comps.ToArray()) c.Kill();
			EngineHost.objects.Remove(this);
			destroyed = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			go.SendMessage(methodName, value, options);

		internal override void DestroyNow() {
			// Destroying a Transform just returns in this stub, while Unity refuses it and logs an
			// error.
			if (destroyed || this is Transform) return;
			if (this is Behaviour b && go.Live) b.Sleep();
			go.comps.Remove(this);
			Kill();
		}
		internal void Kill() {
			if (this is Behaviour b && b.awake) Messages.Call(this, "OnDestroy");
			if (this is MonoBehaviour m) {
				EngineHost.behaviours.Remove(m);
				m.StopAllCoroutines();
			}
			destroyed = true;
		}
	}
}
