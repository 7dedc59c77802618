/*
 * Holds a question with its image data; Initiate sets only the question.
 */
using UnityEngine;

public class QuestionItem {

	public Question question;
	public float imageWidth;
	public float imageHeight;
	public Sprite image;
	public GameObject imageObject;

	public void Initiate(Question q)
	{
		this.question = q;
	}
}
