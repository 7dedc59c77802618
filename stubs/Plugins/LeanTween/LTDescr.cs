// Stand-in for LeanTween: one tween (target, kind, duration, ease, delay, repeats, callbacks), stepped by LeanTween's runner.
using System;
using UnityEngine;

public class LTDescr
{
	internal enum Kind
	{
		Move, MoveLocal, MoveX, MoveY, MoveZ, MoveLocalX, MoveLocalY, MovePath, MovePathLocal, MoveSpline,
		Rotate, RotateLocal, RotateAround, Scale, ScaleX, ScaleY, Alpha, Color, ValueFloat, ValueVector3
	}

	internal readonly GameObject gameObject;
	internal readonly Kind kind;
	internal bool cancelled;
	internal Vector3 from;
	internal Vector3 to;
	internal Color fromColor;
	internal Color toColor;
	internal LTBezierPath path;
	internal LTSpline spline;
	internal bool fromSet;

	readonly float time;
	float passed;
	float delay;
	int loops = 1;
	bool started;
	float lastAngle;
	bool orientToPath;
	LeanTweenType ease = LeanTweenType.linear;
	Action onComplete;
	Action<float> onUpdateFloat;
	Action<Vector3> onUpdateVector3;

	public int uniqueId { get; private set; }

	internal LTDescr(int id, GameObject gameObject, Kind kind, float time)
	{
		uniqueId = id;
		this.gameObject = gameObject;
		this.kind = kind;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	/// <summary>
	/// Counts whole passes, each restarting from the start values: setRepeat(3) runs three passes,
	/// and zero or any negative count runs one, unlike LeanTween, where -1 repeats forever.
	/// </summary>
	public LTDescr setRepeat(int repeat)
	{
		loops = repeat;
		return this;
	}

	public LTDescr setOrientToPath(bool doesOrient)
	{
		orientToPath = doesOrient;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		onUpdateFloat = onUpdate;
		return this;
	}

	public LTDescr setOnUpdate(Action<Vector3> onUpdate)
	{
		onUpdateVector3 = onUpdate;
		return this;
	}

	// Advances the tween by dt seconds; true when it has ended (finished, or its object was destroyed).
	internal bool Step(float dt)
	{
		if (gameObject == null)
		{
			return true;
		}
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f)
			{
				return false;
			}
			dt = -delay;
		}
		Transform trans = gameObject.transform;
		if (!started)
		{
			started = true;
			Begin(trans);
		}
		passed += dt;
		float ratio = time <= 0f ? 1f : Math.Min(passed / time, 1f);
		Apply(trans, LeanEase.Apply(ease, ratio));
		if (ratio < 1f)
		{
			return false;
		}
		if (--loops > 0)
		{
			passed = 0f;
			lastAngle = 0f;
			return false;
		}
		if (onComplete != null)
		{
			onComplete();
		}
		return true;
	}

	void Begin(Transform trans)
	{
		if (fromSet)
		{
			return;
		}
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveX:
			case Kind.MoveY:
			case Kind.MoveZ:
				from = trans.position;
				break;
			case Kind.MoveLocal:
			case Kind.MoveLocalX:
			case Kind.MoveLocalY:
				from = trans.localPosition;
				break;
			case Kind.Rotate:
				from = trans.eulerAngles;
				to = ClosestAngles(from, to);
				break;
			case Kind.RotateLocal:
				from = trans.localEulerAngles;
				to = ClosestAngles(from, to);
				break;
			case Kind.Scale:
			case Kind.ScaleX:
			case Kind.ScaleY:
				from = trans.localScale;
				break;
			case Kind.Alpha:
			case Kind.Color:
				fromColor = LeanTween.GetColor(gameObject);
				break;
		}
	}

	void Apply(Transform trans, float e)
	{
		switch (kind)
		{
			case Kind.Move:
				trans.position = Lerp(from, to, e);
				break;
			case Kind.MoveLocal:
				trans.localPosition = Lerp(from, to, e);
				break;
			case Kind.MoveX:
				trans.position = Axis(trans.position, 0, e);
				break;
			case Kind.MoveY:
				trans.position = Axis(trans.position, 1, e);
				break;
			case Kind.MoveZ:
				trans.position = Axis(trans.position, 2, e);
				break;
			case Kind.MoveLocalX:
				trans.localPosition = Axis(trans.localPosition, 0, e);
				break;
			case Kind.MoveLocalY:
				trans.localPosition = Axis(trans.localPosition, 1, e);
				break;
			case Kind.MovePath:
				trans.position = path.point(e);
				if (orientToPath)
				{
					trans.LookAt(path.point(e + 0.001f));
				}
				break;
			case Kind.MovePathLocal:
				trans.localPosition = path.point(e);
				break;
			case Kind.MoveSpline:
				trans.position = spline.point(e);
				if (orientToPath)
				{
					trans.LookAt(spline.point(e + 0.001f));
				}
				break;
			case Kind.Rotate:
				trans.eulerAngles = Lerp(from, to, e);
				break;
			case Kind.RotateLocal:
				trans.localEulerAngles = Lerp(from, to, e);
				break;
			case Kind.RotateAround:
				float angle = to.x * e;
				trans.RotateAround(trans.position, from, angle - lastAngle);
				lastAngle = angle;
				break;
			case Kind.Scale:
				trans.localScale = Lerp(from, to, e);
				break;
			case Kind.ScaleX:
				trans.localScale = Axis(trans.localScale, 0, e);
				break;
			case Kind.ScaleY:
				trans.localScale = Axis(trans.localScale, 1, e);
				break;
			case Kind.Alpha:
				Color c = fromColor;
				c.a = fromColor.a + (to.x - fromColor.a) * e;
				LeanTween.SetColor(gameObject, c);
				break;
			case Kind.Color:
				LeanTween.SetColor(gameObject, new Color(
					fromColor.r + (toColor.r - fromColor.r) * e,
					fromColor.g + (toColor.g - fromColor.g) * e,
					fromColor.b + (toColor.b - fromColor.b) * e,
					fromColor.a + (toColor.a - fromColor.a) * e));
				break;
			case Kind.ValueFloat:
				if (onUpdateFloat != null)
				{
					onUpdateFloat(from.x + (to.x - from.x) * e);
				}
				break;
			case Kind.ValueVector3:
				if (onUpdateVector3 != null)
				{
					onUpdateVector3(Lerp(from, to, e));
				}
				break;
		}
	}

	// The vector with one axis tweened from the start to the target.
	Vector3 Axis(Vector3 v, int axis, float e)
	{
		v[axis] = from[axis] + (to[axis] - from[axis]) * e;
		return v;
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}

	// Target angles moved to within 180 degrees of the start, so a rotation takes the short way round.
	static Vector3 ClosestAngles(Vector3 from, Vector3 to)
	{
		return new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
	}

	static float ClosestAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f)
		{
			d -= 360f;
		}
		else if (d < -180f)
		{
			d += 360f;
		}
		return from + d;
	}
}
