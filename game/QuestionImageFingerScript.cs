/*
 * Shows a pulsing hint over a question image until the QUESTION_IMAGE_FINGER_SEEN preference is 1,
 * which the image zoom click sets. Awake and Update hide the object once the flag is set.
 * doAnimate alternates the scale between its starting size and 1.1 every half second.
 */
using UnityEngine;
using System.Collections;

public class QuestionImageFingerScript : MonoBehaviour
{
	void Awake()
	{
		if(PlayerPrefs.GetInt("QUESTION_IMAGE_FINGER_SEEN", 0) == 1)
		{
			gameObject.SetActive(false);
		}
	}

	void Start()
	{
		StartCoroutine(doAnimate(gameObject.transform.localScale, new Vector3(1.1f, 1.1f, 1f), 0.5f));

	}

	void Update()
	{
		if(PlayerPrefs.GetInt("QUESTION_IMAGE_FINGER_SEEN", 0) == 1)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each half-cycle starts a new coroutine with the endpoints swapped. If the flag is found
	/// after a half-cycle, the hint shrinks from the reached scale to zero in half the time (0.25
	/// s) and deactivates.
	/// </summary>
	IEnumerator doAnimate(Vector3 fromScale, Vector3 toScale, float time)
	{
		float animationStartTime = Time.time;
		while (Time.time < animationStartTime + time)
		{
			Vector3 scale = Vector3.Lerp(fromScale, toScale, (Time.time - animationStartTime) / time);
			this.gameObject.transform.localScale = scale;
			yield return null;
		}
		yield return null;
		if(PlayerPrefs.GetInt("QUESTION_IMAGE_FINGER_SEEN", 0) == 1)
		{
			animationStartTime = Time.time;
			time /= 2f;
			while (Time.time < animationStartTime + time)
			{
				Vector3 scale = Vector3.Lerp(toScale, Vector3.zero, (Time.time - animationStartTime) / time);
				this.gameObject.transform.localScale = scale;
				yield return null;
			}
			yield return null;
			gameObject.SetActive(false);
		}
		else
		{
			StartCoroutine(doAnimate(toScale, fromScale, time));
		}

	}

	IEnumerator hideAnimate(Vector3 fromScale, Vector3 toScale, float time)
	{
		float animationStartTime = Time.time;
		while (Time.time < animationStartTime + time)
		{
			Vector3 scale = Vector3.Lerp(fromScale, toScale, (Time.time - animationStartTime) / time);
			this.gameObject.transform.localScale = scale;
			yield return null;
		}
		yield return null;
		gameObject.SetActive(false);
	}
}
