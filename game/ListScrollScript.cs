using UnityEngine;

// Drag and fling scrolling of a list container along y (x when Horizontal). The scroll is the
// distance in world units the container moved from OrigScroll; it stays between 0 and MaxScroll
// (MaxScroll is negative for lists that scroll the other way) and springs back after over-dragging.
public class ListScrollScript : MonoBehaviour
{
	public float MaxScroll;
	// The container's local position along the axis before any scrolling
	public float OrigScroll;
	public bool AllowScroll = true;
	// True while the list is being dragged
	public bool mouseDown;
	// Spring joint of the editor set-up, if any; popups destroy it on close
	public Component springJoint;
	// Scrolls along x instead of y (the friends rows, the item package pages)
	public bool Horizontal;

	private float velocity;
	private float lastPointer;

	private bool animating;
	private float animFrom;
	private float animTo;
	private float animTime;
	private float animElapsed;

	void Awake()
	{
		OrigScroll = Horizontal ? transform.localPosition.x : transform.localPosition.y;
	}

	// Scrolls smoothly to a scroll value (kept inside the range)
	public void AnimateTo(float y, float seconds)
	{
		velocity = 0f;
		animFrom = getScroll();
		animTo = Mathf.Clamp(y, minScroll(), maxScroll());
		animTime = seconds;
		animElapsed = 0f;
		animating = seconds > 0f;
		if (!animating)
		{
			setScroll(animTo);
		}
	}

	// Ends any drag, fling or animation where the list is now
	public void Reset()
	{
		mouseDown = false;
		velocity = 0f;
		animating = false;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		float scroll = getScroll();

		if (AllowScroll && !mouseDown && Input.GetMouseButtonDown(0))
		{
			Camera cam = getCamera();
			if (cam != null)
			{
				Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
				if (pressedOnList(p))
				{
					mouseDown = true;
					animating = false;
					velocity = 0f;
					lastPointer = Horizontal ? p.x : p.y;
				}
			}
		}

		if (mouseDown)
		{
			Camera cam = getCamera();
			if (AllowScroll && cam != null && Input.GetMouseButton(0))
			{
				Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
				float pointer = Horizontal ? p.x : p.y;
				float delta = pointer - lastPointer;
				lastPointer = pointer;

				// Past the ends the list follows the finger at half speed
				if (scroll < minScroll() || scroll > maxScroll())
				{
					delta *= 0.5f;
				}
				if (dt > 0f)
				{
					velocity = delta / dt;
				}
				setScroll(scroll + delta);
				return;
			}

			// Released: the list keeps the drag speed as a fling
			mouseDown = false;
		}

		if (animating)
		{
			animElapsed += dt;
			float t = Mathf.Min(1f, animElapsed / animTime);
			setScroll(Mathf.SmoothStep(animFrom, animTo, t));
			if (t >= 1f)
			{
				animating = false;
			}
			return;
		}

		float target = scroll;
		if (velocity != 0f)
		{
			target += velocity * dt;
			velocity *= Mathf.Max(0f, 1f - 4f * dt);
			if (Mathf.Abs(velocity) < 0.05f)
			{
				velocity = 0f;
			}
		}

		// Outside the range the list springs back to the nearest end
		float bound = Mathf.Clamp(target, minScroll(), maxScroll());
		if (bound != target)
		{
			velocity = 0f;
			target = Mathf.Lerp(target, bound, Mathf.Min(1f, 10f * dt));
			if (Mathf.Abs(target - bound) < 0.001f)
			{
				target = bound;
			}
		}

		if (target != scroll)
		{
			setScroll(target);
		}
	}

	private float minScroll()
	{
		return Mathf.Min(0f, MaxScroll);
	}

	private float maxScroll()
	{
		return Mathf.Max(0f, MaxScroll);
	}

	// World units per local unit of the container's position
	private float parentScale()
	{
		if (transform.parent == null)
		{
			return 1f;
		}
		return Horizontal ? transform.parent.lossyScale.x : transform.parent.lossyScale.y;
	}

	private float getScroll()
	{
		Vector3 local = transform.localPosition;
		return ((Horizontal ? local.x : local.y) - OrigScroll) * parentScale();
	}

	private void setScroll(float scroll)
	{
		float scale = parentScale();
		// A popup scaled to zero (opening animation) cannot be scrolled
		if (Mathf.Abs(scale) < 0.0001f)
		{
			return;
		}

		Vector3 local = transform.localPosition;
		if (Horizontal)
		{
			local.x = OrigScroll + scroll / scale;
		}
		else
		{
			local.y = OrigScroll + scroll / scale;
		}
		transform.localPosition = local;
	}

	// A drag starts on the list's own colliders; a list without colliders takes any press
	private bool pressedOnList(Vector3 world)
	{
		if (GetComponentsInChildren<Collider2D>().Length == 0)
		{
			return true;
		}

		foreach (RaycastHit2D hit in Physics2D.RaycastAll(new Vector2(world.x, world.y), Vector2.zero))
		{
			for (Transform t = hit.transform; t != null; t = t.parent)
			{
				if (t == transform)
				{
					return true;
				}
			}
		}
		return false;
	}

	private Camera getCamera()
	{
		GameObject cameras = GameObject.Find("Cameras");
		if (cameras != null)
		{
			CameraHandler handler = cameras.GetComponent<CameraHandler>();
			if (handler != null && handler.OrthographicCamera != null)
			{
				return handler.OrthographicCamera.GetComponent<Camera>();
			}
		}
		return Camera.main;
	}
}
