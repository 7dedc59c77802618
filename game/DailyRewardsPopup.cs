/*
 * Popup that shows the daily-reward calendar. Show stores the day count as the "days" parameter
 * and opens the popup. Start reads that parameter, posts to get_daily_rewards.php and parses the
 * reply's "data" list into rewards keyed by day. A missing reply, a reply without "data", an empty
 * list, or a Days value beyond the last reward day makes the popup destroy itself. Otherwise every
 * tile receives its reward, and the title depends on whether Days is 1. Closing reports the static
 * Reward as an "only_show_cash" result.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class DailyRewardsPopup : MonoBehaviour
{
    public GameObject Content;
    public TextMeshPro TitleText;
    public GameObject BottomText;

    private Dictionary<int, DailyReward> rewards;

    public int Days;

    public DailyRewardDayScript[] DayScripts;

    /// <summary>
    /// Static field written by the current day's tile in SetReward, so its value outlives a popup
    /// instance until it is overwritten.
    /// </summary>
    public static long Reward = 0;

    public static void Show(int days)
    {
        ParameterPassing.PutParameter("days", days + "");
        PopupsManager.Instance.ShowPopup("DailyRewardsPopup", true, true);
    }

    void Start()
    {
        // Load parameters
        Dictionary<string, string> popupArguments = ParameterPassing.GetParameterBundle();
        // The parameters are cleared right after reading, so they cannot reach the next popup that
        // reads the bundle.
        ParameterPassing.ClearParameters();

        if (popupArguments.ContainsKey("days"))
        {
            // If the value is missing or cannot be parsed, Days stays at 0.
            int.TryParse(popupArguments["days"], out Days);
        }

        Dictionary<string, string> postData = new Dictionary<string, string>();
        
        WwwManager.DoPost(WwwManager.API_URL + "get_daily_rewards.php", postData, delegate (string results)
        {
            if (results != null)
            {
                loadJson(results);
            }
            else
            {
                Destroy(gameObject);
            }
        });
    }

    public void Closing()
    {
        ParameterPassing.PutResult("only_show_cash", Reward + "");
    }

    void loadJson(string json)
    {
        rewards = new Dictionary<int, DailyReward>();

        IDictionary dataAsDict = (IDictionary)MiniJSON.Json.Deserialize(json);

        if (dataAsDict.Contains("data"))
        {
            IList listInfo = (IList)dataAsDict["data"];

            for (var tmpCounter = 0; tmpCounter < listInfo.Count; tmpCounter++)
            {
                IDictionary reward = (IDictionary)listInfo[tmpCounter];

                DailyReward r = new DailyReward();
                long.TryParse(reward["id"] + "", out r.Id);
                int.TryParse(reward["day"] + "", out r.Day);
                r.RewardAmount = reward["reward_amount"] + "";
                // Every day up to and including Days is marked as received.
                r.Received = r.Day <= Days;

                // Dictionary.Add throws if two entries share the same day.
                rewards.Add(r.Day, r);
            }
            // Last() takes the final entry in the dictionary's enumeration. With days 1 to 7 and
            // Days = 8, the popup is destroyed.
            if (rewards.Count > 0 && Days <= rewards.Last().Value.Day)
            {
                renderRewards();
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Debug.LogError("Invalid json.");
            Destroy(gameObject);
        }

    }

    void renderRewards()
    {
        foreach (DailyRewardDayScript d in DayScripts)
        {
            // Every tile's Day must be present as a key, otherwise the indexer throws
            // KeyNotFoundException.
            d.SetReward(rewards[d.Day]);
        }

        if (Days == 1)
        {
            TitleText.text = I2.Loc.ScriptLocalization.Get("Daily rewards/DAILY_REWARDS_TITLE_1");
        }
        else
        {
            TitleText.text = I2.Loc.ScriptLocalization.Get("Daily rewards/DAILY_REWARDS_TITLE_2");
        }

        Content.SetActive(true);
    }
}
