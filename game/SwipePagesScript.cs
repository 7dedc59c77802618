using UnityEngine;
using System.Collections;

// Horizontal paging on top of the ListScrollScript of the same object: the pages are its children,
// and after a drag the list settles on a page (the next one when the drag was long enough).
public class SwipePagesScript : MonoBehaviour
{
	private const float PageTime = 0.3f;
	// A drag this long (world units) turns the page even if the nearest page is still the old one
	private const float SwipeDistance = 0.8f;

	private ListScrollScript list;
	private bool wasDown;
	private float dragStart;

	void Awake()
	{
		list = GetComponent<ListScrollScript>();
		list.Horizontal = true;
		list.OrigScroll = transform.localPosition.x;
	}

	void OnEnable()
	{
		// The list can scroll from the first to the last page
		float last = 0f;
		foreach (float scroll in pageScrolls())
		{
			last = Mathf.Min(last, scroll);
		}
		list.MaxScroll = last;
	}

	void Update()
	{
		if (list.mouseDown && !wasDown)
		{
			wasDown = true;
			dragStart = currentScroll();
		}
		else if (!list.mouseDown && wasDown)
		{
			wasDown = false;
			settle();
		}
	}

	// Scrolls the list until the page is where the first page started; ends when it is there
	public IEnumerator AnimateToPage(GameObject page)
	{
		list.AnimateTo(pageScroll(page.transform), PageTime);
		yield return new WaitForSeconds(PageTime);
	}

	private void settle()
	{
		float[] scrolls = pageScrolls();
		if (scrolls.Length == 0)
		{
			return;
		}

		float current = currentScroll();
		int startPage = nearest(scrolls, dragStart);
		int page = nearest(scrolls, current);
		if (page == startPage && Mathf.Abs(current - dragStart) >= SwipeDistance)
		{
			// Dragging left (scroll going down) shows the page to the right
			float best = float.NaN;
			for (int i = 0; i < scrolls.Length; i++)
			{
				bool beyond = current < dragStart ? scrolls[i] < scrolls[startPage] : scrolls[i] > scrolls[startPage];
				if (beyond && (float.IsNaN(best) || Mathf.Abs(scrolls[i] - scrolls[startPage]) < Mathf.Abs(best - scrolls[startPage])))
				{
					best = scrolls[i];
					page = i;
				}
			}
		}
		list.AnimateTo(scrolls[page], PageTime);
	}

	private static int nearest(float[] scrolls, float scroll)
	{
		int best = 0;
		for (int i = 1; i < scrolls.Length; i++)
		{
			if (Mathf.Abs(scrolls[i] - scroll) < Mathf.Abs(scrolls[best] - scroll))
			{
				best = i;
			}
		}
		return best;
	}

	// The scroll that brings each active child page to the spot of the first page
	private float[] pageScrolls()
	{
		var scrolls = new System.Collections.Generic.List<float>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				scrolls.Add(pageScroll(child));
			}
		}
		return scrolls.ToArray();
	}

	private float pageScroll(Transform page)
	{
		return -transform.InverseTransformPoint(page.position).x * transform.lossyScale.x;
	}

	private float currentScroll()
	{
		float scale = transform.parent != null ? transform.parent.lossyScale.x : 1f;
		return (transform.localPosition.x - list.OrigScroll) * scale;
	}
}
