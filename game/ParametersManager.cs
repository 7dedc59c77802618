/*
 * Init creates a scene object carrying this component and records it as Instance. On Start or
 * Refresh, a coroutine reads the static result bundle and turns it into follow-up UI: job,
 * souvenir or robbery popups, reward displays, coin credits and achievement or currency refreshes.
 * Values a popup needs are copied into the parameter bundle before it opens. The results are then
 * cleared, and half a second later the city tutorial is refreshed unless an item was shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ParametersManager : MonoBehaviour
{
    public static ParametersManager Instance;

    public CityController City;

    /// <summary>
    /// Needs an active object named "SceneContainer"; otherwise Find returns null and reading its
    /// transform throws. Each call builds a new object and replaces Instance.
    /// </summary>
    public static ParametersManager Init(CityController city)
    {
        GameObject parentContainer = new GameObject();
        parentContainer.name = "ParametersManager";

        ParametersManager t = parentContainer.AddComponent<ParametersManager>();

        t.City = city;

        t.transform.parent = GameObject.Find("SceneContainer").transform;

        Instance = t;

        return t;
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(checkParameters());
    }

    public void Refresh()
    {
        StartCoroutine(checkParameters());
    }

    /// <summary>
    /// The bundle is read after waiting, so results put while an ad is loading are handled here
    /// too before they are cleared.
    /// </summary>
    IEnumerator checkParameters()
    {
        // Handling waits while an interstitial ad is loading, checking every 0.1 s, then waits one
        // more frame.
        while (BpInterstitialAd.AdLoading)
        {
            yield return Yielders.Get(0.1f);
        }

        yield return null;
        Dictionary<String, String> parameters = ParameterPassing.GetResultBundle();
        bool didReceiveItem = false;

        if (parameters != null)
        {

            // The first four checks are exclusive, in this order of priority: job result,
            // souvenir, plain cash, robbery.
            if (parameters.ContainsKey("user_job_id"))
            {
                // Parameters are cleared first so only these keys are passed on; earned_cash must
                // be present too, since a missing key throws KeyNotFoundException and ends the
                // coroutine before the results are cleared.
                ParameterPassing.ClearParameters();
                ParameterPassing.PutParameter("user_job_id", parameters["user_job_id"]);
                ParameterPassing.PutParameter("earned_cash", parameters["earned_cash"]);
                PopupsManager.Instance.ShowOverlayPre();
                // The overlay shows first, and the popup opens 0.8 s later.
                yield return Yielders.Get(0.8f);
                PopupsManager.Instance.ShowPopup("PostJobPopUpScene", true, true);
                yield return null;
            }
            else if (parameters.ContainsKey("souvenir_id"))
            {
                ParameterPassing.ClearParameters();
                ParameterPassing.PutParameter("souvenir_id", parameters["souvenir_id"]);
                ParameterPassing.PutParameter("earned_cash", parameters["earned_cash"]);
                if (parameters.ContainsKey("correct_answers"))
                {
                    ParameterPassing.PutParameter("correct_answers", parameters["correct_answers"]);
                }

                PopupsManager.Instance.ShowPopup("PostSouvenirPopUpScene", true, true);
                yield return null;
            }
            else if (parameters.ContainsKey("earned_cash"))
            {
                Int32 cash = 0;
                // Appending string.Empty turns null into an empty string, so TryParse just fails.
                // Example: "25" shows and credits 25 coins; "0" or "abc" does nothing.
                if(Int32.TryParse(parameters["earned_cash"]+string.Empty, out cash) && cash != 0)
                {
                    ReceivedItemScript.ReceivedItem(cash, ReceivedItemType.COINS);
                    CurrencyManager.AddCoins(cash);
                }
                ParameterPassing.ClearParameters();
                yield return null;
            }
            else if (parameters.ContainsKey("robbed"))
            {
                ParameterPassing.ClearParameters();
                Int32 robbed = 0;
                // Only a robbed value of 1 opens the popup. A COINS robbery passes an amount; any
                // other type passes the item name and image URL.
                if (Int32.TryParse(parameters["robbed"], out robbed))
                {
                    if (robbed == 1)
                    {
                        String type = parameters["robbed_type"];

                        ParameterPassing.PutParameter("robbed_type", type);

                        if (type.Equals("COINS"))
                        {
                            ParameterPassing.PutParameter("robbed_amount", parameters["robbed_amount"]);
                        }
                        else
                        {
                            ParameterPassing.PutParameter("robbed_item_name", parameters["robbed_item_name"]);
                            ParameterPassing.PutParameter("robbed_item_image_url", parameters["robbed_item_image_url"]);
                        }

                        PopupsManager.Instance.ShowPopup("RobbedPopup", true, true);
                    }
                }
            }
            // These display checks run whichever branch was taken above, so one bundle can trigger
            // several reward displays. didReceiveItem is set only for a nonzero item id, and it
            // holds back the tutorial at the end.
            if (parameters.ContainsKey("only_show_item"))
            {
                ParameterPassing.ClearParameters();
                Int32 item = 0;
                if(Int32.TryParse(parameters["only_show_item"]+string.Empty, out item) && item != 0)
                {
                    didReceiveItem = true;
                    ReceivedItemScript.ReceivedItem(item, ReceivedItemType.ITEM);
                }
                yield return null;
            }
            if (parameters.ContainsKey("only_show_cash"))
            {
                ParameterPassing.ClearParameters();
                Int32 cash = 0;
                if (Int32.TryParse(parameters["only_show_cash"]+string.Empty, out cash) && cash != 0)
                {
                    ReceivedItemScript.ReceivedItem(cash, ReceivedItemType.COINS);
                }
                yield return null;
            }
            if (parameters.ContainsKey("only_show_tickets"))
            {
                ParameterPassing.ClearParameters();
                Int32 tickets = 0;
                if (Int32.TryParse(parameters["only_show_tickets"]+string.Empty, out tickets) && tickets != 0)
                {
                    ReceivedItemScript.ReceivedItem(tickets, ReceivedItemType.TICKETS);
                }
                yield return null;
            }
            if (parameters.ContainsKey("location_unlocked") && parameters.ContainsKey("location_unlocked_id") && parameters.ContainsKey("location_unlocked_name"))
            {
                ParameterPassing.ClearParameters();
                // Parse is used here, so a missing stars key or a non-numeric value throws.
                // Example: stars "3" gives minimumStars 3.
                long loc = Int64.Parse(parameters["location_unlocked_id"] + string.Empty);
                Int32 minimumStars = Int32.Parse(parameters["location_unlocked_stars_required"] + string.Empty);
                string name = parameters["location_unlocked_name"] + string.Empty;
                ReceivedItemScript.ReceivedItem(loc, ReceivedItemType.LOCATION, false, name, minimumStars);
            }
            // The refresh flags only need the key to be present; their values are ignored.
            if (parameters.ContainsKey("refresh_achievements"))
            {
                AchievementsManager.Instance.RefreshAchievementStats();
            }
            if (parameters.ContainsKey("refresh_currency"))
            {
                CurrencyManager.Instance.Refresh(false);
            }
        }
        // The bundle is static, so clearing it stops the same results from being handled again on
        // the next Refresh or scene start.
        ParameterPassing.ClearResults();
        yield return new WaitForSeconds(0.5f);
        // Both the global CityController's tutorial and this manager's City tutorial are handled,
        // and both are skipped when an item display was shown.
        if (!didReceiveItem && CityController.Instance != null && CityController.Instance.Tutorial != null)
        {
            CityController.Instance.Tutorial.Refresh();
        }
        if (City != null && City.Tutorial != null && !didReceiveItem)
        {
            City.Tutorial.gameObject.SetActive(true);
        }
        yield return null;
    }
}
