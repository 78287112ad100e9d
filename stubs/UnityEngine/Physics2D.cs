// Stand-in for UnityEngine: 2D colliders as world-space shapes and Physics2D point queries
using System;
using System.Linq;

namespace UnityEngine {
	// center = transform.position + offset; size scaled by the world scale.
	public abstract class Collider2D : Behaviour {
		public Vector2 offset { get; set; }
		public bool OverlapPoint(Vector2 point) {
			if (!enabled || destroyed || !gameObject.Live) return false;
			var s = transform.lossyScale;
			return Hit(point - (Vector2)transform.position - offset, new Vector2(Math.Abs(s.x), Math.Abs(s.y)));
		}
		internal abstract bool Hit(Vector2 d, Vector2 scale);
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = new Vector2(1, 1);
		internal override bool Hit(Vector2 d, Vector2 s) => Math.Abs(d.x) <= size.x * s.x / 2 && Math.Abs(d.y) <= size.y * s.y / 2;
	}

	public static class Physics2D {
		public static Collider2D[] OverlapPointAll(Vector2 point) =>
			EngineHost.objects.ToArray().SelectMany(o => o.comps.OfType<Collider2D>()).Where(c => c.OverlapPoint(point)).ToArray();
	}
}
