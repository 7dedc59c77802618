/*
 * Popup that sells a continue for a job in exchange for tickets. ShowBuyContinuePopup stores the
 * job id in ParameterPassing before opening the popup, Awake reads it back, and Start fetches the
 * ticket price from the server. The popup destroys itself whenever the id or the price cannot be
 * obtained. Buy spends the tickets and, on success, leaves a "purchased_continue" result for the
 * opener before closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BuyContinueScript : MonoBehaviour
{
    public long JobId;

    public TextMeshPro ContinuePriceText;

    public GameObject LoadingContainer;

    /// <summary>
    /// Parsed from the server reply in loadItem and spent by buyContinue; it stays 0 until the
    /// price loads.
    /// </summary>
    private int ticketsPrice;

    public static void ShowBuyContinuePopup(long jobId)
    {
        ParameterPassing.PutParameter("job_id", jobId + string.Empty);

        PopupsManager.Instance.ShowPopup("BuyContinuePopup", true, true);
    }

    void Awake()
    {
        Dictionary<string, string> paramBundle = ParameterPassing.GetParameterBundle();

        if (paramBundle != null && paramBundle.ContainsKey("job_id"))
        {
            // A missing or non-numeric id destroys the popup.
            if (!long.TryParse(paramBundle["job_id"], out JobId))
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        if (JobId > 0)
        {
            loadItem(false);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Keeps the loading overlay up until the price is parsed. Any failure, from a null reply to a
    /// non-numeric tickets value, destroys the popup instead of showing a price.
    /// </summary>
    void loadItem(bool isBackPack)
    {
        ShowLoading();

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("j", JobId + string.Empty);

        WwwManager.DoPost(WwwManager.API_URL + "get_continue_price.php", postData, results =>
        {
            if (results != null)
            {
                IDictionary dict = (IDictionary) MiniJSON.Json.Deserialize(results);

                if (dict.Contains("success"))
                {
                    bool success = (bool) dict["success"];

                    if (success)
                    {
                        IDictionary data = (IDictionary) dict["data"];

                        if (int.TryParse(data["tickets"] + string.Empty, out ticketsPrice))
                        {
                            ContinuePriceText.text = ticketsPrice + string.Empty;

                            // The price is shown right away, while the overlay closes half a
                            // second later.
                            StartCoroutine(slowHideLoading());
                        }
                        else
                        {
                            Destroy(this.gameObject);
                        }
                    }
                    else
                    {
                        Destroy(this.gameObject);
                    }
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        });
    }

    IEnumerator slowHideLoading()
    {
        yield return Yielders.Get(0.5f);
        
        HideLoading();
    }

    public void HideLoading()
    {
        // Closing goes through the Animator flag rather than deactivating the object, so
        // ShowLoading has to reactivate it and reset the flag.
        LoadingContainer.GetComponent<Animator>().SetBool("close", true);
    }

    public void ShowLoading()
    {
        LoadingContainer.SetActive(true);
        LoadingContainer.GetComponent<Animator>().SetBool("close", false);
    }

    public void Buy()
    {
        ShowLoading();

        StartCoroutine(buyContinue());
    }

    /// <summary>
    /// Waits half a second, then spends ticketsPrice through CurrencyManager. On success it posts
    /// the result and closes; on failure the popup stays open.
    /// </summary>
    IEnumerator buyContinue()
    {
        yield return Yielders.Get(0.5f);

        ShowLoading();

        // Charges the ticket price shown (a negative amount spends tickets).
        CurrencyManager.AddTickets(-ticketsPrice, true, success =>
        {
            if (success)
            {
                ParameterPassing.PutResult("purchased_continue", "1");

                GetComponent<Popup>().Close();
            }
        });
    }
}
