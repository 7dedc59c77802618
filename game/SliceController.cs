/*
 * Runs a timed fruit-slicing round. Awake reads job settings from the passed parameter bundle,
 * Start sets up the intro, timer and spawn pool, and StartGame unpauses spawning after a
 * three-second countdown. While unpaused, Update counts time and launches a random prefab whenever
 * a randomly drawn interval has passed, and those intervals shrink as the round's remaining time
 * drops. SliceObject instances call back into addToBowl, removeCashAsPunishmentAndBlink and
 * playSoundSlice, and read maySlice, isMouseDownOn and the spawn and rotation settings from here.
 * Cash on the counter drives both the scale weight text and the success check in EndGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SliceController : MonoBehaviour {
	public CashCounterScript CashCounter;
    public MiniGameIntroduction IntroContainer;
    public SpriteRenderer Background;
    public AudioSource soundCash;
    public AudioSource soundSuccess;
    public AudioSource soundLose;
    public AudioSource soundError;
    public AudioSource soundSlice;
    public AudioSource soundSwish;

    [HideInInspector]
    public bool isMouseDown = false;

    public GameObject bowl;

    /// <summary>
    /// The four slice links and the avoid link make up the spawn pool built in Start, so each throw
    /// picks the obstacle with a one-in-five chance.
    /// </summary>
    public GameObject sliceObjectLink1;
    public GameObject sliceObjectLink2;
    public GameObject sliceObjectLink3;
    public GameObject sliceObjectLink4;
    public GameObject avoidObjectLink1;
    GameObject[] SpawnObjects;

    public GameObject Apple_Left;
    public GameObject Apple_Right;

    public GameObject Banana_Left;
    public GameObject Banana_Right;

    public GameObject Orange_Left;
    public GameObject Orange_Right;

    public GameObject Pear_Left;
    public GameObject Pear_Right;

    /// <summary>
    /// SliceObject reads this as its spin range in degrees per second: three times this value for
    /// obstacles and four times for fruit.
    /// </summary>
    public float ObjectRotationFactor = 30f;
	public float TweenTime = 0.5f;

    /// <summary>
    /// SliceObject slices only when the collider it touches carries this tag.
    /// </summary>
    public static string SLICE_TAG = "CollisionPoint";

	/// <summary>
	/// SliceObject draws its vertical launch speed from this range when a spawned object starts.
	/// </summary>
	public float Spawn_ySpeedMin = 7;
	public float Spawn_ySpeedMax = 14;
    public int RoundTime = 40;
    //Cash per slice
    public int CashPerSlice = 5;
    /// <summary>
    /// Cash taken when an obstacle is sliced; the result is clamped at zero.
    /// </summary>
    public int Punishment = 20;

    public TextMesh scaleText;

    public string JobName;
    public string JobDescription;
    public long JobId;
    public long UserJobId;
    public int SalaryPerItem;
    public int MinSuccessSalary;
    public int JobLevel;

    //line
    public GameObject Line;
    /// <summary>
    /// SliceObject reads this, and a trigger contact counts as a slice only while it is true.
    /// </summary>
    [HideInInspector]
    public bool isMouseDownOn;

    public int Line_MaxLineSegments = 10;
    public float Line_FadeOutFactor = 0.6f;
    
    [HideInInspector]
    //Set to false when mini game paused
    public bool maySlice = true;

    //To prevent paused objects from spawning
    private bool isPaused = true;

    private void Awake()
    {
        // Settings are read only when all five numeric keys are present; a failed TryParse leaves
        // that field at zero.
        var parameters = ParameterPassing.GetParameterBundle();
        if (parameters != null && parameters.ContainsKey("job_id") && parameters.ContainsKey("user_job_id") && parameters.ContainsKey("salary_per_item") && parameters.ContainsKey("min_success_salary") && parameters.ContainsKey("job_level")) {
            long.TryParse(parameters["job_id"], out JobId);
            long.TryParse(parameters["user_job_id"], out UserJobId);
            int.TryParse(parameters["salary_per_item"], out SalaryPerItem);
            int.TryParse(parameters["min_success_salary"], out MinSuccessSalary);
            int.TryParse(parameters["job_level"], out JobLevel);
            JobName = parameters["job_name"];
            JobDescription = parameters["description"];
        }
        else
        {
            Debug.LogError("Parameters does not contain job_id or user_job_id");
        }

        GoogleAnalyticsManager.Instance.LogView("SliceGame");
    }

    void Start()
    {
        IntroContainer.gameObject.SetActive(false);
        IntroContainer.SetIntroContainer(JobName, JobDescription, gameObject);
        // Clears the bundle once Awake has copied what it needs.
        ParameterPassing.ClearParameters();

        if (CashCounter == null)
        {
            CashCounter = GetComponent<CashCounterScript>();
        }

        // Hands the round length in seconds to the counter's timer, which starts only after the
        // countdown.
        CashCounter.GameTimer.SetTimer(gameObject, RoundTime);

        SpawnObjects = new GameObject[] { sliceObjectLink1, sliceObjectLink2, sliceObjectLink3, sliceObjectLink4, avoidObjectLink1 };
        Time.timeScale = 1f;
        // Spawning stays off until the countdown callback in StartGame clears this flag.
        isPaused = true;
        scaleText.text = 0 + "kg";
        // A zero timeNext tells Update to draw a new spawn interval.
        timeNext = 0;
        OrthographicCamera = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
    }

    void Update()
    {
		if (!isPaused) {
            maySlice = true;
            updateTime();
			// timeNext is zero after Start and after every throw, so a fresh interval is drawn
			// once per spawn.
			if (timeNext == 0) {
				setNewTimeNext();
			}

			// For example, with an interval of 1.4 s, the first frame where the accumulated time
			// exceeds 1.4 launches a fruit and resets both values.
			if (timePassed > timeNext) {
				throwFruit ();
			}
		} else {
            // Keeps slicing off while paused or before the countdown ends, even if objects are
            // still on screen.
            maySlice = false;
        }
    }

    public void StartGame()
    {
        IntroContainer.gameObject.SetActive(false);
        CountdownScript.Start(3, transform, () => {
			CashCounter.GameTimer.StartTimer();
            isPaused = false;
            maySlice = true;
        });      
    }

    public void EndGame()
    {
        var cash = CashCounter.GetCash();
        // Success means the collected cash reached MinSuccessSalary, so 195 against a threshold of
        // 200 fails.
        JobEndedPopup.ShowPopup(gameObject, true, JobLevel, JobId, UserJobId, cash, cash >= MinSuccessSalary);
    }

    public void PauseGame()
    {
		// Stops spawning and slicing before the end popup is shown.
		isPaused = true;
        maySlice = false;
        EndGame ();
    }

    public void throwFruit()
    {
        // Random.Range with integers excludes the upper bound, so indexes 0 to 4 are possible.
        int fruitIndex = UnityEngine.Random.Range(0, SpawnObjects.Length);
        GameObject fruit = Instantiate(SpawnObjects[fruitIndex]);
        // Spawns at the camera's x and y, one unit lower, on the z = 0 plane; the object's own
        // Start gives it its upward launch.
        Vector3 spawnPosition = OrthographicCamera.transform.position;
        spawnPosition.z = 0;
        spawnPosition.y--;

        fruit.transform.position = spawnPosition;
        // Resetting both values makes Update draw a new interval on the next frame.
        timePassed = 0;
        timeNext = 0;
    }

    public void addCash(int cash)
    {
        CashCounter.AddCash(cash);
        // Refreshes the counter's text directly after adding the cash.
        CashCounter.cashText.text = CashCounter.GetCash().ToString();
        soundCash.Play();
    }

    public void removeCashAsPunishmentAndBlink()
    {
        int cash = CashCounter.GetCash();
        cash -= Punishment;
        // For example, 15 cash with Punishment 20 gives 0 rather than -5.
        if (cash < 0)
        {
            cash = 0;
        }
        CashCounter.SetCash(cash);

        StartCoroutine(blinkBackground());
    }

    IEnumerator blinkBackground()
    {
        // Tints the background red for half a second, then back to white.
        Background.color = Color.red;
        yield return Yielders.Get(0.5f);
        Background.color = Color.white;
    }

    void setScaleText()
    {
        float weightKg = CashCounter.GetCash();
        // Shows cash as weight at 0.005 kg per unit, so 200 cash reads 1.0kg.
        weightKg *= 0.005f;
        scaleText.text = string.Format("{0:0.0}kg", weightKg);
    }

    public void addToBowl(GameObject fruitSlice, bool isLeft)
    {
        // Pushes the left half to the left and the right half to the right before the tweens take
        // over.
        float multiplierX = isLeft ? -10 : 10;
        Vector3 force = new Vector3(multiplierX, 3f, 0f);
        Rigidbody2D fruitSliceBody = fruitSlice.GetComponent<Rigidbody2D>();
        fruitSliceBody.AddForce(force);
        float posOffsetX = UnityEngine.Random.Range(-1f, 1f);
        Vector3 fOriginalScale = fruitSlice.transform.localScale;
        // The horizontal move to the bowl, landing within one unit to either side, starts after
        // one TweenTime and lasts one TweenTime, which is 0.5 s to 1.0 s with the default of 0.5.
        LeanTween.moveX(fruitSlice, bowl.transform.position.x + posOffsetX, TweenTime).setDelay(TweenTime).setEase(LeanTweenType.easeInOutSine);

        // The two vertical tweens arc the slice: with default timing it rises to four units above
        // the bowl between 0.5 and 0.75 s, then falls to bowl height between 1.0 and 1.25 s.
        LeanTween.moveY(fruitSlice, bowl.transform.position.y + 4, TweenTime / 2).setDelay(TweenTime).setEase(LeanTweenType.easeInSine);
        LeanTween.moveY(fruitSlice, bowl.transform.position.y, TweenTime / 2).setDelay(2 * TweenTime).setEase(LeanTweenType.easeOutSine);

        // Halves the scale over the first two TweenTimes.
        LeanTween.scale(fruitSlice, fOriginalScale / 2, TweenTime * 2);

        // Each half pays CashPerSlice, so a whole fruit pays twice that, which is 10 with the
        // default of 5.
        addCash(CashPerSlice);
        setScaleText();

        StartCoroutine(FreezeRigidBody(fruitSliceBody));
    }

    IEnumerator FreezeRigidBody(Rigidbody2D body)
    {
        // Removes the Rigidbody2D after five TweenTimes, 2.5 s by default and well after the
        // tweens end, so physics no longer acts on the settled slice.
        yield return new WaitForSeconds(TweenTime * 5);
        DestroyImmediate(body);
    }

    private float timePassed;
    private float timeNext;
    private Camera OrthographicCamera;

    private void updateTime()
    {
        timePassed += Time.deltaTime;
    }

    private void setNewTimeNext() {

		float timeLeft = CashCounter.GameTimer.timeLeft;
		// Fraction of the round left; 30 of 40 seconds gives 0.75.
		float percentageTime = timeLeft / RoundTime;


		// Each lower band draws shorter waits: 0.75 falls in the second band, giving 0.75 to 2.75
		// s, while less than 10 percent left gives 0.3 to 0.55 s.
		if (percentageTime >= 0.85) {
			timeNext = UnityEngine.Random.Range (1f, 2f);
		} else if (percentageTime >= 0.7) {
			timeNext = UnityEngine.Random.Range (0.75f, 2.75f);
		} else if (percentageTime >= 0.55) {
			timeNext = UnityEngine.Random.Range (0.5f, 1.5f);
		} else if (percentageTime >= 0.40) {
			timeNext = UnityEngine.Random.Range (0.40f, 1.0f);
		} else if (percentageTime >= 0.25) {
			timeNext = UnityEngine.Random.Range (0.35f, 0.75f);
		} else if (percentageTime >= 0.10) {
			timeNext = UnityEngine.Random.Range (0.325f, 0.65f);
		} else {
			timeNext = UnityEngine.Random.Range (0.3f, 0.55f);
		}
	}
    
    public void playSoundSlice()
    {
        soundSlice.Play();
    }    
}
