/*
 * Plain data holders. A question has an id, text, image URL and a list of answers, each flagged
 * correct or not. The list starts empty so answers can be added at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Answer {
	public bool correct;
	public string answer;
}

public class Question {
	public long id;
	public string question;
	public string imageUrl;
	public IList<Answer> answers;

	public Question() {
		answers = new List<Answer>();
	}

	public void loadImage() {
	}
}
