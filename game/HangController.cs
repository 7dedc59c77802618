/*
 * Runs a hangman round. At start it picks the word lists for the player's language and flattens
 * them into a word array with a parallel array of category labels, then shuffles both together.
 * Each word gets one letter-slot object per non-space character, laid out in a row around the
 * camera centre. Letter buttons call checkLetterExists, which reveals matching slots and adjusts
 * cash and lives. Once every slot is revealed, it blocks further picks and starts restartGame,
 * which clears the slots, resets the buttons and lays out the next word. giveNextLetter gives a
 * hint through the same check.
 */
using UnityEngine;
using System.Collections;
using System;
using ArabicSupport;
using P31RestKit;
using Security;

public class HangController : MonoBehaviour
{
	public TextMesh cashText;
	private int currentCash;

	private string[][] allWords;
	private string[] words;
	
	private string[] wordsCategories;
	private string[] categoryNames;
	private string currentWord;
	/// <summary>
	/// Cleared while a finished word's restart delay runs, so HangLetter clicks are ignored until
	/// the next word is laid out.
	/// </summary>
	[HideInInspector]
	public bool mayPickLetter = true;
	/// <summary>
	/// Lives start at this value and drop by one per wrong guess. The miss count, maxLives -
	/// currentLives, also names the scene object that is recolored for that miss.
	/// </summary>
	private int maxLives = 22;
	private float cameraPositionX;
	private float cameraPositionY;
	private float cameraWidth;
	private float cameraHeight;
	/// <summary>
	/// Cash deltas passed to addCash. The correct-letter gain is paid once per matching slot, so a
	/// letter appearing twice pays twice. The loss is negative, which makes addCash play the error
	/// sound.
	/// </summary>
	private int cashGainAtCorrectLetter = 2;
	private int cashGainAtWin = 20;
	private int cashLossAtIncorrectLetter = -1;
	public GameObject hangLetterFoundLink;
	/// <summary>
	/// One entry per character of the current word, indexed like wordArray. Entries for spaces stay
	/// null, which is why every loop over this array skips nulls.
	/// </summary>
	private GameObject[] hangLetterFoundArray;
	/// <summary>
	/// The word is complete when this reaches maxLetters, the character count minus spaces; for
	/// "NORTH KOREA" that is 11 - 1 = 10.
	/// </summary>
	private int countLettersFound;
	private int maxLetters;
	/// <summary>
	/// Position of the next word in the shuffled array. It wraps to 0 with a fresh shuffle once
	/// every word has been used.
	/// </summary>
	private int countWordIndex;
	private int currentLives;
	private float originalScale = 1f;
	private float currentScale = 1f;
	private int countIterations;
	private int countIterationsColor;
	private float colorValue = 1f;
	public AudioSource soundCash;
	public AudioSource soundError;
	public AudioSource soundSuccess;
	public AudioSource soundLose;
	public AudioSource soundHeartBeat;
	private char[] wordArray;

	public Camera cam;

	// Use this for initialization
	void Start ()
	{
		Player.isLoadingNewSceneASync = false;
		Time.timeScale = 1;

		cam = GameObject.Find ("Cameras").GetComponent<CameraHandler> ().OrthographicCamera.GetComponent<Camera> ();
		// Visible height of an orthographic camera is twice orthographicSize, and width is height
		// times aspect; size 5 at aspect 1.5 gives 10 by 15 world units. These values drive slot
		// placement in initiateNextWord.
		cameraHeight = 2f * cam.orthographicSize;
		cameraWidth = cameraHeight * cam.aspect;
		cameraPositionX = cam.transform.position.x;
		cameraPositionY = cam.transform.position.y;
		
		currentLives = maxLives;
		cashText = (TextMesh) GameObject.Find ("CashText").GetComponent (typeof(TextMesh));
		cashText.text = string.Empty + currentCash;
		
		// Only "en" and "sv" have word lists here; the scene object named after the other language
		// is deactivated.
		if (Player.language == "en") {
			GameObject.Find ("sv").SetActive (false);
			// categoryNames[i] labels allWords[i], so both must keep the same order and count. The
			// \n splits long labels over two lines of the TextMesh.
			categoryNames = new string[] { "Land Animal", "Water Animal", "Flying Animal", "European\nCountry", "Asian Country", "S. American\nCountry" };
			allWords = new string[][] {
				new string[] { "dog", "cat", "elephant", "tiger", "crocodile", "rhino", "lion", "fox", "wolf", "ant", "monkey", "donkey", "bear", "beaver", "camel", "chicken", "cobra", "crab", "deer", "frog", "goat", "gorilla", "hampster", "horse", "jaguar", "leopard", "lizard", "moose", "panther", "parrot", "penguin", "pig", "rabbit", "raven", "scorpion", "snail", "snake", "spider", "toad", "turkey", "zebra", "buffalo", "mule", "mouse", "rat" },
				new string[] { "fish", "whale", "octopus", "squid", "salmon", "shark", "dolphin", "stingray", "lobster", "crayfish", "shrimp" },
				new string[] { "bat", "dove", "duck", "eagle", "falcon", "hawk", "albatross", "owl", "swan", "wasp", "bee", "butterfly", "fly", "mosquito" },
				new string[] { "Spain", "Sweden", "Germany","Finland", "France", "Norway", "Poland", "Italy", "United Kingdom", "Ireland", "Austria", "Portugal", "Greece", "Russia", "Iceland", "Denmark", "Netherlands", "Switzerland", "Belgium", "Ukraine", "Hungary", "Bulgaria", "Croatia", "Serbia", "Slovakia", "Romania", "Luxembourg", "Lichtenstein", "Vatican City" },
				new string[] { "China", "India", "Japan", "Mongolia", "North Korea", "South Korea", "Burma", "Thailand", "Vietnam", "Malaysia", "Singapore", "Indonesia", "Philippines", "Pakistan", "Bangladesh", "Iran", "Iraq", "Afghanistan", "Kazakhstan", "Saudi Arabia", "Oman", "Yemen" },
				new string[] { "Brazil", "Argentina", "Peru", "Colombia", "Bolivia", "Venezuela", "Paraguay", "Uruguay", "Ecuador"}
			};
		} else if (Player.language == "sv") {
			GameObject.Find ("en").SetActive (false);
			categoryNames = new string[] { "Landdjur", "Vattendjur", "Flygande djur", "Europeiska\nLänder", "Asiatiska Länder", "Sydamerikanska\nLänder" };
			allWords = new string[][] {
				new string[] { "hund", "katt", "elefant", "tiger", "krokodil", "noshörning", "lejon", "räv", "varg", "myra", "apa", "åsna", "björn", "bäver", "kamel", "kyckling", "kobra", "krabba", "rådjur", "groda", "get", "gorilla", "hamster", "häst", "jaguar", "leopard", "ödla", "älg", "panter", "papegoja", "pingvin", "gris", "kanin", "korp", "skorpion", "snigel", "orm", "spindel", "padda", "kalkon", "zebra", "buffalo", "mulåsna", "mus", "råtta" },
				new string[] { "fisk", "val", "bläckfisk", "lax", "haj", "delfin", "stingrocka", "hummer", "kräfta", "räka" },
				new string[] { "fladdermus", "duva", "anka", "örn", "falk", "hök", "albatross", "uggla", "svan", "geting", "bi", "fjäril", "fluga", "mygga" },
				new string[] { "Spanien", "Sverige", "Tyskland", "Finland", "Frankrike", "Norge", "Polen", "Italien", "Storbritannien", "Irland", "Österrike", "Portugal", "Grekland", "Ryssland", "Island", "Danmark", "Holland", "Schweiz", "Belgien", "Ukraina", "Ungern", "Bulgarien", "Kroatien", "Serbien", "Slovakien", "Rumänien", "Luxemburg", "Lichtenstein", "Vatikanstaten" },
				new string[] { "Kina", "Indien", "Japan", "Mongoliet", "Nordkorea", "Sydkorea", "Burma", "Thailand", "Vietnam", "Malaysia", "Singapore", "Indonesien", "Filippinerna", "Pakistan", "Bangladesh", "Iran", "Iraq", "Afghanistan", "Kazakhstan", "Saudiarabien", "Oman", "Jemen" },
				new string[] { "Brasilien", "Argentina", "Peru", "Colombia", "Bolivia", "Venezuela", "Paraguay", "Uruguay", "Ecuador"}
			};
		}
			
		// Oversized buffers are filled by the flattening loop below, then trimmed to the real
		// count with Array.Resize.
		words = new string[33333];
		wordsCategories = new string[33333];
		
		int counter = 0;
		
		for (int i = 0; i < allWords.Length; i++) {
			for (int j = 0; j < allWords[i].Length; j++) {
				string word = allWords [i] [j];
				words [counter] = word;
				// Stores the label at the same index as the word, so each word keeps its category.
				wordsCategories [counter] = categoryNames [i];
				counter++;
			}
		}
		
		Array.Resize<string>(ref words, counter);
		Array.Resize<string>(ref wordsCategories, counter);
		
		// The two-array overload applies the same swaps to both arrays, keeping every word paired
		// with its label after shuffling.
		reshuffle (words, wordsCategories);

		initiateNextWord ();
	}

	private void initiateNextWord ()
	{
		var gameTicket = GameObject.Find("GameTicket");
		gameTicket.GetComponent<GameTicket>().Show();

		// After the last word, starts over from index 0 with a new shuffle so words cycle without
		// running out.
		if (countWordIndex >= words.Length) {
			countWordIndex = 0;
			reshuffle (words, wordsCategories);
		}

		var catgoryText = GameObject.Find ("HangCategoryText");
		var catgoryTextMesh = (TextMesh)catgoryText.GetComponent (typeof(TextMesh));
		// The category pulse starts only when the label differs from the one already shown.
		if (catgoryTextMesh.text != wordsCategories [countWordIndex]) {
			StartCoroutine (pulsateCategory ());
		}
		catgoryTextMesh.text = wordsCategories [countWordIndex];

		// Words are upper-cased here, so checkLetterExists matches against upper-case letters. The
		// index advances after the read.
		currentWord = words [countWordIndex++].ToUpper ();
		print("Word: "+currentWord);
		wordArray = currentWord.ToCharArray ();
		hangLetterFoundArray = new GameObject[wordArray.Length];
		maxLetters = wordArray.Length;
		
		for (int i = 0; i < wordArray.Length; i++) {
			string letter = wordArray [i].ToString ();
			
			// Spaces get no slot and don't count toward maxLetters, and their array entry stays
			// null.
			if (letter == " ") {
				maxLetters--;
				continue;
			}
			
			GameObject obj = GameObject.Instantiate (hangLetterFoundLink) as GameObject;
			HangLetterFound hangLetterFound = (HangLetterFound)obj.GetComponent (typeof(HangLetterFound));
			hangLetterFound.letter = letter;
			// Each slot's x starts left of the camera centre by half of 0.065 camera widths per
			// character, then steps 0.07 widths per index. For width 15 and a 5-letter word, the
			// first slot sits at cx - 2.4375 and each next one 1.05 further right. Spaces keep
			// their index, so they leave a gap.
			obj.transform.position = new Vector3 (cameraPositionX - cameraWidth * 0.065f * wordArray.Length * 0.5f + cameraWidth * 0.07f * i, cameraPositionY, 0);

			hangLetterFoundArray [i] = obj;
		}
	}

	/// <summary>
	/// Hint: uses the first slot's letter while that slot is unrevealed, otherwise picks a random
	/// unrevealed slot after the first. Returns false without revealing anything when at most one
	/// such slot remains, true otherwise.
	/// </summary>
	public bool giveNextLetter ()
	{
		string letter = wordArray [0].ToString ();
		GameObject obj = hangLetterFoundArray [0];
		
		if (obj.GetComponent<HangLetterFound>().isTaken) {
			// Sized for every slot after the first, then trimmed to the number actually found
			// unrevealed.
			HangLetterFound[] notTaken = new HangLetterFound[wordArray.Length - 1];
			int counter = 0;
			for (int i = 1; i < wordArray.Length; i++) {
				letter = wordArray [i].ToString ();
				obj = hangLetterFoundArray[i];
				if (obj == null) {
					continue;
				}
				if(!obj.GetComponent<HangLetterFound>().isTaken) {
					notTaken[counter++] = obj.GetComponent<HangLetterFound>();
				}
			}
			System.Array.Resize(ref notTaken, counter);

			if(counter <= 1) {
				return false;
			}

			HangLetterFound hangLetterFound = notTaken[UnityEngine.Random.Range(0, notTaken.Length)];
			
			letter = hangLetterFound.letter;

		}

		// The hint goes through the same check as a click, so it pays cash and can finish the
		// word. Matching buttons tagged "Letters" are then painted green and marked clicked, so
		// they can't be picked again.
		if (checkLetterExists (letter)) {
			GameObject[] objects = GameObject.FindGameObjectsWithTag ("Letters");
			foreach (GameObject item in objects) {
				HangLetter hangLetter = (HangLetter)item.GetComponent (typeof(HangLetter));
				if (hangLetter.letter == letter) {
					hangLetter.paintGreen();
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Returns whether the letter occurs in the current word. A hit reveals every matching slot,
	/// paying cash and counting one found letter per slot. A miss costs a life and the loss amount.
	/// The completion test runs in both cases.
	/// </summary>
	public bool checkLetterExists (string letter)
	{
		int index = currentWord.IndexOf (letter);

		if (index > -1) {
			for (int i = 0; i < hangLetterFoundArray.Length; i++) {
				GameObject obj = hangLetterFoundArray [i];

				if (obj == null) {
					continue;
				}

				TextMesh hangLetterFoundText = (TextMesh)obj.GetComponent (typeof(TextMesh));
				HangLetterFound hangLetterFound = (HangLetterFound)obj.GetComponent (typeof(HangLetterFound));
				
				// All occurrences are revealed in one call: "E" in "ELEPHANT" fills two slots,
				// adds 2 + 2 cash and raises countLettersFound by 2.
				if (hangLetterFound.letter == letter) {
					hangLetterFoundText.text = letter;
					addCash (cashGainAtCorrectLetter);
					countLettersFound++;
					hangLetterFound.isTaken = true;
				}
			}
		} else {
			currentLives--;
			// The miss count names the object made fully opaque white: the first miss uses "1",
			// the second "2", and so on.
			if (maxLives - currentLives <= maxLives) {
				GameObject.Find (string.Empty + (maxLives - currentLives)).GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
			}
			
			// The lose sound plays once, when lives reach exactly zero.
			if (currentLives == 0) {
				soundLose.Play ();
			}
			
			addCash (cashLossAtIncorrectLetter);
		}

		// Picking is disabled before the coroutine starts, so no clicks are accepted during its
		// delays.
		if (countLettersFound >= maxLetters) {
			mayPickLetter = false;
			StartCoroutine (restartGame ());
		}

		return index > -1;
	}

	/// <summary>
	/// After 1.25 s it pays the win bonus if the word is still complete. After another 1.5 s it
	/// destroys the slots tagged "LettersFound", resets every letter button, zeroes the found
	/// count, re-enables picking and lays out the next word.
	/// </summary>
	IEnumerator restartGame ()
	{
		yield return Yielders.Get(1.25f);
		
		if (countLettersFound >= maxLetters) {
			addCash (cashGainAtWin);
			soundSuccess.Play ();
		}

		yield return Yielders.Get(1.5f);
		
		GameObject[] objects = GameObject.FindGameObjectsWithTag ("LettersFound");

		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects [i];
			Destroy (obj);
		}
		
		objects = GameObject.FindGameObjectsWithTag ("Letters");
		
		for (int i = 0; i < objects.Length; i++) {
			GameObject obj = objects [i];
			HangLetter hangLetter = (HangLetter)obj.GetComponent (typeof(HangLetter));
			
			hangLetter.reset ();
		}

		countLettersFound = 0;
		mayPickLetter = true;
		initiateNextWord ();
	}

	IEnumerator pulsateHeart ()
	{
		float changeSpeed = 1;
		countIterations = 0;
		
		var heart = GameObject.Find ("Heart");
		
		originalScale = heart.transform.localScale.x;
		currentScale = originalScale;
		
		while (countIterations <= 333333333) {
			soundHeartBeat.Play ();
			
			while (currentScale <= originalScale * 1.25f) {
				if (countIterations > 333333333) {
					break;
				}
				currentScale += changeSpeed * Time.deltaTime;
				heart.transform.localScale = new Vector3 (currentScale, currentScale, heart.transform.localScale.z);
				yield return null;
			}

			if (countIterations > 333333333) {
				break;
			}

			while (currentScale >= originalScale * 0.9) {
				if (countIterations > 333333333) {
					break;
				}
				currentScale -= changeSpeed * Time.deltaTime;
				heart.transform.localScale = new Vector3 (currentScale, currentScale, heart.transform.localScale.z);
				yield return null;
			}
			
			countIterations++;
		}

		heart.transform.localScale = new Vector3 (originalScale, originalScale, heart.transform.localScale.z);
	}
	
	IEnumerator pulsateCategory ()
	{
		bool doClauses = false;
		if (doClauses) {
			float changeSpeed = 1.75f;
			countIterationsColor = 0;
			
			var catgoryText = GameObject.Find ("HangCategoryText");
			TextMesh mesh = (TextMesh)catgoryText.GetComponent (typeof(TextMesh));
			
			while (countIterationsColor <= 2) {
				
				while (colorValue > -0.33f) {
					colorValue -= changeSpeed * Time.deltaTime;
					colorValue = Mathf.Max (-0.33f, colorValue);
					mesh.color = new Color (1, 1, colorValue);
					yield return null;
				}
				
				while (colorValue < 1) {
					colorValue += changeSpeed * Time.deltaTime;
					colorValue = Mathf.Min (1, colorValue);
					mesh.color = new Color (1, 1, colorValue);
					yield return null;
				}
				
				countIterationsColor++;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnGUI ()
	{
	}

	/// <summary>
	/// Rewrites the cash text on every call. Positive amounts play the cash sound; zero or negative
	/// amounts play the error sound.
	/// </summary>
	public void addCash (int cash)
	{
		currentCash += cash;
		cashText.text = string.Empty + currentCash;
		
		if (cash > 0) {
			soundCash.Play ();
		} else {
			soundError.Play ();
		}
	}
	
	private void reshuffle (string[] texts)
	{
		for (int i = 0; i < texts.Length; i++) {
			string temp = texts [i];
			int randomIndex = UnityEngine.Random.Range (i, texts.Length);
			texts [i] = texts [randomIndex];
			texts [randomIndex] = temp;
		}
	}
	/// <summary>
	/// In-place Fisher–Yates shuffle: position i swaps with a random index in [i, Length), because
	/// integer Random.Range excludes its maximum. One random index per step is applied to both
	/// arrays, so texts2 must be at least as long as texts.
	/// </summary>
	private void reshuffle (string[] texts, string[] texts2)
	{
		for (int i = 0; i < texts.Length; i++) {
			string temp = texts [i];
			string temp2 = texts2 [i];
			int randomIndex = UnityEngine.Random.Range (i, texts.Length);
			texts [i] = texts [randomIndex];
			texts [randomIndex] = temp;
			texts2 [i] = texts2 [randomIndex];
			texts2 [randomIndex] = temp2;
		}
	}
}
