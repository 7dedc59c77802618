/*
 * Keeps one quiz question, an optional flag sprite and four pools of possible answer texts. Each
 * getAnswerN call shuffles its pool in place on first use and caches element 0. Later calls return
 * that same text until refresh clears all four caches.
 */
using UnityEngine;

public class GuessQuestionItem : MonoBehaviour {

	[HideInInspector]
	public string question = "Question";
	[HideInInspector]
	public string[] answers1;
	[HideInInspector]
	private string answer1;
	[HideInInspector]
	public string[] answers2;
	[HideInInspector]
	private string answer2;
	[HideInInspector]
	public string[] answers3;
	[HideInInspector]
	private string answer3;
	[HideInInspector]
	public string[] answers4;
	[HideInInspector]
	private string answer4;
	[HideInInspector]
	public Sprite flagSprite;

	/// <summary>
	/// The arrays are stored by reference, so later shuffles also reorder the caller's arrays. A
	/// null sprite leaves the current flagSprite in place.
	/// </summary>
	public void Initiate(string questionNew, Sprite sprite, string[] answer1New, string[] answer2New, string[] answer3New, string[] answer4New){
		question = questionNew;
		answers1 = answer1New;
		answers2 = answer2New;
		answers3 = answer3New;
		answers4 = answer4New;
		if (sprite != null) {
			flagSprite = sprite;
		}
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void refresh(){
		answer1 = null;
		answer2 = null;
		answer3 = null;
		answer4 = null;
	}

	public string getAnswer1(){
		if (answer1 == null) {
			reshuffle(answers1);
			answer1 = answers1 [0];
		}

		return answer1;
	}

	public string getAnswer2(){
		if (answer2 == null) {
			reshuffle(answers2);
			answer2 = answers2 [0];
		}
		
		return answer2;
	}

	public string getAnswer3(){
		if (answer3 == null) {
			reshuffle(answers3);
			answer3 = answers3 [0];
		}
		
		return answer3;
	}

	public string getAnswer4(){
		if (answer4 == null) {
			reshuffle(answers4);
			answer4 = answers4 [0];
		}
		
		return answer4;
	}
	
	private void reshuffle(string[] texts){
		for (var i = 0; i < texts.Length; i++) {
			var temp = texts[i];
			// Integer Random.Range excludes its upper bound, so slot i swaps with a random slot
			// from i to the end; with three texts, i=0 picks 0, 1 or 2.
			var randomIndex = Random.Range(i, texts.Length);
			texts[i] = texts[randomIndex];
			texts[randomIndex] = temp;
		}
	}
}
