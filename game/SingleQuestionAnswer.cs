/*
 * Acts as one answer button of the single-question screen. SetAnswer resets its sprite and flags
 * and shows the answer text. Clicked shows the correct or incorrect sprite and reports the result
 * to the controller. markAsRemoved fades an answer that a ticket has removed. After a wrong pick,
 * colorIfCorrect lets the controller reveal the right answer.
 */
using UnityEngine;

public class SingleQuestionAnswer : MonoBehaviour
{
	public SingleQuestionController Controller;
	[HideInInspector]
	public bool hasBeenRemoved;
	[HideInInspector]
	public bool isCorrectAnswer;
	public Sprite normalSprite;
	public Sprite correctSprite;
	public Sprite incorrectSprite;
	public Sprite fadedSprite;
	[HideInInspector]
	public int number;

	private Answer answer;
	private bool isClicked;

	public void SetAnswer(Answer a)
	{
		reset();
		this.answer = a;

		var textMesh = gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
		textMesh.text = a.answer;
	}

	public bool isCorrect()
	{
		return answer.correct;
	}

	/// <summary>
	/// This also runs from SetAnswer, so each new answer starts unclicked, not removed and with the
	/// normal sprite.
	/// </summary>
	public void reset()
	{
		var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = normalSprite;

		hasBeenRemoved = false;
		isClicked = false;
	}

	public void markAsRemoved()
	{
		var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = fadedSprite;

		hasBeenRemoved = true;
	}

	public void colorIfCorrect()
	{
		if (answer == null || answer.correct)
		{
			var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = correctSprite;
		}
	}

	public void Clicked()
	{
		// A button takes only one click per answer. Removed answers ignore clicks.
		if (isClicked || this.hasBeenRemoved)
		{
			return;
		}

		// Clicks are ignored until the controller opens input and again after any answer closes
		// it.
		if (!Controller.mayClick)
		{
			return;
		}

		var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if (answer != null && answer.correct)
		{
			spriteRenderer.sprite = correctSprite;
		}
		else
		{
			spriteRenderer.sprite = incorrectSprite;
		}

		isClicked = true;
		Controller.answered(answer.correct);
	}
}
