// Stand-in for LeanTween: the static tween API the game calls; tweens are stepped every frame by a hidden runner object.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps tweens in an unbounded list that a hidden runner steps every frame, unlike LeanTween,
/// which uses a fixed pool (400 tweens by default) and logs an error when the pool is full.
/// </summary>
public class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;
	static int nextId;

	static LeanTween()
	{
		EngineLoop.Resetting += () =>
		{
			tweens.Clear();
			runner = null;
		};
	}

	static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, float time, Vector3 to)
	{
		if (runner == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		var d = new LTDescr(++nextId, gameObject, kind, time);
		d.to = to;
		tweens.Add(d);
		return d;
	}

	internal static void Update(float dt)
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!d.cancelled && d.Step(dt))
			{
				d.cancelled = true;
			}
		}
		tweens.RemoveAll(d => d.cancelled);
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in tweens)
		{
			if (d.gameObject == gameObject)
			{
				d.cancelled = true;
			}
		}
	}

	public static void cancel(int uniqueId)
	{
		foreach (LTDescr d in tweens)
		{
			if (d.uniqueId == uniqueId)
			{
				d.cancelled = true;
			}
		}
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Move, time, to);
	}

	public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.MovePath, time, Vector3.zero);
		d.path = new LTBezierPath(to);
		return d;
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveLocal, time, to);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.MovePathLocal, time, Vector3.zero);
		d.path = new LTBezierPath(to);
		return d;
	}

	public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.MoveSpline, time, Vector3.zero);
		d.spline = new LTSpline(to);
		return d;
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveX, time, new Vector3(to, to, to));
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveY, time, new Vector3(to, to, to));
	}

	public static LTDescr moveZ(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveZ, time, new Vector3(to, to, to));
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveLocalX, time, new Vector3(to, to, to));
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveLocalY, time, new Vector3(to, to, to));
	}

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Rotate, time, to);
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.RotateLocal, time, to);
	}

	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.RotateAround, time, new Vector3(add, 0f, 0f));
		d.from = axis;
		d.fromSet = true;
		return d;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Scale, time, to);
	}

	public static LTDescr scaleX(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.ScaleX, time, new Vector3(to, to, to));
	}

	public static LTDescr scaleY(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.ScaleY, time, new Vector3(to, to, to));
	}

	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Alpha, time, new Vector3(to, to, to));
	}

	public static LTDescr color(GameObject gameObject, Color to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.Color, time, Vector3.zero);
		d.toColor = to;
		return d;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.ValueFloat, time, new Vector3(to, to, to));
		d.from = new Vector3(from, from, from);
		d.fromSet = true;
		return d;
	}

	public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.ValueVector3, time, to);
		d.from = from;
		d.fromSet = true;
		return d;
	}

	// The object's own colour: SpriteRenderer, TextMeshPro, TextMesh, else its renderer's material.
	internal static Color GetColor(GameObject go)
	{
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null)
		{
			return sr.color;
		}
		TMPro.TextMeshPro tmp = go.GetComponent<TMPro.TextMeshPro>();
		if (tmp != null)
		{
			return tmp.color;
		}
		TextMesh tm = go.GetComponent<TextMesh>();
		if (tm != null)
		{
			return tm.color;
		}
		Renderer r = go.GetComponent<Renderer>();
		return r != null && r.material != null ? r.material.color : Color.white;
	}

	internal static void SetColor(GameObject go, Color c)
	{
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null)
		{
			sr.color = c;
			return;
		}
		TMPro.TextMeshPro tmp = go.GetComponent<TMPro.TextMeshPro>();
		if (tmp != null)
		{
			tmp.color = c;
			return;
		}
		TextMesh tm = go.GetComponent<TextMesh>();
		if (tm != null)
		{
			tm.color = c;
			return;
		}
		Renderer r = go.GetComponent<Renderer>();
		if (r != null && r.material != null)
		{
			r.material.color = c;
		}
	}
}

class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Update(Time.deltaTime);
	}
}
