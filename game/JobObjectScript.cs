/*
 * Card that shows one job and lets the player apply for it. SetJob stores the job, fills its
 * title, description, energy cost and maximum salary, and switches the quiz or mini-game visuals
 * and tag by the job's scene name. Apply then posts the current city and that job's id to the
 * server. On a success reply it sets three unlock flags and loads the current city scene.
 */
using TMPro;
using UnityEngine;

public class JobObjectScript : MonoBehaviour
{
    public Sprite questionSprite;
    public Sprite miniGameSprite;

    public GameObject JobTitle;

    public GameObject JobImage;

    public GameObject QuestionText;
    public GameObject MiniGameText;

    public GameObject JobTypeQuizImage;
    public GameObject JobTypeMiniGameImage;
    public GameObject JobTypeQuizText;
    public GameObject JobTypeMiniGameText;

    public GameObject DescriptionText;

    public GameObject EnergyValueText;

    public GameObject MaxSalaryText;

    public Job job;

    public void SetJob(Job JobObject)
    {
        job = JobObject;

        JobTitle.GetComponent<TextMeshPro>().text = JobObject.getName();

        // Only a scene name of exactly Question counts as a quiz job; every other value takes the
        // mini-game branch and the GameJobs tag.
        if (job.SceneName.Equals("Question"))
        {
            QuestionText.SetActive(true);
            MiniGameText.SetActive(false);
            JobTypeQuizImage.SetActive(true);
            JobTypeMiniGameImage.SetActive(false);
            JobTypeQuizText.SetActive(true);
            JobTypeMiniGameText.SetActive(false);
            transform.gameObject.tag = "QuestionJobs";
        }
        else
        {
            QuestionText.SetActive(false);
            MiniGameText.SetActive(true);
            JobTypeQuizImage.SetActive(false);
            JobTypeMiniGameImage.SetActive(true);
            JobTypeQuizText.SetActive(false);
            JobTypeMiniGameText.SetActive(true);
            transform.gameObject.tag = "GameJobs";
        }

        // A null or empty short description leaves whatever text the label already holds.
        if (JobObject.DescriptionShort != null && JobObject.DescriptionShort != string.Empty)
        {
            DescriptionText.GetComponent<TextMeshPro>().text = JobObject.DescriptionShort;
        }

        // Energy is shown as a cost, so a value of 5 appears as -5.
        EnergyValueText.GetComponent<TextMeshPro>().text = "-" + JobObject.Energy;

        MaxSalaryText.GetComponent<TextMeshPro>().text = string.Empty + JobObject.MaxSalary;
    }

    public void Apply()
    {
        System.Collections.Generic.Dictionary<string, string> reqPost = new System.Collections.Generic.Dictionary<string, string>();
            
        // Post fields: c carries the city id and j the job id, both sent as strings.
        reqPost.Add("c", string.Empty + Player.currentCityId);
        reqPost.Add("j", string.Empty + job.JobId);

        WwwManager.DoPost(WwwManager.API_URL + "apply_to_job.php", reqPost, delegate (string results) {
            if (results != null)
            {
                var dict = MiniJSON.Json.Deserialize(results) as System.Collections.IDictionary;

                // A missing success key or a false value logs the reply and stops, so no unlock
                // flags are set and no scene is loaded.
                if (dict["success"] == null || !(bool)dict["success"])
                {
                    Debug.LogError("Failure in applyToJob: " + results);
                    return;
                }

                PlayerPrefs.SetInt("JOB_QUIZ_UNLOCKED", 1);
                PlayerPrefs.SetInt("JOB_GAME_UNLOCKED", 1);
                PlayerPrefs.SetInt("NEWSPAPER_UNLOCKED", 1);

                StartCoroutine(goToScene(Player.currentCitySceneName));

                return;
            }
         }, false);
    }

    private System.Collections.IEnumerator goToScene(string aLevelName)
    {
        Player.isLoadingNewSceneASync = true;
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(aLevelName);
        yield return async;
    }
}
