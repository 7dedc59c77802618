using UnityEngine;

// Fades a single renderer (the sprite on this object, else its material), e.g. a dark overlay.
public class SingleAlphaScript : MonoBehaviour
{
	private bool animating;
	private float fromAlpha;
	private float toAlpha;
	private float duration;
	private float elapsed;

	// Fades from one alpha to another over game time; the start value applies at once
	public void Animate(float from, float to, float seconds)
	{
		fromAlpha = from;
		toAlpha = to;
		duration = seconds;
		elapsed = 0f;
		animating = seconds > 0f;
		setAlpha(animating ? from : to);
	}

	void Update()
	{
		if (!animating)
		{
			return;
		}

		elapsed += Time.deltaTime;
		float t = Mathf.Min(1f, elapsed / duration);
		setAlpha(Mathf.Lerp(fromAlpha, toAlpha, t));
		if (t >= 1f)
		{
			animating = false;
		}
	}

	private void setAlpha(float value)
	{
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if (sprite != null)
		{
			Color c = sprite.color;
			c.a = value;
			sprite.color = c;
			return;
		}

		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			Color c = r.material.color;
			c.a = value;
			r.material.color = c;
		}
	}
}
