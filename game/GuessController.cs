/*
 * Runs a multiple-choice guessing quiz that shows one question at a time. Start loads a JSON
 * dictionary whose keys are answers and whose values are clue strings. initiatePreStructure then
 * picks a random key as the correct answer and three other distinct keys, wraps the clue into
 * lines and hands them to a GuessQuestionItem. initiateItem places the question text and four
 * answer TextMeshes in a shuffled 2x2 grid. Each GuessQuestionAnswer click calls checkAnswer and
 * then checkEnd, which blocks clicks through mayClick, scores cash or takes a life, and starts
 * restartGame to clear the texts and build the next question.
 */
using UnityEngine;
using System.Collections;
using System;
using MiniJSON;

public class GuessController : MonoBehaviour
{
	public GUIText cashText;

	/// <summary>
	/// Cash total shown in cashText as "$" plus the value; only addCash changes it.
	/// </summary>
	int currentCash;

	public AudioSource soundCash;
	public AudioSource soundError;
	public AudioSource soundSucccess;

	public GUIText questionTextLink;
	public GUIText questionText;

	public TextMesh answerTextLink;
	public TextMesh answer1Text;
	public TextMesh answer2Text;
	public TextMesh answer3Text;
	public TextMesh answer4Text;
	
	public GUIText counterText;
	/// <summary>
	/// OnGUI caps the displayed question number at this value, so the counter stops at "10 / 10".
	/// </summary>
	int maxQuestions = 10;
	int currentQuestionNumber = 1;

	public GUIText livesText;
	int lives = 5;

	public GUIText correctAnswersText;

	public GUIText quizCounterText;

	public GameObject questionItemLink;
	/// <summary>
	/// Holds the built questions; initiatePreStructure sizes it to the single item it creates, so
	/// any questionIndex past 0 means a new question must be generated.
	/// </summary>
	GuessQuestionItem[] items;
	GuessQuestionItem item;
	/// <summary>
	/// Next free slot in items; it is reset to 0 before each rebuild.
	/// </summary>
	int count;

	/// <summary>
	/// checkEnd clears this and restartGame sets it again, and GuessQuestionAnswer ignores clicks
	/// while it is false, so each question accepts one click.
	/// </summary>
	[HideInInspector]
	public bool mayClick = true;

	/// <summary>
	/// Holds the answer texts in the order answer1 to answer4, so index 0 is the correct answer
	/// flagged by initiateItem.
	/// </summary>
	string[] correctAnswers;
	int correctIndex;

	int countAnswered;
	int correctGuesses;

	/// <summary>
	/// Positions in correctAnswers of wrong answers already clicked, filled into the first slot and
	/// then the second; -1 means the slot is empty.
	/// </summary>
	int incorrectIndex1 = -1;
	int incorrectIndex2 = -1;

	bool hasChosenCorrectly;

	/// <summary>
	/// checkEnd pays the normal amount when questionIndex is even and the bonus amount when it is
	/// odd.
	/// </summary>
	int cashGainForNormalQuestion = 10;
	int cashGainForBonusQuestion = 15;

	[HideInInspector]
	public float cameraPositionX;
	[HideInInspector]
	public float cameraPositionY;
	[HideInInspector]
	public float cameraWidth;
	[HideInInspector]
	public float cameraHeight;

	void Start()
	{
		// Clears the scene-loading flag once this scene has started.
		Player.isLoadingNewSceneASync = false;
		
		// Get main camera
		Camera cameraInfo = Camera.main;
		
		// Calculate the height and width of the screen (in world units)
		cameraHeight = 2f * cameraInfo.orthographicSize;
		cameraWidth = cameraHeight * cameraInfo.aspect;
		
		// Find the camera's position
		cameraPositionX = cameraInfo.transform.position.x;
		cameraPositionY = cameraInfo.transform.position.y;

		// Replaces the prefab reference with a scene clone so later text updates reach the visible
		// copy; the position is in viewport units, where 0.5 is the screen center.
		cashText = (GUIText)Instantiate(cashText);
		cashText.text = "$" + currentCash;
		cashText.transform.position = new Vector3(0.5f, 0.925f, 0f);

		livesText = (GUIText)Instantiate(livesText);
		livesText.text = lives + " lives left";
		livesText.transform.position = new Vector3(0.85f, 0.925f, 0f);

		TextAsset dictionaryAsset = Resources.Load("GlobalResources/GuessGame/dictionary") as TextAsset;
		string dictionaryJson = dictionaryAsset.text;
		// MiniJSON yields a dictionary whose keys become the answers and whose string values
		// become the quoted clues.
		baseObject = (System.Collections.IDictionary)Json.Deserialize(dictionaryJson);

		items = new GuessQuestionItem[1];
		initiatePreStructure();
	}

	int questionIndex;

	Sprite[] sprites;

	string[] countries;
	string[] cities;

	[HideInInspector]
	public int quizTickets;

	System.Collections.IDictionary baseObject;
	int[] keys;

	/// <summary>
	/// Walks the keys in the dictionary's enumeration order and returns the one at position index;
	/// an index past the end yields "NoKey".
	/// </summary>
	string getKey(int index)
	{
		int count = 0;
		foreach(string i in baseObject.Keys)
		{
			if(count == index)
				return i;
			count++;
		}
		return "NoKey";
	}

	/// <summary>
	/// Normalizes a key for display, so "pARIS" becomes "Paris"; null or empty input gives an empty
	/// string.
	/// </summary>
	string toLowerAndFirstUpper(string s)
	{
		if(string.IsNullOrEmpty(s))
			return string.Empty;
		return char.ToUpper(s[0]) + s.Substring(1).ToLower();
	}

	void initiatePreStructure()
	{
		// Random.Range with int arguments excludes the upper bound, so num is always a valid key
		// position.
		int num = UnityEngine.Random.Range(0, baseObject.Keys.Count);
		print("Roll: " + num);

		string questionKey = getKey(num);
		string question = "\"" + (string)baseObject[questionKey] + "\"";

		string answer1 = toLowerAndFirstUpper(questionKey);
		
		// Wraps the clue at most five times. Each step looks at the text from the last break plus
		// 60 characters and inserts "\n" after the first space found there. For example, a space
		// at index 63 in a 130-character clue puts a break after it, and the next search starts at
		// 123. When no space is found, the index is set far past the text, so the following length
		// checks fail and wrapping stops.
		int max = 60;
		int currentSubStringIndex = 0;
		if(question.Length > max)
		{
			if(question.Substring(max).IndexOf(" ") != -1)
			{
				currentSubStringIndex = max + question.Substring(max).IndexOf(" ");
				question = question.Substring(0, currentSubStringIndex + 1) + "\n" + question.Substring(currentSubStringIndex + 1);
			}
			else
				currentSubStringIndex = 512;
		}
		
		if(question.Length > currentSubStringIndex + max)
		{
			if(question.Substring(currentSubStringIndex + max).IndexOf(" ") != -1)
			{
				currentSubStringIndex = currentSubStringIndex + max + question.Substring(currentSubStringIndex + max).IndexOf(" ");
				question = question.Substring(0, currentSubStringIndex + 1) + "\n" + question.Substring(currentSubStringIndex + 1);
			}
			else
				currentSubStringIndex = 512;
		}
		
		if(question.Length > currentSubStringIndex + max)
		{
			if(question.Substring(currentSubStringIndex + max).IndexOf(" ") != -1)
			{
				currentSubStringIndex = currentSubStringIndex + max + question.Substring(currentSubStringIndex + max).IndexOf(" ");
				question = question.Substring(0, currentSubStringIndex + 1) + "\n" + question.Substring(currentSubStringIndex + 1);
			}
			else
				currentSubStringIndex = 512;
		}
		
		if(question.Length > currentSubStringIndex + max)
		{
			if(question.Substring(currentSubStringIndex + max).IndexOf(" ") != -1)
			{
				currentSubStringIndex = currentSubStringIndex + max + question.Substring(currentSubStringIndex + max).IndexOf(" ");
				question = question.Substring(0, currentSubStringIndex + 1) + "\n" + question.Substring(currentSubStringIndex + 1);
			}
			else
				currentSubStringIndex = 328;
		}
		
		if(question.Length > currentSubStringIndex + max)
		{
			if(question.Substring(currentSubStringIndex + max).IndexOf(" ") != -1)
			{
				currentSubStringIndex = currentSubStringIndex + max + question.Substring(currentSubStringIndex + max).IndexOf(" ");
				question = question.Substring(0, currentSubStringIndex + 1) + "\n" + question.Substring(currentSubStringIndex + 1);
			}
			else
				currentSubStringIndex = 328;
		}

		string answer2 = string.Empty;
		string answer3 = string.Empty;
		string answer4 = string.Empty;

		string questionKey2 = string.Empty;
		string questionKey3 = string.Empty;
		string questionKey4 = string.Empty;
		
		// Draws keys until one differs from the correct key; together the three loops need at
		// least four keys in the dictionary to find distinct ones.
		while(true)
		{
			questionKey2 = getKey(UnityEngine.Random.Range(0, baseObject.Keys.Count));
			if(questionKey2 != questionKey)
				break;
		}
		answer2 = toLowerAndFirstUpper(questionKey2);
		
		
		while(true)
		{
			questionKey3 = getKey(UnityEngine.Random.Range(0, baseObject.Keys.Count));
			if(questionKey3 != questionKey && questionKey3 != questionKey2)
				break;
		}
		answer3 = toLowerAndFirstUpper(questionKey3);
		
		while(true)
		{
			questionKey4 = getKey(UnityEngine.Random.Range(0, baseObject.Keys.Count));
			if(questionKey4 != questionKey && questionKey4 != questionKey2 && questionKey4 != questionKey3)
				break;
		}
		answer4 = toLowerAndFirstUpper(questionKey4);
		
		GameObject tempObject = ((GameObject)Instantiate(questionItemLink));
		items[count] = tempObject.GetComponent<GuessQuestionItem>();
		// count++ leaves count at 1 after storing, so the resize keeps items one element long.
		// Each answer is passed as a one-element array.
		items[count++].Initiate(question, null, new string[]{answer1}, new string[]{answer2}, new string[]{answer3}, new string[]{answer4});
		Array.Resize<GuessQuestionItem>(ref items, count);

		item = items[0];
		initiateItem();
	}
	
	Texture2D randomTexture;
	TextMesh randomText;
	
	void initiateItem()
	{
		item.refresh();
		
		questionText = (GUIText)Instantiate(questionTextLink);
		questionText.text = item.question;
		questionText.transform.position = new Vector3(0.5f, 0.825f, 0f);

		// Four slots in world units relative to the camera: a third of the width left and right of
		// center, in two rows 15% and 40% of the height below center.
		Vector2[] positions = new Vector2[4];
		positions[0] = new Vector2(cameraPositionX + cameraWidth * -0.33f, cameraPositionY + cameraHeight * -0.15f);
		positions[1] = new Vector2(cameraPositionX + cameraWidth * 0.33f, cameraPositionY + cameraHeight * -0.15f);
		positions[2] = new Vector2(cameraPositionX + cameraWidth * -0.33f, cameraPositionY + cameraHeight * -0.4f);
		positions[3] = new Vector2(cameraPositionX + cameraWidth * 0.33f, cameraPositionY + cameraHeight * -0.4f);

		// The correct answer takes a random slot, and the loops below redraw until they hit a free
		// slot, so the four answers fill all four slots in random order.
		int index = UnityEngine.Random.Range(0, positions.Length);
		answer1Text = (TextMesh)Instantiate(answerTextLink);
		answer1Text.text = item.getAnswer1();
		answer1Text.transform.position = new Vector3(positions[index].x, positions[index].y, 0f);
		// Only this text is flagged correct, so colorIfCorrect later turns just this one green.
		answer1Text.GetComponent<GuessQuestionAnswer>().isCorrectAnswer = true;
		int index2;
		while(true)
		{
			index2 = UnityEngine.Random.Range(0, positions.Length);
			if(index2 == index)
				continue;
			break;
		}
		answer2Text = (TextMesh)Instantiate(answerTextLink);
		answer2Text.text = item.getAnswer2();
		answer2Text.transform.position = new Vector3(positions[index2].x, positions[index2].y, 0f);
		int index3;
		while(true)
		{
			index3 = UnityEngine.Random.Range(0, positions.Length);
			if(index3 == index || index3 == index2)
				continue;
			break;
		}
		answer3Text = (TextMesh)Instantiate(answerTextLink);
		answer3Text.text = item.getAnswer3();
		answer3Text.transform.position = new Vector3(positions[index3].x, positions[index3].y, 0f);
		int index4;
		while(true)
		{
			index4 = UnityEngine.Random.Range(0, positions.Length);
			if(index4 == index || index4 == index2 || index4 == index3)
				continue;
			break;
		}
		answer4Text = (TextMesh)Instantiate(answerTextLink);
		answer4Text.text = item.getAnswer4();
		answer4Text.transform.position = new Vector3(positions[index4].x, positions[index4].y, 0f);
		
		correctAnswers = new string[]{answer1Text.text, answer2Text.text, answer3Text.text, answer4Text.text};
	}
	
	/// <summary>
	/// Compares the answer against correctAnswers[correctIndex] without changing any state, unlike
	/// checkAnswer.
	/// </summary>
	public bool verifyAnswer(string answer)
	{
		if(answer == correctAnswers[correctIndex])
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Before comparing, steps correctIndex past any index already recorded as a wrong pick,
	/// checking twice to clear both records. A match counts a correct guess and sets
	/// hasChosenCorrectly for checkEnd. A miss stores the clicked text's position in the first
	/// empty wrong slot.
	/// </summary>
	public bool checkAnswer(string answer)
	{
		if(correctIndex == incorrectIndex1 || correctIndex == incorrectIndex2)
			correctIndex++;
		if(correctIndex == incorrectIndex1 || correctIndex == incorrectIndex2)
			correctIndex++;

		if(answer == correctAnswers[correctIndex])
		{
			correctGuesses++;
			hasChosenCorrectly = true;
			return true;
		}
		else
		{	
			for(int i = 0; i < correctAnswers.Length; i++)
			{
				if(correctAnswers[i] == answer)
				{
					if(incorrectIndex1 == -1)
						incorrectIndex1 = i;
					else
						incorrectIndex2 = i;
					
					break;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Called after each answer click; it disables clicking before it schedules restartGame, so
	/// clicks during the pause are ignored.
	/// </summary>
	public void checkEnd()
	{
		mayClick = false;
		countAnswered++;

		// With a single item, questionIndex returns to 0 every round, so in practice a correct
		// pick pays 10 and a wrong pick costs a life.
		if(countAnswered >= 1 && hasChosenCorrectly)
		{
			if(questionIndex % 2 == 0)
			{
				addCash(cashGainForNormalQuestion);
			}
			else 
			{
				addCash(cashGainForBonusQuestion);
			}
		}
		else
		{
			soundError.Play();
			if(questionIndex % 2 == 0)
			{
				lives--;
			}
			// On a miss, each object tagged Texts that carries a GuessQuestionAnswer is asked to
			// recolor itself, which turns only the correct answer green.
			GameObject[] texts = GameObject.FindGameObjectsWithTag("Texts");
			foreach(GameObject text in texts)
			{
				GuessQuestionAnswer script = text.gameObject.GetComponent<GuessQuestionAnswer>();
				if(script != null)
				{
					script.colorIfCorrect();
				}
			}
		}
		StartCoroutine(restartGame());
	}
	
	IEnumerator restartGame()
	{
		// Waits on Yielders.Get(2.5f) so the round's colors stay visible before the texts are
		// destroyed.
		yield return Yielders.Get(2.5f);
		
		GameObject[] texts = GameObject.FindGameObjectsWithTag("Texts");
		foreach(GameObject text in texts)
			Destroy(text);
		
		countAnswered = 0;
		correctIndex = 0;

		incorrectIndex1 = -1;
		incorrectIndex2 = -1;
		currentQuestionNumber++;
		// A correct pick or an odd index advances by one, and a wrong pick on an even index skips
		// two. Either way the index reaches at least 1, which with one item triggers a freshly
		// generated question.
		if(hasChosenCorrectly || questionIndex % 2 == 1)
			questionIndex++;
		else
			questionIndex += 2;

		if(questionIndex >= items.Length)
		{
			count = 0;
			questionIndex = 0;
			initiatePreStructure();
		}
		else
		{
			item = items[questionIndex];
			initiateItem();
		}

		// Clicking reopens only after the next question's texts exist, and clearing the flag
		// starts the new round unscored.
		mayClick = true;
		hasChosenCorrectly = false;
	}
	
	void Update()
	{
		
	}
	
	void OnGUI()
	{
		// Mathf.Min caps the display, so question 12 still shows "10 / 10".
		counterText.text = Mathf.Min(currentQuestionNumber, maxQuestions) + " / " + maxQuestions;

		if(maxQuestions > 1)
			correctAnswersText.text = "(Correct: " + correctGuesses + ")";

		// OnGUI runs on every GUI event, so changes to quizTickets or lives show up without other
		// calls.
		quizCounterText.text = string.Empty + quizTickets;
		livesText.text = lives + " lives left";
	}

	/// <summary>
	/// Positive amounts play the cash sound, and zero or negative amounts play the error sound; the
	/// total may go below zero.
	/// </summary>
	public void addCash(int cash)
	{
		currentCash += cash;
		cashText.text = "$" + currentCash;

		if(cash > 0)
			soundCash.Play();
		else
			soundError.Play();
	}

	/// <summary>
	/// Shuffles items in adjacent pairs, so the length must be even. The random target is rounded
	/// down to an even index, so a roll of 3 at t = 0 swaps pair 0–1 with pair 2–3.
	/// </summary>
	private void reshuffle(GuessQuestionItem[] texts)
	{
		// Knuth shuffle algorithm 
		for (int t = 0; t < texts.Length; t+=2)
		{
			GuessQuestionItem tmp = texts[t];
			GuessQuestionItem tmp2 = texts[t + 1];

			int indexToChangeTo = UnityEngine.Random.Range(t, texts.Length);
			if(indexToChangeTo % 2 == 1)
				indexToChangeTo--;

			texts[t] = texts[indexToChangeTo];
			texts[t + 1] = texts[indexToChangeTo + 1];
			texts[indexToChangeTo] = tmp;
			texts[indexToChangeTo + 1] = tmp2;
		}
	}

	/// <summary>
	/// Swaps each position t with a random position from t to the end.
	/// </summary>
	private void reshuffle(Sprite[] sprites)
	{
		// Knuth shuffle algorithm 
		for (int t = 0; t < sprites.Length; t+=1)
		{
			Sprite tmp = sprites[t];
			
			int indexToChangeTo = UnityEngine.Random.Range(t, sprites.Length);
			sprites[t] = sprites[indexToChangeTo];
			sprites[indexToChangeTo] = tmp;
		}
	}
}
