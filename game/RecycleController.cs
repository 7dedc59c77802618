/*
 * Runs the recycle minigame. Awake reads the job from ParameterPassing, and Start sets up the
 * intro and the round timer. StartGame runs a countdown, then SpawnLoop creates trash until
 * PauseGame sets isPaused. Trash pieces report back through AddCash and RemoveCash, and PauseGame
 * shows the job result popup. ContinueGame restarts with a new time limit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RecycleController : MonoBehaviour {

	public long JobId;
    public long UserJobId;

    public int JobLevel;
    public int SalaryPerItem;

    public int MinSuccessSalary;
	public int maxRoundTime = 10;// in seconds

	public Vector3[] StartPositions;

	public RecycleTrash LastRecycleItem;
	public RecycleTrash[] RecycleItems;
	public GameObject ItemsContainer;
    public CashCounterScript CashCounter;
    public RecycleIntroContainer IntroContainer;

	public float ItemsStartVelocityX;
	public float ItemsStartVelocityY;

	public bool keepVelocity = false;

    private Vector3 newRecycleItemPosition;
    private Vector3 lastRecycleItemPosition;

	private long userJobId;

    public RecycleCollector[] collectors;
    private int positionNumber;
	private float positionsTotal;
	public RecycleTrash recyclingTrash;
	public RecycleTrash activeTrash;
	public bool isPaused = false;
	public Camera cam;
    public string JobName;
    public string JobDescription;

    public AudioSource BackgroundSound;
    
    void Awake(){
        var parameters = ParameterPassing.GetParameterBundle();

        // The five numeric fields are read only when all their keys are present; job_name and
        // description are read in the same branch.
        if (parameters != null && parameters.ContainsKey("job_id") && parameters.ContainsKey("user_job_id") && parameters.ContainsKey("salary_per_item") && parameters.ContainsKey("min_success_salary") && parameters.ContainsKey("job_level"))
        {
            long.TryParse(parameters["job_id"], out JobId);
            long.TryParse(parameters["user_job_id"], out UserJobId);

            int.TryParse(parameters["salary_per_item"], out SalaryPerItem);
            int.TryParse(parameters["min_success_salary"], out MinSuccessSalary);
            int.TryParse(parameters["job_level"], out JobLevel);

            this.JobName = parameters["job_name"];
            this.JobDescription = parameters["description"];
        }
        else
        {
            Debug.LogError("Parameters does not contain job_id or user_job_id");
        }

        // A missing or unparsable value leaves 0, so the defaults are 200 as the minimum salary
        // and 10 per item.
        if (MinSuccessSalary == 0) {
            MinSuccessSalary = 200;
        }

        if (SalaryPerItem == 0) {
            SalaryPerItem = 10;
        }

        this.CashCounter.SetSuccessSalary(MinSuccessSalary, JobLevel);

        // log analytic event
        GoogleAnalyticsManager.Instance.LogView("RecycleGame - " + this.JobName);
	}

	void Start () {        
        IntroContainer.gameObject.SetActive(false);
        // SetIntroContainer activates the intro again after it is filled in.
        IntroContainer.SetIntroContainer(this);

        ParameterPassing.ClearParameters();
        this.cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();

        // The timer is only set here; StartGame starts it after the countdown.
        CashCounter.GameTimer.SetTimer(gameObject, maxRoundTime);
    }


	public void Update () {
		if (keepVelocity) {

			// Getting velocity vector
			Vector2 velocity = new Vector2(0f, 0f);
			
			if (activeTrash.transform.position.x < 0f && ItemsStartVelocityX != 0f) {
				velocity.x = ItemsStartVelocityX;
			} else {
				velocity.x = -ItemsStartVelocityX;
			}

            if (activeTrash.transform.position.y < 0f && ItemsStartVelocityY != 0f)
            {
                velocity.y = ItemsStartVelocityY;
            }
            else
            {
                velocity.y = -ItemsStartVelocityY;
            }
        }
	}

	/// <summary>
	/// The result is truncated, so a salary of 10 with a 1.55 multiplier adds 15.
	/// </summary>
	public void AddCash(float scoreMuliplier) {
        var cashValue = (int)(SalaryPerItem * scoreMuliplier);
        CashCounter.AddCash(cashValue);
    }

    public void RemoveCash()
    {
        // The penalty is half the item salary by integer division, so 15 gives 7; cash is floored
        // at 0.
        var cashValue = -(SalaryPerItem / 2);

        if ((CashCounter.CashAmount + cashValue) >= 0)
        {
            CashCounter.AddCash(cashValue);
        }
        else
        {
            CashCounter.SetCash(0);
        }
    }

    public IEnumerator SpawnLoop(){

        yield return Yielders.Get(1f);

        // isPaused is checked only after each wait, so one more piece may spawn after a pause.
        while (!isPaused) {
			SpawnTrash();

            var timeLeftFraction = CashCounter.GameTimer.timeLeft / maxRoundTime;

            // The interval shrinks as time runs out: a fraction of 1 gives 2 seconds, 0.5 gives 1
            // second, and 0.2 gives 0.4, which is clamped to 0.6.
            float speedIncreaser = timeLeftFraction * 2f;
            speedIncreaser = Mathf.Clamp(speedIncreaser, 0.6f, 2f);
            yield return Yielders.Get(speedIncreaser);

        }
    }

    public void SpawnTrash()
    {
        int startPosition = UnityEngine.Random.Range(0, StartPositions.Count());
        

        RecycleTrash newRecycleItem = RecycleItems[UnityEngine.Random.Range(0, RecycleItems.Length)];

        // The prefab is drawn again until it differs from the last one spawned.
        while (newRecycleItem == LastRecycleItem)
        {
            newRecycleItem = RecycleItems[UnityEngine.Random.Range(0, RecycleItems.Length)];
        }

        LastRecycleItem = newRecycleItem;

        this.activeTrash = (RecycleTrash)Instantiate(newRecycleItem, StartPositions[startPosition], Quaternion.identity);
        this.activeTrash.ControllerScript = this;

        activeTrash.transform.parent = ItemsContainer.transform;

        // Setting items speeds to central direction

        // Getting velocity vector
        Vector2 velocity = new Vector2(0f, 0f);

        // Pieces move toward the center. A piece starting at (-3, 2) with start velocities 4 and 1
        // gets velocity (4, -1), and a zero start velocity stays zero.
        if (activeTrash.transform.position.x < 0f && ItemsStartVelocityX != 0f)
        {
            velocity.x = ItemsStartVelocityX;
        }
        else
        {
            velocity.x = -ItemsStartVelocityX;
        }

        if (activeTrash.transform.position.y < 0f && ItemsStartVelocityY != 0f)
        {
            velocity.y = ItemsStartVelocityY;
        }
        else
        {
            velocity.y = -ItemsStartVelocityY;
        }

        activeTrash.GetComponent<Rigidbody2D>().velocity = velocity;
        activeTrash.transform.position = StartPositions[startPosition];

        this.positionNumber += 1;
    }


    public void StartGame()
    {
        this.isPaused = false;        
        IntroContainer.gameObject.SetActive(false);

        // After a 3 second countdown, spawning and the timer start and the music fades from 0.2 to
        // full volume over one second.
        CountdownScript.Start(3, gameObject.transform, () =>
        {
            StartCoroutine(this.SpawnLoop());
            CashCounter.GameTimer.StartTimer();


            LeanTween.value(gameObject, 0.2f, 1f, 1f).setOnUpdate((float val) => {
                this.BackgroundSound.volume = val;
            });
        });

    }
    
    public void PauseGame()
    {
        this.isPaused = true;
        var collectedItems = CashCounter.GetCash();

        // The job counts as a success when the collected cash reaches MinSuccessSalary.
        JobEndedPopup.ShowPopup(gameObject, true, JobLevel, JobId, UserJobId, collectedItems, collectedItems >= MinSuccessSalary);

        LeanTween.value(gameObject, 1f, 0.2f, 1f).setOnUpdate((float val) => {
            this.BackgroundSound.volume = val;
        });
    }
    
    public void ContinueGame(int seconds)
    {
        isPaused = false;

        // The timer is reset to the given seconds before the same countdown and spawn start as
        // StartGame.
        CashCounter.GameTimer.SetTimer(gameObject, seconds);       
        
        CountdownScript.Start(3, gameObject.transform, () =>
        {
            StartCoroutine(this.SpawnLoop());
            CashCounter.GameTimer.StartTimer();

            LeanTween.value(gameObject, 0.2f, 1f, 1f).setOnUpdate((float val) => {
                this.BackgroundSound.volume = val;
            });
        });
    }

    void goBack(){
		SceneLoadingScript.Load (Player.currentCitySceneName);
	}
	
}
