/*
 * Runs the pre-job popup. Start needs select_user_job_id and takes the job from JobsManager, or
 * fetches it from get_job.php through loadJob. render fills the name, salary, type sprite and
 * text, and the energy cost scaled by the weather factor. It then loads the toplist after 1s.
 * loadDynamicBackpackItems shows either the start button or the energy upgrade button, depending
 * on whether the scaled cost exceeds current energy. RefreshPopup and Update rerun that check
 * after item changes or a change in the weather factor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using I2.Loc;
using TMPro;
using MiniJSON;

public class PreJobController : MonoBehaviour {
	public Job Job;
	public JobToplistController Toplist;
	public GameObject container;

    public GameObject contentObject;

    public AlphaScript ButtonAlpha;

    public GameObject StartButton;
	public EnergyUpgradeController EnergyUpgradeButton;

	public Sprite GameSprite;
	public Sprite QuizSprite;
	public SpriteRenderer JobTypeImage;
	public TextMeshPro JobName;
	public TextMeshPro JobDescription;
	public TextMeshPro energyCostText;
	public TextMeshPro MaxSalaryText;
	public TextMeshPro JobTypeText;

	public GameObject EnergyContainer;
	public EnergyWeatherSymbols EnergySymbols;

	private string bossDescription = "";
	private string description = "";
	private int energyCost;
	private float weatherEnergyFactor;
	private float energyCostWithFactor;

    void Awake() {
		// The factor read here is the baseline Update compares against to notice a change.
		weatherEnergyFactor = Player.WeatherEnergyFactor;
        contentObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
		StartButton.SetActive(false);
		EnergyUpgradeButton.gameObject.SetActive(false);

		container.SetActive(true);
        Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();

        if (parameterBundle != null && parameterBundle.ContainsKey("select_user_job_id")) {
            // long.Parse throws when the id is not numeric.
            Job viewJob = JobsManager.GetJob(long.Parse(parameterBundle["select_user_job_id"]));
			
			if (viewJob != null) {
				Job = viewJob;

				render(Job);
			} else {
				loadJob();
			}
			
			// Clearing here is safe on the loadJob path because loadJob reads the bundle before
			// its request is sent.
			ParameterPassing.ClearParameters();
        } else {
			Destroy(gameObject);
		}
    }

	private void loadJob () {
		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();

		Dictionary<string, string> postData = new Dictionary<string, string>();
		postData.Add("j", "" + parameterBundle["select_user_job_id"]);

		WwwManager.DoPost(WwwManager.API_URL + "get_job.php", postData,
			delegate (string results) {
				// With no response, nothing is rendered and the content stays hidden.
				if (results != null) {
					Debug.Log(energyCostWithFactor);
					IDictionary json = (IDictionary) Json.Deserialize(results);
					IDictionary data = (IDictionary) json["data"];

					long userJobId = 0;
					long.TryParse("" + data["user_job_id"], out userJobId);
					long jobId = 0;
					long.TryParse("" + data["id"], out jobId);
					string jobName = "" + data["name"];
					string jobImageUrl = "" + data["image_url"];
					string sceneName = "" + data["scene_name"];
					string localeName = "" + data["local_name"];
					string localeDescriptionShort = "" + data["local_short_description"];
					bossDescription = "" + data["local_boss_description"];
					string localeDescription = "" + data["local_description"];
					int maxSalary = 0;
					int.TryParse("" + data["max_salary"], out maxSalary);
					int salaryPerItem = 0;
					int.TryParse("" + data["salary_per_item"], out salaryPerItem);
					int minSuccessSalary = 0;
					int.TryParse("" + data["min_success_salary"], out minSuccessSalary);
					int.TryParse("" + data["energy"], out energyCost);
					energyCostWithFactor = energyCost * weatherEnergyFactor;
					energyCostText.text = "" + (int) Mathf.Round(energyCostWithFactor);
					int jobLevel = 0;
					int.TryParse("" + data["job_level"], out jobLevel);

					Job = new Job() {
						JobId = jobId,
						UserJobId = userJobId,
						JobName = jobName,
						SceneName = sceneName,
						LocalName = localeName,
						DescriptionShort = localeDescriptionShort,
						DescriptionBoss = bossDescription,
						Description = localeDescription,
						MaxSalary = maxSalary,
						SalaryPerItem = salaryPerItem,
						MinSuccessSalary = minSuccessSalary,
						Energy = energyCost,
						JobLevel = jobLevel
					};

					render(Job);
				}
			}, false
		);
	}

	private void render (Job job) {
		JobName.text = job.getName();
		MaxSalaryText.text = "" + job.MaxSalary;

		energyCost = job.Energy;
		// The cost is rounded only for display, and Mathf.Round sends .5 to the even number. For
		// example, 7 × 1.5 = 10.5 shows as 10.
		energyCostWithFactor = energyCost * weatherEnergyFactor;
		energyCostText.text = "" + (int) Mathf.Round(energyCostWithFactor);

		if (job.SceneName.Equals("Question")) {
			JobTypeImage.sprite = QuizSprite;
			JobTypeText.text = ScriptLocalization.Get("Pre job/PRE_JOB_TYPE_QUIZ");
		} else {
			JobTypeImage.sprite = GameSprite;
			JobTypeText.text = ScriptLocalization.Get("Pre job/PRE_JOB_TYPE_GAME");
		}

		// bossDescription must be set before loadDynamicBackpackItems, which uses it as the
		// description when energy is enough.
		bossDescription = job.DescriptionBoss;
		loadDynamicBackpackItems();

		Toplist.LoadFromCache = false;
		Toplist.JobId = job.JobId;
		Toplist.SetJobLevel(job.JobLevel);
		
		contentObject.SetActive(true);
		StartCoroutine(slowLoadToplist());
	}
	
	private IEnumerator slowLoadToplist () {
		yield return Yielders.Get(1f);
		Toplist.AllowLoad = true;
	}

	private void loadDynamicBackpackItems () {	
		StartButton.SetActive(false);
		EnergyUpgradeButton.gameObject.SetActive(false);
		
		// This compares the unrounded cost. For example, a cost of 10.4 shows as 10, yet 10 energy
		// still counts as too little.
		if (energyCostWithFactor > CurrencyManager.Energy) {
			if (CurrencyManager.EnergyItems > 0) {
				description = ScriptLocalization.Get("Pre job/PRE_JOB_NO_ENERGY_HAS_ITEM");
			} else {
				description = ScriptLocalization.Get("Pre job/PRE_JOB_NO_ENERGY_TEXT");
			}
			
			EnergyUpgradeButton.gameObject.SetActive(true);
			EnergyUpgradeButton.SetCurrentEnergyItem();
		} else {
			if (!String.IsNullOrEmpty(bossDescription)) {
				description = bossDescription;
			} else {
				description = ScriptLocalization.Get("Pre job/PRE_JOB_DEFAULT_DESCRIPTION");
			}
			
			StartButton.SetActive(true);
		}
		
		JobDescription.text = description;
	}

	public void RefreshPopup () {
		Dictionary<string, string> resultBundle = ParameterPassing.GetResultBundle();

		if (resultBundle != null) {
			if (resultBundle.ContainsKey("item_bought") ||
				resultBundle.ContainsKey("item_consumed")) {
				int val = 0;
				int val2 = 0;
				if (resultBundle.ContainsKey("item_bought")) {
					int.TryParse(resultBundle["item_bought"], out val);
				}
				if (resultBundle.ContainsKey("item_consumed")) {
					int.TryParse(resultBundle["item_consumed"], out val2);
				}

				if (val == 1 || val2 == 1) {
					StartCoroutine(waitForCurrencyManager());
				}
			}
		}
	}

	private IEnumerator waitForCurrencyManager() {
        // Checks every 0.25s so the energy check uses the refreshed currency values.
        while (CurrencyManager.Loading) {
			yield return Yielders.Get(0.25f);
		}

		loadDynamicBackpackItems();
	}

	private void Update() {
		// The check runs every 60th frame, and only when the factor has changed. The buttons are
		// rebuilt only when the job becomes unaffordable. A change that makes it affordable again
		// updates just the text and symbols.
		if (Time.frameCount % 60 == 0 && weatherEnergyFactor != Player.WeatherEnergyFactor) {
			weatherEnergyFactor = Player.WeatherEnergyFactor;
			energyCostWithFactor = energyCost * weatherEnergyFactor;
			energyCostText.text = "" + (int) Mathf.Round(energyCostWithFactor);
			EnergySymbols.Refresh();

			if (energyCostWithFactor > CurrencyManager.Energy) {
				loadDynamicBackpackItems();
			}
		}
	}
}
