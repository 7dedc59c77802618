/*
 * Static shortcuts over LeanTween. Each method starts a tween on the given object and applies an
 * ease type and a start delay, defaulting to linear with no delay. None of them return the tween,
 * so callers cannot chain settings or cancel through these helpers.
 */
using UnityEngine;

public class TweenHelper
{
	public static void Alpha (GameObject ob, float to, float durationInSeconds, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		// The fade is started on each direct child rather than on ob itself, so an object with no
		// children gets no tween.
		for (int i = 0; i < ob.transform.childCount; i++)
		{
			LeanTween.alpha (ob.transform.GetChild(i).gameObject, to, durationInSeconds).setEase(type).setDelay(delay);
		}
	}

	public static void Move (GameObject objectToMove, Vector3 position, float durationInSeconds, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.move (objectToMove, position, durationInSeconds).setEase (type).setDelay (delay);
	}

	public static void MoveX (GameObject objectToMove, float x, float durationInSeconds, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.moveX (objectToMove, x, durationInSeconds).setEase (type).setDelay (delay);
	}

	public static void MoveY (GameObject objectToMove, float y, float durationInSeconds, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.moveY (objectToMove, y, durationInSeconds).setEase (type).setDelay (delay);
	}

	public static void MoveZ (GameObject objectToMove, float z, float durationInSeconds, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.moveZ (objectToMove, z, durationInSeconds).setEase (type).setDelay (delay);
	}

	public static void MoveLocal (GameObject objectToMove, Vector3 position, float durationInSeconds, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		// Unlike Move, the target position here is relative to the parent.
		LeanTween.moveLocal (objectToMove, position, durationInSeconds).setEase (type).setDelay (delay);
	}

	public static void Scale (GameObject objectToScale, Vector3 scale, float durationInSeconds, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.scale (objectToScale, scale, durationInSeconds).setEase (type).setDelay (delay);
	}

	public static void RotateAround (GameObject objectToRotate, Vector3 direction, float angle, float duration, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		// Turns the object by angle degrees around the direction axis over duration seconds.
		LeanTween.rotateAround (objectToRotate, direction, angle, duration).setEase (type).setDelay (delay);
	}

	public static void Rotate (GameObject objectToRotate, Vector3 rotation, float duration, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.rotate (objectToRotate, rotation, duration).setEase (type).setDelay (delay);
	}

	public static void RotateLocal (GameObject objectToRotate, Vector3 rotation, float duration, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.rotateLocal (objectToRotate, rotation, duration).setEase (type).setDelay (delay);
	}

	public static void Color (GameObject ob, Color color, float duration, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		LeanTween.color (ob, color, duration).setEase (type).setDelay (delay);
	}

	public static void MoveSpline (GameObject go, Vector3[] positions, float duration, bool orientToPath, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		// The positions are turned into an LTSpline, and its point array drives the spline move.
		// orientToPath makes the object face along the path.
		LTSpline spline = new LTSpline(positions);
		LeanTween.moveSpline (go, spline.pts, duration).setOrientToPath (orientToPath).setDelay (delay).setEase (type);
	}

	public static void MoveAlongPath (GameObject go, Vector3[] positions, float duration, bool orientToPath, LeanTweenType type = LeanTweenType.linear, float delay = 0f)
	{
		// The positions are wrapped in an LTBezierPath, and its points are passed to move, which
		// follows them as a Bezier path.
		LTBezierPath path = new LTBezierPath(positions);
		LeanTween.move(go, path.pts, duration).setOrientToPath(orientToPath).setDelay (delay).setEase (type);
	}
}
