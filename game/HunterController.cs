/*
 * Scores a timed job mini-game. Awake reads the job ids and the salary per item from the parameter
 * bundle, and Start sets the timer to MaxTime and begins play. Each hit adds the salary scaled by
 * the target's hit factor. PauseGame stops play, stores the earned cash and the user job id as
 * results, and loads the player's current city scene.
 */
using UnityEngine;

using System.Collections.Generic;

using ArabicSupport;
using P31RestKit;
using Prime31;

public class HunterController : MonoBehaviour
{
    public int SalaryPerItem;
    public int MaxTime;
    public bool IsPlaying;

    public GameTimerScript Timer;
	public CashCounterScript CashCounter;
    
    public long JobId;
    public long UserJobId;
    
    void Awake()
    {
        Dictionary<string, string> parameters = ParameterPassing.GetParameterBundle();
        
        // All three keys must be present, otherwise the fields keep their Inspector values.
        // TryParse leaves 0 in any field whose text doesn't parse.
        if (parameters != null && parameters.ContainsKey("job_id") && parameters.ContainsKey("user_job_id") && parameters.ContainsKey("salary_per_item"))
        {
            long.TryParse(parameters["job_id"], out JobId);
            long.TryParse(parameters["user_job_id"], out UserJobId);
            int.TryParse(parameters["salary_per_item"], out SalaryPerItem);
        }
        else
        {
            Debug.LogError("Parameters does not contain job_id or user_job_id");
        }
    }
    
    public void Start ()
    {
        Timer.SetTimer(gameObject, MaxTime);
        startGame();
    }
    
    public void PauseGame()
    {
        IsPlaying = false;
        endGame();
    }

    public void Hit(float hitFactor)
	{
		// Rounded to a whole amount: salary 10 with hit factor 1.26 gives 12.6, which becomes 13.
		CashCounter.AddCash((int)Mathf.Round(SalaryPerItem * hitFactor));;   
    }

    private void startGame()
    {
        Timer.StartTimer();
        IsPlaying = true;
    }
    
    private void endGame()
    {
		ParameterPassing.PutResult("earned_cash", this.CashCounter.GetCash() + "");
        ParameterPassing.PutResult("user_job_id", UserJobId + "");
        goBack();
    }
    
    private void goBack()
    {
        SceneLoadingScript.Load(Player.currentCitySceneName, false);
    }
}
