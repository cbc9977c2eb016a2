// Replacement for the tween library that the game calls (LeanTween, LTDescr, LeanTweenType,
// LTSpline, LeanTweenPath and the GameObject extensions), written from its callers in src/: only
// the members they use. Tweens advance by Time.deltaTime each frame through an updater on a hidden
// object kept across scenes, and read their start value when they start, after their delay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
	linear,
	easeOutCubic,
	easeOutSine,
	easeInOutSine,
	easeInExpo
}

public class LTDescr
{
	internal GameObject target;
	internal float time, delay, passed;
	internal int loops;
	internal LeanTweenType ease;
	internal Action begin;
	internal Action<float> apply;
	internal Action<object> onComplete;
	bool started;

	public LTDescr setEase(LeanTweenType ease)
	{
		this.ease = ease;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	/// <summary>
	/// Out and back loops times, each way taking the tween's time; -1 goes on until cancelled.
	/// </summary>
	public LTDescr setLoopPingPong(int loops)
	{
		this.loops = loops;
		return this;
	}

	public LTDescr setOnComplete(Action<object> onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>
	/// Moves the tween on by dt; true once it has ended.
	/// </summary>
	internal bool Advance(float dt)
	{
		passed += dt;
		if (passed < delay)
			return false;
		if (!started)
		{
			started = true;
			begin?.Invoke();
		}
		float legs = loops == 0 ? 1 : loops < 0 ? float.MaxValue : 2 * loops;
		float leg = time > 0 ? (passed - delay) / time : legs;
		if (leg >= legs)
		{
			apply?.Invoke(loops == 0 ? 1 : 0);
			return true;
		}
		float part = leg % 1;
		apply?.Invoke(Ease((int)leg % 2 == 1 ? 1 - part : part));
		return false;
	}

	float Ease(float p)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutCubic:
				return 1 - (1 - p) * (1 - p) * (1 - p);
			case LeanTweenType.easeOutSine:
				return (float)Math.Sin(p * Math.PI / 2);
			case LeanTweenType.easeInOutSine:
				return (float)(1 - Math.Cos(p * Math.PI)) / 2;
			case LeanTweenType.easeInExpo:
				return p <= 0 ? 0 : (float)Math.Pow(2, 10 * (p - 1));
			default:
				return p;
		}
	}
}

public static class LeanTween
{
	internal static readonly List<LTDescr> tweens = new List<LTDescr>();
	static GameObject updater;

	class Updater : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr tween in tweens.ToList())
			{
				if (!tweens.Contains(tween))
					continue;
				if (tween.target != null && tween.target.destroyed || tween.Advance(Time.deltaTime))
				{
					tweens.Remove(tween);
					if (tween.target == null || !tween.target.destroyed)
						tween.onComplete?.Invoke(null);
				}
			}
		}
	}

	static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
	{
		if (updater == null || updater.destroyed)
		{
			updater = new GameObject("~LeanTween");
			updater.AddComponent<Updater>();
			UnityEngine.Object.DontDestroyOnLoad(updater);
		}
		LTDescr tween = new LTDescr { target = target, time = time, begin = begin, apply = apply };
		tweens.Add(tween);
		return tween;
	}

	static LTDescr Tween(GameObject target, float time, Func<float> from, float to, Action<float> set)
	{
		float start = 0;
		return Add(target, time, () => start = from(), r => set(start + (to - start) * r));
	}

	static LTDescr Tween(GameObject target, float time, Func<Vector3> from, Vector3 to, Action<Vector3> set)
	{
		Vector3 start = Vector3.zero;
		return Add(target, time, () => start = from(), r => set(start + (to - start) * r));
	}

	static LTDescr Tween(GameObject target, float time, Func<Quaternion> from, Vector3 to, Action<Quaternion> set)
	{
		Quaternion start = Quaternion.identity, end = Quaternion.Euler(to);
		return Add(target, time, () => start = from(), r => set(Quaternion.Slerp(start, end, r)));
	}

	public static void cancel(GameObject gameObject) => tweens.RemoveAll(t => t.target == gameObject);

	public static bool isTweening(GameObject gameObject) => tweens.Any(t => t.target == gameObject);

	public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, 0, null, null).setDelay(delayTime).setOnComplete(o => callback());

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.localPosition.x, to, v => t.localPosition.x = v);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.localPosition.y, to, v => t.localPosition.y = v);
	}

	public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.localPosition.z, to, v => t.localPosition.z = v);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.localPosition, to, v => t.localPosition = v);
	}

	/// <summary>
	/// Moves the local position along the spline, start to end.
	/// </summary>
	public static LTDescr moveLocal(GameObject gameObject, LTSpline to, float time) => Add(gameObject, time, null, r => gameObject.transform.localPosition = to.point(r));

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.position, to, v => t.position = v);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.localScale, to, v => t.localScale = v);
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.localRotation, to, q => t.localRotation = q);
	}

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, time, () => t.rotation, to, q => t.rotation = q);
	}

	/// <summary>
	/// Adds a turn of add degrees about a local axis over the time.
	/// </summary>
	public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
	{
		Transform t = gameObject.transform;
		float done = 0;
		return Add(gameObject, time, () => done = 0, r =>
		{
			t.localRotation = t.localRotation * Quaternion.AngleAxis((r - done) * add, axis);
			done = r;
		});
	}

	/// <summary>
	/// Fades the alpha of the colour of the Text on the same object.
	/// </summary>
	public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
	{
		Text text = rectTransform.GetComponent<Text>();
		return Tween(rectTransform.gameObject, time, () => text.color.a, to, a => text.color.a = a);
	}
}

public static class LeanTweenExtensions
{
	public static void LeanCancel(this GameObject gameObject) => LeanTween.cancel(gameObject);

	public static LTDescr LeanMove(this GameObject gameObject, Vector3 to, float time) => LeanTween.move(gameObject, to, time);

	public static LTDescr LeanRotate(this GameObject gameObject, Vector3 to, float time) => LeanTween.rotate(gameObject, to, time);
}

/// <summary>
/// A smooth curve (Catmull-Rom) through pts[1..n-2]; the first and last points only steer its ends.
/// </summary>
public class LTSpline
{
	const int Steps = 20;
	public float distance;
	readonly Vector3[] samples;
	readonly float[] lengths;

	public LTSpline(params Vector3[] pts)
	{
		int segments = pts.Length - 3;
		samples = new Vector3[segments * Steps + 1];
		lengths = new float[samples.Length];
		for (int s = 0; s < segments; s++)
		{
			for (int i = 0; i < Steps; i++)
			{
				float t = i / (float)Steps;
				Vector3 p0 = pts[s], p1 = pts[s + 1], p2 = pts[s + 2], p3 = pts[s + 3];
				samples[s * Steps + i] = 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t * t + (3 * p1 - p0 - 3 * p2 + p3) * t * t * t);
			}
		}
		samples[samples.Length - 1] = pts[pts.Length - 2];
		for (int i = 1; i < samples.Length; i++)
			lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
		distance = lengths[lengths.Length - 1];
	}

	/// <summary>
	/// The point at that part of the curve's length.
	/// </summary>
	public Vector3 point(float ratio)
	{
		float along = Math.Clamp(ratio, 0, 1) * distance;
		int i = 1;
		while (i < lengths.Length - 1 && lengths[i] < along)
			i++;
		float span = lengths[i] - lengths[i - 1];
		return Vector3.Lerp(samples[i - 1], samples[i], span > 0 ? (along - lengths[i - 1]) / span : 0);
	}

	/// <summary>
	/// Puts the transform at the point of that ratio, facing along the curve.
	/// </summary>
	public void place(Transform transform, float ratio)
	{
		float step = 0.01f;
		Vector3 ahead = ratio + step <= 1 ? point(ratio + step) - point(ratio) : point(ratio) - point(ratio - step);
		transform.position = point(ratio);
		transform.rotation = Quaternion.LookRotation(ahead, Vector3.up);
	}

	/// <summary>
	/// The ratio of the curve's point nearest to pt.
	/// </summary>
	public float ratioAtPoint(Vector3 pt)
	{
		int nearest = 0;
		for (int i = 1; i < samples.Length; i++)
			if (Vector3.Distance(samples[i], pt) < Vector3.Distance(samples[nearest], pt))
				nearest = i;
		return lengths[nearest] / distance;
	}
}

/// <summary>
/// A path laid out in a scene: world points in LTSpline's form.
/// </summary>
public class LeanTweenPath : MonoBehaviour
{
	public Vector3[] vec3;
}
