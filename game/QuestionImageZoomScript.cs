/*
 * Toggles a question image between its placed pose and a fixed enlarged pose on each click, over
 * 0.2 s. The BoxCollider2D is doubled while zoomed, and clicking also marks the finger hint as
 * seen.
 */
using UnityEngine;
using System.Collections;

public class QuestionImageZoomScript : MonoBehaviour
{
	public bool zoomed = false;
	Vector3 originalPosition;
	Vector3 originalScale;

	void Clicked()
	{
		PlayerPrefs.SetInt("QUESTION_IMAGE_FINGER_SEEN", 1);
		if(zoomed)
		{
			StartCoroutine(doZoomOut());
		}else
		{
			StartCoroutine(doZoomIn());
		}
		// zoomed flips at click time, before the 0.2 s coroutine finishes.
		zoomed = !zoomed;
	}

	IEnumerator doZoomIn()
	{
		// The return pose is taken from the current transform each time a zoom-in starts.
		originalPosition = transform.localPosition;
		originalScale = transform.localScale;
		float time = 0.2f;
		float animationStartTime = Time.time;
		Vector3 toPosition = new Vector3(0f, -0.77f, -6f);
		Vector3 toScale = new Vector3(1.8f, 1.8f, 1f);
		while (Time.time < animationStartTime + time)
		{
			// Lerping from the already-moved value with a rising t eases the motion out. The
			// assignments after the loop snap to the exact target.
			transform.localPosition = Vector3.Lerp(transform.localPosition, toPosition, (Time.time - animationStartTime) / time);
			transform.localScale = Vector3.Lerp(transform.localScale, toScale, (Time.time - animationStartTime) / time);
			yield return null;
		}
		transform.localPosition = toPosition;
		transform.localScale = toScale;
		gameObject.GetComponent<BoxCollider2D>().size = gameObject.GetComponent<BoxCollider2D>().size*2;
		yield return null;
	}

	IEnumerator doZoomOut()
	{
		// The collider is doubled on zoom-in and halved here first, so the two steps must stay
		// paired.
		gameObject.GetComponent<BoxCollider2D>().size = gameObject.GetComponent<BoxCollider2D>().size/2;
		float time = 0.2f;
		float animationStartTime = Time.time;
		Vector3 from = gameObject.transform.localPosition;
		Vector3 to = originalPosition;
		while (Time.time < animationStartTime + time)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, originalPosition, (Time.time - animationStartTime) / time);
			transform.localScale = Vector3.Lerp(transform.localScale, originalScale, (Time.time - animationStartTime) / time);
			yield return null;
		}
		transform.localPosition = originalPosition;
		transform.localScale = originalScale;
		yield return null;
	}
}
