// Stand-in for Bone2D: Slot, a bone slot's colour (setting it also tints a SpriteRenderer on the same object)
using UnityEngine;

namespace Bone2D {
	public class Slot : MonoBehaviour {
		[SerializeField] Color tint = Color.white;
		public Color color {
			get { var sr = GetComponent<SpriteRenderer>(); return sr != null ? sr.color : tint; }
			set { tint = value; var sr = GetComponent<SpriteRenderer>(); if (sr != null) sr.color = value; }
		}
	}
}
