/*
 * One day tile of the daily-rewards popup, styled by comparing its own Day with the popup's Days.
 * The tile whose Day equals Days plays a staged animation and counts its amount up from zero. The
 * tile for the following day shows the tomorrow marker, and earlier tiles appear already ticked
 * without any animation. DailyRewardsPopup calls SetReward on each tile once the reward list has
 * arrived.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DailyRewardDayScript : MonoBehaviour
{
    public DailyRewardsPopup DailyRewardScript;
    public int Day;

    public GameObject InactiveDayBackground;
    public GameObject ActiveDayBackground;
    public GameObject ActiveReward;
    public GameObject ActiveTick;
    public GameObject ActiveTickParticles;
    public GameObject TomorrowContainer;

    public TextMeshPro DayText;
    public TextMeshPro AmountText;
    public TextMeshPro Amount2Text;

    void Start()
    {
        // Branch order matters. With Days = 3, tile 3 animates, tile 4 shows "tomorrow", tiles 1
        // and 2 are shown ticked, and tiles 5 and above keep their scene state. Equality is
        // handled first, so the inner Days > Day check is always true when it is reached.
        if (DailyRewardScript.Days == Day)
        {
            StartCoroutine(received());
        }
        else if (DailyRewardScript.Days == Day - 1)
        {
            TomorrowContainer.SetActive(true);
        }
        else if (DailyRewardScript.Days >= Day)
        {
            if (DailyRewardScript.Days > Day)
            {
                ActiveDayBackground.SetActive(true);
                ActiveDayBackground.GetComponent<AlphaScript>().alpha = 1.0f;
                ActiveDayBackground.GetComponent<AlphaScript>().Refresh();
                InactiveDayBackground.SetActive(false);
                Destroy(ActiveReward.GetComponent<Animator>());
                ActiveReward.SetActive(false);
                ActiveTick.SetActive(true);
            }
        }
        // The "[0]" placeholder in the localized label is replaced with the tile's day number.
        DayText.text = I2.Loc.ScriptLocalization.Get("Daily rewards/DAILY_REWARDS_DAY").Replace("[0]", Day + "");
    }

    /// <summary>
    /// Staged timeline from Start: the background fades at 1.0 s, the reward appears at 1.2 s, the
    /// tick at 2.0 s and the particles at 2.2 s.
    /// </summary>
    IEnumerator received()
    {
        yield return Yielders.Get(1.0f);
        ActiveDayBackground.SetActive(true);
        ActiveDayBackground.GetComponent<AlphaScript>().Animate(0.0f, 1.0f, 0.3f);
        InactiveDayBackground.GetComponent<AlphaScript>().Animate(1.0f, 0.0f, 0.3f);

        yield return Yielders.Get(0.2f);
        ActiveReward.SetActive(true);

        yield return Yielders.Get(0.8f);
        ActiveTick.SetActive(true);

        yield return Yielders.Get(0.2f);
        ActiveTickParticles.SetActive(true);
    }

    /// <summary>
    /// Tiles that have Amount2Text read RewardAmount as ';'-separated values, so "100;5" puts 100
    /// in AmountText and 5 in Amount2Text. Only the tile for the current day counts up and
    /// publishes its amount. long.Parse throws if an amount is not numeric.
    /// </summary>
    public void SetReward(DailyReward r)
    {
        if (Amount2Text != null)
        {
            string[] a = r.RewardAmount.Split(';');
            if (DailyRewardScript.Days == Day)
            {
                AmountText.text = "0";
                TextMeshProAnimator.Init(AmountText.gameObject, long.Parse(a[0]), 1.0f);
                // This static value is what DailyRewardsPopup.Closing later reports; only the
                // first amount is kept.
                DailyRewardsPopup.Reward = long.Parse(a[0]);
                ParameterPassing.PutResult("only_show_cash", a[0]);
            }
            else
            {
                AmountText.text = a[0];
            }
            if (a.Length > 1)
            {
                if (DailyRewardScript.Days == Day)
                {
                    Amount2Text.text = "0";
                    TextMeshProAnimator.Init(Amount2Text.gameObject, long.Parse(a[1]), 1.0f);
                }
                else
                {
                    Amount2Text.text = a[1];
                }
            }
        }
        else
        {
            // On a single-amount tile DailyRewardsPopup.Reward is not set, so Closing reports
            // whatever value it held before.
            if (DailyRewardScript.Days == Day)
            {
                AmountText.text = "0";
                TextMeshProAnimator.Init(AmountText.gameObject, long.Parse(r.RewardAmount), 1.0f);
                ParameterPassing.PutResult("only_show_cash", r.RewardAmount);
            }
            else
            {
                AmountText.text = r.RewardAmount;
            }
        }
    }




}
