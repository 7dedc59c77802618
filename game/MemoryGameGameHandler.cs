/*
 * Runs a timed card game round. Awake reads the job settings from the passed parameter bundle.
 * Start sets up the intro and timer and clones three cards. StartGame runs a countdown before
 * starting the timer, and EndGame reports the collected cash as success or failure in a popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MemoryGame;

public class MemoryGameGameHandler : MonoBehaviour
    {
        #region Public Fields

        public CashCounterScript CashCounter;
        public MiniGameIntroduction IntroContainer;
        public AudioSource Audio_FlipCard;
        public AudioSource Audio_Success;
        public AudioSource Audio_Cash;
        public int RoundTime;
        public List<GameCard> cards;
        public List<Vector2> cardPositions;

        public string JobName;
        public string JobDescription;
        public long JobId;
        public long UserJobId;
        public int SalaryPerItem;
        public int MinSuccessSalary;
        public int JobLevel;

        #endregion

        #region Methods

		private void Awake()
		{
			var parameters = ParameterPassing.GetParameterBundle();
			// All five checked keys must exist; job_name and description are also read but are not
			// part of this check, and any failed TryParse leaves its field at 0.
			if (parameters != null 
			    && parameters.ContainsKey("job_id") 
			    && parameters.ContainsKey("user_job_id") 
			    && parameters.ContainsKey("salary_per_item") 
			    && parameters.ContainsKey("min_success_salary") 
			    && parameters.ContainsKey("job_level"))
			{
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

        private static GameCard MakeGameCardWithMotive(int MotiveIndex, Vector2 position)
        {
            // Uses whatever GameCard already exists in the scene as the template, so the scene
            // needs one; each clone is placed at the given position and given its motive index.
            UnityEngine.Object card =
                GameObject.FindObjectOfType<GameCard>();
            var newCard =
                Instantiate(card, position, Quaternion.identity) as GameCard;
            newCard.SetMotive(MotiveIndex);
            return newCard;
        }

        // Use this for initialization
        void Start()
        {
            IntroContainer.gameObject.SetActive(false);
            IntroContainer.SetIntroContainer(JobName, JobDescription, gameObject);
            // Parameters are cleared here, after Awake has already copied them into the fields.
            ParameterPassing.ClearParameters();

            if (CashCounter == null)
                CashCounter = GetComponent<CashCounterScript>();

            // Set the game timer
            CashCounter.GameTimer.SetTimer(gameObject, RoundTime);

            MakeGameCardWithMotive(1, new Vector2(-2, 2));
            MakeGameCardWithMotive(0, new Vector2(2, 2));
            MakeGameCardWithMotive(2, new Vector2(2, -2));
        }

        // Starts the game after a countdown
        public void StartGame()
        {
            IntroContainer.gameObject.SetActive(false);
            // Count down and start the game
	        CountdownScript.Start(3, gameObject.transform, () => { CashCounter.GameTimer.StartTimer(); });
        }

        public void EndGame()
        {
            var cash = CashCounter.GetCash();
            // Success means reaching at least MinSuccessSalary; with 50 required, 50 cash succeeds
            // and 49 fails.
            var success = cash >= MinSuccessSalary;
            JobEndedPopup.ShowPopup(
                gameObject,
                true,
                JobLevel, 
                JobId,
                UserJobId,
                cash,
                success);
        }

        public void PauseGame()
        {
            // Pausing ends the round at once rather than suspending it.
            EndGame();
        }

        #endregion
    }
