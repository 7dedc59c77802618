/*
 * Makes each answer text clickable. On every left click it casts the camera ray into 2D physics,
 * and if this object's collider is hit it reports the pick once to the GuessController on the
 * object named "GuessHandler". It then colors itself yellow for a correct pick or red for a wrong
 * one.
 */
using UnityEngine;

public class GuessQuestionAnswer : MonoBehaviour
{
	/// <summary>
	/// Set after the first reported click, so later clicks on this text do nothing.
	/// </summary>
	bool isClicked;

	[HideInInspector]
	public bool hasBeenRemoved;

	[HideInInspector]
	public bool isCorrectAnswer;

	void Start ()
	{
		
	}
	
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform == transform)
				mouseDown();
		}
	}

	public bool isCorrect()
	{
		return isCorrectAnswer;
	}

	/// <summary>
	/// Greys the text; a removed answer then only plays the error sound when clicked.
	/// </summary>
	public void markAsRemoved()
	{
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.color = new Color(0.425f, 0.425f, 0.425f);
		hasBeenRemoved = true;
	}
	
	public void colorIfCorrect()
	{
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		if(isCorrect())
		{
			textMesh.color = new Color(0f, 1f, 0f);
		}
	}

	void mouseDown()
	{
		if(!isClicked)
		{
			TextMesh textMesh = gameObject.GetComponent<TextMesh>();
			GameObject handlerObject = GameObject.Find("GuessHandler");
			GuessController script = handlerObject.GetComponent<GuessController>();
			// A click made during the controller's pause is dropped before isClicked is set, so
			// the text stays clickable.
			if(!script.mayClick)
				return;

			if(hasBeenRemoved)
			{
				script.soundError.Play();
				return;
			}

			if(script.checkAnswer(textMesh.text))
			{
				textMesh.color = new Color(1f, 1f, 0f);
			}
			else
			{
				textMesh.color = new Color(1f, 0f, 0f);
			}
			isClicked = true;
			script.checkEnd();
		}
	}
}
