/*
 * Runs a word-search round on a grid of 16 letter tiles. Awake reads the job parameters and pauses
 * play. Start loads the word list from a JSON asset, tries twelve random letter sets, keeps the
 * one whose grid holds the most findable words, and then shows the intro. Tiles and input
 * components feed letters through addLetter and the adjacency checks, and FinishWord scores the
 * gathered word, marks or resets the tiles and clears the selection. StartGame and ContinueGame
 * run a three-second countdown before unpausing, and PauseGame ends a round by showing the job
 * result, with success judged against MinSuccessSalary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class ScrambleController : MonoBehaviour
{
	/// <summary>
	/// Cash paid per accepted word, indexed by its letter count; a 4-letter word earns cashGains[4]
	/// = 20, and indexes 0 and 1 never pay because words shorter than 2 letters are rejected.
	/// </summary>
	int[] cashGains = new int[] {0, 6, 10, 15, 20, 30, 40, 50, 75, 100};
	[HideInInspector] public ScrambleArea lastSelectedArea;
	/// <summary>
	/// Word list keyed by the strings from the JSON "data" array; only the presence of a key
	/// matters, never its bool value.
	/// </summary>
	private Dictionary<string, bool> words;
    /// <summary>
    /// Words already scored this round, so the same word pays only once.
    /// </summary>
    private Dictionary<string, bool> wordsTaken;
    public long JobId;
    public long UserJobId;
    public int JobLevel;
	public int SalaryPerItem;
	public int MinSuccessSalary;
	public MiniGameIntroduction IntroContainer;
	private string JobName;
    private string JobDescription;
    public CashCounterScript CashCounter;
	public TextMeshPro CurrentWordText;
	public Color CorrectTextColor;
	public Color IncorrectTextColor;
	public Color DefaultTextColor;
	private bool isFadingOut;
	public ScrambleArea[] ScrambleAreas;
	private string[] chosenLetters;
	private int chosenIndex;
	private int letterIndex;
	/// <summary>
	/// -1 means no tile is selected yet, and isAdjacentToLast then accepts any tile.
	/// </summary>
	private int xCoordLast = -1;
	private int yCoordLast = -1;
	public GameObject ScramblePixel;
	private Camera cam;
	public string word = string.Empty;
	public string HighlightingWord;
	public bool IsPaused;
	public AudioSource MusicSource;
	public AudioClip[] MusicClips;
	private int countAmountWords;
	private int countAmountWordsHighest;
	public TextAsset TextAsset;
	/// <summary>
	/// Number of random letter sets Start generates and scores before keeping the best one.
	/// </summary>
	int numberOfTimesToLookForOptimizedRandomization = 12;

    void Awake()
    {
        Dictionary<string, string> paramBundle = ParameterPassing.GetParameterBundle();
        if (paramBundle != null && paramBundle.ContainsKey("job_id") && paramBundle.ContainsKey("user_job_id") && paramBundle.ContainsKey("salary_per_item") && paramBundle.ContainsKey("min_success_salary") && paramBundle.ContainsKey("job_level"))
        {
            var jobId = paramBundle["job_id"];
            var userJobId = paramBundle["user_job_id"];
            var salaryPerItem = paramBundle["salary_per_item"];
            var minSuccessSalary = paramBundle["min_success_salary"];
            var jobLevel = paramBundle["job_level"];
            // A value that fails to parse is left at 0 by TryParse.
            long.TryParse(jobId, out JobId);
            long.TryParse(userJobId, out UserJobId);
            int.TryParse(salaryPerItem, out SalaryPerItem);
            int.TryParse(minSuccessSalary, out MinSuccessSalary);
            int.TryParse(jobLevel, out JobLevel);

            JobName = paramBundle["job_name"];
            JobDescription = paramBundle["description"];
        }
        else
        {
            Debug.LogError("Parameters does not contain job_id or user_job_id");
        }

        // A missing or zero minimum falls back to 200, so the success check in PauseGame has a
        // threshold.
        if (MinSuccessSalary == 0)
        {
            MinSuccessSalary = 200;
        }

        MusicSource.clip = MusicClips[UnityEngine.Random.Range(0, MusicClips.Length)];
        MusicSource.enabled = true;

        CashCounter.SetSuccessSalary(MinSuccessSalary, JobLevel);
        // Play stays paused until the countdown in StartGame or ContinueGame finishes.
        IsPaused = true;
    }

	void Start()
	{
        IntroContainer.gameObject.SetActive(false);

        cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();

		words = new Dictionary<string, bool>();
        wordsTaken = new Dictionary<string, bool>();
		

		long startTimeStamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

		String[] letterArray = null;
		if (Player.language == "sv") {
			letterArray = new String[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "Å", "Ä", "Ö" };
		} else {
			letterArray = new String[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
		}

		addWordToListJson(Player.language);

		float result = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - startTimeStamp) / 1000;

		startTimeStamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		numberOfTimesToLookForOptimizedRandomization = 12;
		// Holds the best set found so far; a trial's chosenLetters replaces it only when that
		// trial counts strictly more words than any earlier one.
		String[] bestLetterArray = new String[numberOfTimesToLookForOptimizedRandomization];
		int temp = 0;
		while(temp++ < numberOfTimesToLookForOptimizedRandomization) {
			createRandomizedLetters();
			// Rewinds getNextLetter to the start of this trial's fresh set before the tiles are
			// filled.
			letterIndex = 0;
			countAmountWords = 0;
			// Shared by every start tile of this trial, so each distinct word counts once however
			// many paths spell it.
			Dictionary<string, bool> wordsOccupiedForNow = new Dictionary<string, bool>();

			for (int i = 0; i < ScrambleAreas.Length; i++)
			{
				ScrambleAreas[i].randomizeLetter();
			}

			for(int i = 0; i < ScrambleAreas.Length; i++) {
				// A fresh visited map for each start tile; investigate copies it for every branch.
				Dictionary<string, bool> areasTakenMap = new Dictionary<string, bool>();
				investigate(ScrambleAreas[i], areasTakenMap, string.Empty, wordsOccupiedForNow);
            }


			if (countAmountWords > countAmountWordsHighest) {
				bestLetterArray = chosenLetters;
				countAmountWordsHighest = countAmountWords;
			}
		}
		float result2 = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - startTimeStamp) / 1000;

		// Rewinds getNextLetter to the first entry of the kept set before the tiles are filled
		// again.
		letterIndex = 0;
		chosenLetters = bestLetterArray;

		for (int i = 0; i < ScrambleAreas.Length; i++)
        {
            ScrambleAreas[i].randomizeLetter();
        }

        // The 60-second timer is only set here; it starts running in StartGame.
        CashCounter.GameTimer.SetTimer(gameObject, 60);

        IntroContainer.SetIntroContainer(JobName, JobDescription, gameObject);
	}

    public void StartGame()
    {
        IntroContainer.gameObject.SetActive(false);

        // After a three-second countdown the timer starts, input unpauses and the music fades from
        // 0.2 to full volume over one second.
        CountdownScript.Start(3, gameObject.transform, () =>
        {
            CashCounter.GameTimer.StartTimer();
            IsPaused = false;

            LeanTween.value(gameObject, 0.2f, 1.0f, 1.0f).setOnUpdate((float val) => {
                MusicSource.volume = val;
            });

        });
    }

    /// <summary>
    /// Like StartGame, but first restarts the timer with the given number of seconds.
    /// </summary>
    public void ContinueGame(int seconds)
    {
        CashCounter.GameTimer.SetTimer(gameObject, seconds);

        CountdownScript.Start(3, gameObject.transform, () =>
        {
            CashCounter.GameTimer.StartTimer();
            IsPaused = false;

            LeanTween.value(gameObject, 0.2f, 1.0f, 1.0f).setOnUpdate((float val) => {
                MusicSource.volume = val;
            });

        });
    }

	/// <summary>
	/// Depth-first search from one tile. It appends the tile's letter and counts the sequence if it
	/// is a listed word of 2 or more letters not yet counted this trial. It then recurses into each
	/// unvisited tile within one step in x and y, diagonals included. Paths stop at 5 letters, so
	/// longer words are never counted. Example: the path A-P-E checks "ap" and then "ape".
	/// </summary>
	private void investigate(ScrambleArea area, Dictionary<string, bool> areasTakenMap, string letterSequence, Dictionary<string, bool> wordsOccupiedForNow) {
		// Tiles are keyed "x-y"; the visited check below keeps a path from entering the same tile
		// twice, which would make Add throw.
		areasTakenMap.Add(area.xCoord + "-" + area.yCoord, true);
		letterSequence += area.Letter;

		if (letterSequence.Length >= 2) {
			string letterToLower = letterSequence.ToLower();
			if (words.ContainsKey(letterToLower) && !wordsOccupiedForNow.ContainsKey(letterToLower)) {
				countAmountWords++;
				wordsOccupiedForNow.Add(letterToLower, true);
			}
			if (letterSequence.Length >= 5)
				return;
		}

		for(int i = 0; i < ScrambleAreas.Length; i++) {
			ScrambleArea neighbour = ScrambleAreas[i];
			// The current tile passes the distance test, but it is already in the visited map, so
			// it is skipped.
			if (Mathf.Abs(area.xCoord - neighbour.xCoord) <= 1 && Mathf.Abs(area.yCoord - neighbour.yCoord) <= 1 &&
				!areasTakenMap.ContainsKey(neighbour.xCoord + "-" + neighbour.yCoord)) {
				// Each branch gets its own copy, so tiles visited on a sibling path stay free for
				// this one.
				Dictionary<string, bool> copyOfMap = new Dictionary<string, bool>(areasTakenMap);
				investigate(neighbour, copyOfMap, letterSequence, wordsOccupiedForNow);
			}
		}
	}

	void addWordToListJson(string language) {
		string json = TextAsset.text;
		// Expects a JSON object whose "data" field is a list of strings; duplicate entries are
		// skipped.
		IDictionary resultingDictionary = MiniJSON.Json.Deserialize(json) as IDictionary;

		IList dataList = (IList)resultingDictionary["data"];
		foreach(string wordInList in dataList) {
			if (!words.ContainsKey(wordInList)) {
				words.Add(wordInList, true);
			}
		}
	}
	
	/// <summary>
	/// Builds 16 letters: 5 to 8 vowels, then 0 or 1 hard letter, then consonants to fill the rest,
	/// and shuffles them. Repeated entries in the pools raise those letters' odds. With 6 vowels
	/// and 1 hard letter, slots 0-5 hold vowels, slot 6 the hard letter and slots 7-15 consonants
	/// before the shuffle.
	/// </summary>
	public void createRandomizedLetters() {
		chosenIndex = 0;
		chosenLetters = new string[16];

		// VOWELS
		int randomAmountOfVowels = UnityEngine.Random.Range(5, 9); // 5,6,7,8
		String[] vowelsArray = null;
		if (Player.language == "sv") {
			vowelsArray = new String[] { "A", "A", "A", "A", "E", "E", "I", "I", "I", "O", "O", "U", "U", "U", "Y", "Å", "Ä", "Ö" };
		}
		else {
			vowelsArray = new String[] { "A", "A", "A", "E", "E", "E", "I", "I", "O", "O", "U", "U", "Y" };
		}


		while (chosenIndex < randomAmountOfVowels)
			chosenLetters[chosenIndex++] = vowelsArray[UnityEngine.Random.Range(0, vowelsArray.Length)];

		//DIFFICULT LETTERS
		int randomAmountOfDifficultLetters = UnityEngine.Random.Range(0, 2); //0,1
		String[] difficultLettersArray = null;
		if (Player.language == "sv") {
			difficultLettersArray = new String[]{ "C", "C", "C", "J", "J", "J", "W", "X", "Z" };
		} else {
			difficultLettersArray = new String[] { "J", "J", "K", "K", "K", "Q", "X", "Z" };
		}

		while (chosenIndex < (randomAmountOfVowels + randomAmountOfDifficultLetters))
			chosenLetters[chosenIndex++] = difficultLettersArray[UnityEngine.Random.Range(0, difficultLettersArray.Length)];

		//CONSONANTS
		String[] constantArray = null;
		if (Player.language == "sv")
		{
			constantArray = new String[] { "B", "B", "B", "D", "F", "F", "F", "G", "H", "K", "K", "K", "L", "M", "M", "N", "P", "P", "R", "R", "S", "S", "S", "S", "S", "T", "T", "V" };
		}
		else
		{
			constantArray = new String[] { "B", "C", "C", "D", "F", "G", "H", "L", "M", "N", "P", "P", "R", "S", "S", "S", "T", "V", "W" };
		}


		while (chosenIndex < 16)
			chosenLetters[chosenIndex++] = constantArray[UnityEngine.Random.Range(0, constantArray.Length)];

		//Reshuffle the array
		reshuffle(chosenLetters);
	}

	/// <summary>
	/// Returns the next letter of the current set and advances; reading past the last entry throws,
	/// so letterIndex must be rewound between fills.
	/// </summary>
	public string getNextLetter() {
		return chosenLetters[letterIndex++];
	}

	public void setLastCoords(int xCoord, int yCoord) {
		xCoordLast = xCoord;
		yCoordLast = yCoord;
	}

	/// <summary>
	/// Counts diagonals and the same coordinates as the last tile as adjacent.
	/// </summary>
	public bool isAdjacentToLast(int xCoord, int yCoord) {
		if (xCoordLast == -1)
			return true;

		if (Mathf.Abs(xCoordLast - xCoord) <= 1 &&
			Mathf.Abs(yCoordLast - yCoord) <= 1) {
			return true;
		} else {
			return false;
		}
	}
	public void deselectAll() {
		for (int i = 0; i < ScrambleAreas.Length; i++) {
			ScrambleAreas[i].reset();
		}
	}

	public void makeMarkedGreen() {
		for (int i = 0; i < ScrambleAreas.Length; i++) {
			ScrambleAreas[i].makeGreen();
		}
	}

	/// <summary>
	/// addLetter builds word in lowercase, so it only matches list entries stored in lowercase. A
	/// success pays cashGains by length, records the word and greens the tiles. A failure plays the
	/// wrong sound and resets every tile. In both cases the marks, the last-coordinate sentinel and
	/// the selection are cleared.
	/// </summary>
	public void FinishWord() {
		if (words.ContainsKey(word) && !wordsTaken.ContainsKey(word) && word.Length >= 2) {
			
			CurrentWordText.color = CorrectTextColor;
			addCash(cashGains[word.Length]);
            wordsTaken.Add(word, true);
			makeMarkedGreen();
		} else {

            AudioHandler.Instance.PlayWrongSound();

			CurrentWordText.color = IncorrectTextColor;
			for (int i = 0; i < ScrambleAreas.Length; i++) {
				ScrambleAreas[i].reset();
			}
		}

		for (int i = 0; i < ScrambleAreas.Length; i++) {
			ScrambleAreas[i].unmark();
		}

		xCoordLast = -1;
		yCoordLast = -1;

		// Started before word is cleared, because the coroutine copies word into HighlightingWord
		// before its first yield; this keeps the finished word on screen for one second.
		StartCoroutine(fadeOut());

		// Parks the pointer marker at (-15, -15), away from the tiles, until the next drag.
		Vector3 newPosition = new Vector3(-15, -15, 0);
		ScramblePixel.transform.position = newPosition;

		lastSelectedArea = null;
		word = string.Empty;
	}

	public void addLetter(string letter) {
		letter = letter.ToLower();
		isFadingOut = false;
		word += letter;
	}

	/// <summary>
	/// While HighlightingWord is set, Update shows it instead of the live word; after one second it
	/// clears and the text returns to the default colour.
	/// </summary>
	IEnumerator fadeOut() {
		HighlightingWord = word;
		yield return Yielders.Get(1f);
		HighlightingWord = null;
		CurrentWordText.color = DefaultTextColor;
	}
	/// <summary>
	/// After 2.5 seconds, clears the scored-word record so every word can pay again.
	/// </summary>
	IEnumerator restartGame() {
		yield return Yielders.Get(2.5f);
        wordsTaken = new Dictionary<string, bool>();
	}

	/// <summary>
	/// Redraws the word text in upper case every frame.
	/// </summary>
	private void Update() {
		if (string.IsNullOrEmpty(HighlightingWord))
			CurrentWordText.text = word.ToUpper();
		else
			CurrentWordText.text = HighlightingWord.ToUpper();
	}

    public void addCash(int cash) {
        AudioHandler.Instance.PlayCorrectSound();
        CashCounter.AddCash(cash);
	}

	/// <summary>
	/// Fisher-Yates shuffle in place. Random.Range with int bounds excludes the upper bound, so r
	/// runs from t to the last index and each order is equally likely.
	/// </summary>
	void reshuffle(string[] strings) {

		for (int t = 0; t < strings.Length; t++) {
			string tmp = strings[t];
			int r = UnityEngine.Random.Range(t, strings.Length);
			strings[t] = strings[r];
			strings[r] = tmp;
		}
	}

    /// <summary>
    /// Shows the job result with the current cash, marked successful when cash reaches
    /// MinSuccessSalary, and fades the music down to 0.2 over one second.
    /// </summary>
    public void PauseGame()
    {
        IsPaused = true;

        var newCash = CashCounter.GetCash();

        JobEndedPopup.ShowPopup(gameObject, true, JobLevel, JobId, UserJobId, newCash, newCash >= MinSuccessSalary);

        LeanTween.value(gameObject, 1.0f, 0.2f, 1.0f).setOnUpdate((float val) => {
            MusicSource.volume = val;
        });
    }

    /// <summary>
    /// Returns to the city scene named in Player.currentCitySceneName.
    /// </summary>
    private void goBack()
    {
        SceneLoadingScript.Load(Player.currentCitySceneName);
    }
}
