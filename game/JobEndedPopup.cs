/*
 * End-of-job popup for a game or a quiz. The static ShowPopup stores the outcome as string
 * parameters and asks the popup manager to open the popup. Awake reads those parameters back into
 * fields, and Start then picks the title and either the ended view or, for a failed game, a fail
 * diploma based on the level. RefreshPopup resumes the game when a continue was bought, and
 * EndGame passes the earnings back as results and loads the city scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class JobEndedPopup : MonoBehaviour {
    //Parameters
    public static GameObject GameController;
    public int JobLevel;
    public long JobId;
    public long UserJobId;
    public long Earned;
    public bool Success;
    public bool IsGame;

    public GameObject TitleGame;
    public GameObject TitleQuiz;

    public GameObject GameFailContainer;
    public GameObject EndedContainer;
    public SpriteRenderer FailGameDiploma;
    public Sprite FailDiploma1;
    public Sprite FailDiploma2;
    public Sprite FailDiploma3;

    public static void ShowPopup(GameObject gameController, bool isGame, int jobLevel, long jobId, long userJobId, long earned, bool success) {
        GameController = gameController;

        ParameterPassing.PutParameter("job_level", jobLevel + "");
        ParameterPassing.PutParameter("job_job_id", jobId + "");
        ParameterPassing.PutParameter("job_user_job_id", userJobId + "");
        ParameterPassing.PutParameter("job_earned", earned + "");
        // Booleans travel as "1" or "0", and Awake compares them against 1.
        ParameterPassing.PutParameter("job_success", (success) ? "1" : "0");
        ParameterPassing.PutParameter("job_is_game", (isGame) ? "1" : "0");

        PopupsManager.Instance.ShowPopup("JobEndedPopup", true, true);
    }

    private void Awake() {
        Dictionary<string, string> parameters = ParameterPassing.GetParameterBundle();
        // If any of these keys is absent, the fields keep their defaults. Success and IsGame then
        // stay false, so Start shows the quiz title with the ended view.
        if(!parameters.ContainsKey("job_level") || !parameters.ContainsKey("job_job_id") || !parameters.ContainsKey("job_user_job_id") ||
            !parameters.ContainsKey("job_earned") || !parameters.ContainsKey("job_success")) {
            Debug.LogError("Missing parameters, fix plz...");
            return;
        }

        int.TryParse(parameters["job_level"], out JobLevel);
        long.TryParse(parameters["job_job_id"], out JobId);
        long.TryParse(parameters["job_user_job_id"], out UserJobId);
        long.TryParse(parameters["job_earned"], out Earned);
        Success = int.Parse(parameters["job_success"]) == 1;
        IsGame = int.Parse(parameters["job_is_game"]) == 1;
    }

    void Start () {
        if(IsGame) {
            TitleGame.SetActive(true);
        } else {
            TitleQuiz.SetActive(true);
        }

        if(Success) {
            EndedContainer.SetActive(true);
        } else if(IsGame) {
            // Levels 3 and 2 get their own diploma. Any other level, including 0 from a failed
            // parse, falls back to the first one.
            if(JobLevel == 3) {
                FailGameDiploma.sprite = FailDiploma3;
            } else if(JobLevel == 2) {
                FailGameDiploma.sprite = FailDiploma2;
            } else {
                FailGameDiploma.sprite = FailDiploma1;
            }

            GameFailContainer.SetActive(true);
        } else {
            EndedContainer.SetActive(true);
        }
    }

    public void RefreshPopup() {
        Dictionary<string, string> result = ParameterPassing.GetResultBundle();
        // Only an explicit "1" counts. The controller is then sent ContinueGame with 10 and this
        // popup is destroyed; otherwise nothing happens.
        if(result.ContainsKey("purchased_continue") && result["purchased_continue"].Equals("1")) {
            GameController.SendMessage("ContinueGame", 10);
            Destroy(gameObject);
        }
    }

    public void EndGame() {
        ParameterPassing.PutResult("earned_cash", Earned + "");
        ParameterPassing.PutResult("user_job_id", UserJobId + "");

        SceneLoadingScript.Load(Player.currentCitySceneName);
    }
}
