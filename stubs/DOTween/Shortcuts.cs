// Stand-in for DOTween: the shortcuts src/ calls (ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite)
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public static class ShortcutExtensions {
		internal static float[] A(Vector3 v) => new[] { v.x, v.y, v.z };
		internal static Vector3 V(float[] a) => new Vector3(a[0], a[1], a[2]);

		// axis < 0 tweens the whole value; otherwise only that component, the others re-read on every update.
		internal static T Make<T>(T tw, object target, float duration, Func<float[]> get, Action<float[]> set, int axis, params float[] to) where T : Tweener {
			tw.target = target; tw.duration = duration; tw.to = to;
			tw.get = axis < 0 ? get : () => new[] { get()[axis] };
			tw.set = axis < 0 ? set : a => { var f = get(); f[axis] = a[0]; set(f); };
			return DOTween.Add(tw);
		}

		static TweenerCore<Vector3, Vector3, VectorOptions> Pos(Transform t, float d, bool local, int axis, params float[] to) =>
			Make(new TweenerCore<Vector3, Vector3, VectorOptions>(), t, d,
				() => A(local ? t.localPosition : t.position), a => { if (local) t.localPosition = V(a); else t.position = V(a); }, axis, to);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) => Pos(target, duration, false, -1, A(endValue));
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration) => Pos(target, duration, false, 0, endValue);
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration) => Pos(target, duration, false, 1, endValue);
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration) => Pos(target, duration, true, -1, A(endValue));
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration) => Pos(target, duration, true, 0, endValue);
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration) => Pos(target, duration, true, 1, endValue);
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration) => Pos(target, duration, true, 2, endValue);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
			Make(new TweenerCore<Vector3, Vector3, VectorOptions>(), target, duration, () => A(target.localScale), a => target.localScale = V(a), -1, A(endValue));
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
			target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		// Euler angles, not the shortest path: a relative (0,0,360) is one full turn.
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration) =>
			Make(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(), target, duration, () => A(target.eulerAngles), a => target.eulerAngles = V(a), -1, A(endValue));

		// One arc of height jumpPower per jump while x/y/z go to endValue; a Sequence targeting the transform, as in DOTween.
		static Sequence Jump(Transform t, bool local, Vector3 endValue, float jumpPower, int numJumps, float duration) {
			var j = Pos(t, duration, local, -1, A(endValue));
			j.jumps = Math.Max(numJumps, 1); j.jumpPower = jumpPower;
			var s = DOTween.Sequence(); s.target = t;
			return s.Append(j);
		}
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) => Jump(target, false, endValue, jumpPower, numJumps, duration);
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) => Jump(target, true, endValue, jumpPower, numJumps, duration);

		// Kills, with no OnComplete, the running tweens whose target is exactly this object.
		public static int DOKill(this Component target, bool complete = false) {
			int n = 0;
			foreach (var t in DOTween.All()) if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
			return n;
		}
	}

	public static class DOTweenModuleUI {
		static TweenerCore<Vector2, Vector2, VectorOptions> Anchor(RectTransform t, float d, int axis, params float[] to) =>
			ShortcutExtensions.Make(new TweenerCore<Vector2, Vector2, VectorOptions>(), t, d,
				() => new[] { t.anchoredPosition.x, t.anchoredPosition.y }, a => t.anchoredPosition = new Vector2(a[0], a[1]), axis, to);

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) => Anchor(target, duration, -1, endValue.x, endValue.y);
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration) => Anchor(target, duration, 0, endValue);
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration) => Anchor(target, duration, 1, endValue);

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) =>
			Fade(target, () => target.color, c => target.color = c, endValue, duration);

		internal static TweenerCore<Color, Color, ColorOptions> Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration) =>
			ShortcutExtensions.Make(new TweenerCore<Color, Color, ColorOptions>(), target, duration,
				() => { var c = get(); return new[] { c.r, c.g, c.b, c.a }; }, a => set(new Color(a[0], a[1], a[2], a[3])), 3, endValue);
	}

	public static class DOTweenModuleSprite {
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
			DOTweenModuleUI.Fade(target, () => target.color, c => target.color = c, endValue, duration);
	}
}
