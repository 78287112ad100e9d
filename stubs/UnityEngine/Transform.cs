// Stand-in for UnityEngine: Transform hierarchy (no rotation math) and RectTransform
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform par;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		// Stored only: nothing rotates.
		public Vector3 eulerAngles { get; set; }

		public Vector3 lossyScale => par == null ? localScale : Vector3.Scale(par.lossyScale, localScale);
		public Vector3 position {
			get => par == null ? localPosition : par.position + Vector3.Scale(par.lossyScale, localPosition);
			set => localPosition = par == null ? value : Div(value - par.position, par.lossyScale);
		}
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Transform parent { get => par; set => SetParent(value); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, par)) return;
			bool was = go.Live;
			Vector3 wp = position, ws = lossyScale;
			SetParentRaw(p);
			if (worldPositionStays) {
				position = wp;
				localScale = p == null ? ws : Div(ws, p.lossyScale);
			}
			if (go.Live != was) go.Propagate(!was);
		}
		internal void SetParentRaw(Transform p) {
			par?.children.Remove(this);
			par = p;
			p?.children.Add(this);
		}
		internal void CopyPose(Transform t) {
			localPosition = t.localPosition;
			localScale = t.localScale;
			eulerAngles = t.eulerAngles;
			if (this is RectTransform r && t is RectTransform s) r.sizeDelta = s.sizeDelta;
		}
		// AddComponent<RectTransform> swaps the object's Transform for a RectTransform in place.
		internal void Replace(Transform old) {
			CopyPose(old);
			par = old.par;
			if (par != null) par.children[par.children.IndexOf(old)] = this;
			children = old.children;
			foreach (var c in children) c.par = this;
			old.destroyed = true;
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string n) {
			var t = this;
			foreach (var part in n.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public void SetAsLastSibling() {
			// A root object is left where it is here, while Unity moves a root to the end of the
			// scene's root order.
			if (par == null) return;
			par.children.Remove(this);
			par.children.Add(this);
		}
		public int GetSiblingIndex() => par != null ? par.children.IndexOf(this)
			: EngineHost.objects.Where(o => o.transform.par == null).ToList().IndexOf(go);
	}

	public sealed class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		public Vector2 sizeDelta { get; set; }
	}
}
