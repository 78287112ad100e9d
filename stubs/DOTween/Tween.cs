// Stand-in for DOTween: the tween engine (Tween, Tweener, Sequence) run on the simulated clock by EngineHost.Step
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();
	/// <summary>
	/// Only these six eases exist here. DOTween's Ease also has Linear and many other curves.
	/// </summary>
	public enum Ease { InBack, InOutSine, OutBack, OutCubic, OutQuart, OutSine }
	public enum LoopType { Restart, Yoyo }
	public struct VectorOptions { }
	public struct ColorOptions { }
	public struct QuaternionOptions { }

	public static class DOTween {
		static readonly List<Tween> running = new List<Tween>();
		internal const float Eps = 1e-4f;

		public static Sequence Sequence() => Add(new Sequence());

		internal static T Add<T>(T t) where T : Tween { running.Add(t); return t; }
		internal static void Remove(Tween t) => running.Remove(t);
		internal static Tween[] All() => running.ToArray();

		internal static void Reset() { foreach (var t in running.ToArray()) t.Stop(); running.Clear(); }

		// Tweens created during a Tick (e.g. in an OnComplete) start on the next one.
		internal static void Tick(float dt) {
			foreach (var t in running.ToArray()) {
				if (!t.active) continue;
				if (t.Dead()) { t.Stop(); continue; }
				t.elapsed += dt;
				bool done = t.loops >= 0 && t.elapsed >= t.Span - Eps;
				try { t.Goto(done ? t.Span : t.elapsed); } catch (Exception e) { Warn(e); t.Stop(); continue; }
				if (done && t.active) t.Finish();
			}
		}

		internal static void Warn(Exception e) => Debug.LogWarning("DOTween: an error inside a tween was taken care of: " + e);

		// Eases as DOTween computes them; null is DOTween's default, OutQuad.
		internal static float Eval(Ease? e, float t) {
			if (t >= 1) return 1;
			const float s = 1.70158f;
			switch (e) {
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.OutCubic: t -= 1; return t * t * t + 1;
				case Ease.OutQuart: t -= 1; return 1 - t * t * t * t;
				default: return t * (2 - t);
			}
		}
	}

	public abstract class Tween {
		internal object target;
		internal float duration, delay, elapsed, seqPos = -1;
		internal int loops = 1, lastLoop = -1;
		internal LoopType loopType;
		internal Ease? ease;
		internal bool relative, active = true, begun, complete;
		internal TweenCallback onComplete;

		internal float Span => delay + duration * Math.Max(loops, 1);
		internal abstract void Begin();
		internal abstract void GotoLoop(float p);
		internal virtual bool Dead() => target is UnityEngine.Object o && o == null;

		// p: time since creation (delay included). Start values are read the first time the delay is over.
		internal void Goto(float p) {
			if (p < delay && !begun) return;
			float q = Math.Max(0, p - delay);
			if (!begun) { begun = true; Begin(); }
			int li; float lp;
			if (duration <= 0) { li = 0; lp = 0; }
			else if (loops >= 0 && q >= duration * loops - DOTween.Eps) { li = Math.Max(loops, 1) - 1; lp = duration; }
			else { li = (int)(q / duration); lp = Math.Min(q - li * duration, duration); }
			if (lastLoop >= 0 && li != lastLoop) GotoLoop(Back(lastLoop) ? 0 : duration);
			lastLoop = li;
			GotoLoop(Back(li) ? duration - lp : lp);
		}
		bool Back(int li) => loopType == LoopType.Yoyo && li % 2 == 1;

		internal virtual void Stop() { active = false; DOTween.Remove(this); }

		internal void Finish() {
			complete = true; Stop();
			try { onComplete?.Invoke(); } catch (Exception e) { DOTween.Warn(e); }
		}
	}

	// Values are float arrays (a Vector3 as x,y,z; a Color as r,g,b,a); get/set write only the tweened axis.
	public abstract class Tweener : Tween {
		internal Func<float[]> get;
		internal Action<float[]> set;
		internal float[] to, from, end;
		internal int jumps;
		internal float jumpPower;

		internal override void Begin() {
			from = get(); end = new float[to.Length];
			for (int i = 0; i < to.Length; i++) end[i] = relative ? from[i] + to[i] : to[i];
		}

		internal override void GotoLoop(float p) {
			float e = DOTween.Eval(ease, duration > 0 ? p / duration : 1);
			var v = new float[end.Length];
			for (int i = 0; i < v.Length; i++) v[i] = e == 1 ? end[i] : from[i] + (end[i] - from[i]) * e;
			if (jumps > 0) { float u = e * jumps; u -= (float)Math.Floor(u); v[1] += jumpPower * 4 * u * (1 - u); }
			set(v);
		}
	}

	public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener { }

	// Children start (read their start values) when the sequence reaches them; a Restart loop rewinds them in reverse order.
	public sealed class Sequence : Tween {
		internal readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
		float pos;

		internal override void Begin() { }
		internal override bool Dead() => base.Dead() || items.Exists(i => i.t.Dead());
		internal override void Stop() { base.Stop(); foreach (var i in items) i.t.active = false; }

		internal override void GotoLoop(float p) {
			bool back = p < pos; pos = p;
			for (int k = 0; k < items.Count; k++) {
				var (at, t) = items[back ? items.Count - 1 - k : k];
				float cp = p - at;
				if (cp < 0) { if (!t.begun) continue; cp = 0; }
				cp = Math.Min(cp, t.Span);
				if (cp == t.seqPos) continue;
				t.seqPos = cp; t.Goto(cp);
				if (!back && cp >= t.Span) t.onComplete?.Invoke();
			}
		}
	}

	/// <summary>
	/// An empty component that builds and plays no path tween, unlike DOTween Pro's DOTweenPath.
	/// </summary>
	public class DOTweenPath : MonoBehaviour { }
}
