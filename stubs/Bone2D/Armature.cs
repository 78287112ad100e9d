// Stand-in for Bone2D: Armature plays clip i for clipLengths[i] seconds (default 1 s) of simulated time and calls back once at its end
using System;
using UnityEngine;

namespace Bone2D {
	public class Armature : MonoBehaviour {
		public float[] clipLengths;
		public string sortingLayerName;
		Animator anim;
		int index;
		Action callback;
		float left = -1;

		// Bone2D drives the object's Animator; one is added if the scene built none.
		public Animator animator {
			get {
				if (anim == null) anim = GetComponent<Animator>();
				if (anim == null) anim = gameObject.AddComponent<Animator>();
				return anim;
			}
		}

		public int animIndex {
			get => index;
			set { index = value; animator.clipLength = ClipLength(value); }
		}

		float ClipLength(int i) => clipLengths != null && i >= 0 && i < clipLengths.Length ? clipLengths[i] : 1f;

		// The third argument is accepted and ignored (Cure passes 0).
		public void PlayAnimationByIndex(int index, Action callback = null, int unused = 0) {
			animIndex = index;
			this.callback = callback;
			left = ClipLength(index);
		}

		void Update() {
			if (left < 0) return;
			left -= Time.deltaTime * animator.speed;
			if (left > 1e-4f) return;
			left = -1;
			var cb = callback; callback = null;
			cb?.Invoke();
		}

		// A disabled or destroyed armature stops its clip: no callback.
		void OnDisable() { left = -1; callback = null; }
	}
}
