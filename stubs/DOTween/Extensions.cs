// Stand-in for DOTween: chained settings (TweenSettingsExtensions) and control (TweenExtensions)
using UnityEngine;

namespace DG.Tweening {
	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.begun) t.delay = delay; return t; }
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
			t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t;
		}

		// A nested tween leaves the running list: the sequence drives it (infinite loops become one, as in DOTween).
		public static Sequence Append(this Sequence s, Tween t) {
			if (t == null || !t.active || t.begun) return s;
			DOTween.Remove(t);
			if (t.loops < 0) t.loops = 1;
			s.items.Add((s.duration, t));
			s.duration += t.Span;
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
	}

	public static class TweenExtensions {
		/// <summary>
		/// Returns the tween unchanged, because nothing here pauses a tween. DOTween's Play resumes
		/// a paused tween.
		/// </summary>
		public static T Play<T>(this T t) where T : Tween => t;

		public static void Kill(this Tween t, bool complete = false) {
			if (t == null || !t.active) return;
			if (complete && t.loops >= 0) { t.Goto(t.Span); t.Finish(); } else t.Stop();
		}

		public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);

		class WaitForTween : CustomYieldInstruction {
			readonly Tween t;
			public WaitForTween(Tween t) { this.t = t; }
			public override bool keepWaiting => t != null && t.active && !t.complete;
		}
	}
}
