using UnityEngine;
using TMPro;

// Fades a whole object tree: the alpha of every sprite, text and renderer material below this object.
// Objects tagged "IgnoreAlphaScript" keep their own alpha.
public class AlphaScript : MonoBehaviour
{
	private float currentAlpha = 1f;

	private SpriteRenderer[] sprites;
	private TextMesh[] textMeshes;
	private TextMeshPro[] texts;
	private Renderer[] renderers;

	private bool animating;
	private float fromAlpha;
	private float toAlpha;
	private float duration;
	private float elapsed;

	// Reading gives the current (possibly mid-fade) alpha; setting applies at once and ends a running fade
	public float alpha
	{
		get
		{
			return currentAlpha;
		}
		set
		{
			animating = false;
			apply(value);
		}
	}

	void Awake()
	{
		Refresh();
	}

	// Fades from one alpha to another over game time; the start value applies at once
	public void Animate(float from, float to, float seconds)
	{
		fromAlpha = from;
		toAlpha = to;
		duration = seconds;
		elapsed = 0f;
		apply(from);
		animating = seconds > 0f;
		if (!animating)
		{
			apply(to);
		}
	}

	// Collects the children again, inactive ones included, e.g. after list items were added
	public void Refresh()
	{
		sprites = GetComponentsInChildren<SpriteRenderer>(true);
		textMeshes = GetComponentsInChildren<TextMesh>(true);
		texts = GetComponentsInChildren<TextMeshPro>(true);

		// Other renderers fade through their material; sprite and text renderers are handled above
		var list = new System.Collections.Generic.List<Renderer>();
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			if (r is SpriteRenderer || r.GetComponent<TextMesh>() != null || r.GetComponent<TextMeshPro>() != null)
			{
				continue;
			}
			list.Add(r);
		}
		renderers = list.ToArray();
	}

	void Update()
	{
		if (!animating)
		{
			return;
		}

		elapsed += Time.deltaTime;
		float t = Mathf.Min(1f, elapsed / duration);
		apply(Mathf.Lerp(fromAlpha, toAlpha, t));
		if (t >= 1f)
		{
			animating = false;
		}
	}

	private void apply(float value)
	{
		currentAlpha = value;
		if (sprites == null)
		{
			Refresh();
		}

		foreach (SpriteRenderer s in sprites)
		{
			if (s != null && !ignored(s))
			{
				Color c = s.color;
				c.a = value;
				s.color = c;
			}
		}
		foreach (TextMesh m in textMeshes)
		{
			if (m != null && !ignored(m))
			{
				Color c = m.color;
				c.a = value;
				m.color = c;
			}
		}
		foreach (TextMeshPro t in texts)
		{
			if (t != null && !ignored(t))
			{
				Color c = t.color;
				c.a = value;
				t.color = c;
			}
		}
		foreach (Renderer r in renderers)
		{
			if (r != null && !ignored(r))
			{
				Color c = r.material.color;
				c.a = value;
				r.material.color = c;
			}
		}
	}

	private static bool ignored(Component c)
	{
		return c.tag == "IgnoreAlphaScript";
	}
}
