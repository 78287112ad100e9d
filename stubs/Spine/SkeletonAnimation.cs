// Stand-in for Spine: SkeletonAnimation whose AnimationName starts that animation (traced "spine <name>"); nothing is drawn
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonAnimation : MonoBehaviour {
		string current;
		// Setting the name already playing is a no-op, as in spine-unity.
		public string AnimationName {
			get => current;
			set { if (value == current) return; current = value; EngineHost.trace?.Invoke("spine " + value); }
		}
	}
}
