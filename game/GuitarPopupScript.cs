/*
 * Runs the guitar popup: it shows the current and next guitar, a box filling toward the next free
 * claim, a countdown and the ticket count, and posts claims to the server. Start paints from the
 * cached GuitarPinpointScript level and fades in a random guitar clip, then RefreshPopup fetches
 * get_guitar.php and repaints from the response. Update counts claimTimeLeft down in real time
 * and, when it runs out, ready switches the box and buttons to the claimable state. Claim posts
 * claim_guitar.php and closes the popup on success; Upgrade opens the buy popup for the next
 * guitar item.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using ASPen.P31RestKit;
using MiniJSON;
using System.Globalization;
using System;
using System.Collections.Generic;

public class GuitarPopupScript : MonoBehaviour 
{
    public Sprite[] GuitarSprites;
    public Sprite[] BoxSprites;
    public SpriteRenderer GuitarImage;
    public SpriteRenderer GuitarBox;
    public SpriteRenderer NextGuitarImage;
    public GameObject UpgradeArrow;
    public GameObject UpgradeComplete;
    public GameObject ButtonsContainer;
    public GameObject ReadyButton;
    public GameObject WaitingButton;
    public GameObject UpgradeButton;
    public GameObject IntroOverlay;

    public TextMeshPro Countdown;
    public TextMeshPro TicketsText;

    /// <summary>
    /// Seconds until the next claim; set from the server response and reduced each frame by Update.
    /// </summary>
    public float claimTimeLeft;
    /// <summary>
    /// Starts true so a popup that never had time left doesn't run the ready sequence; Update
    /// clears it while counting.
    /// </summary>
    private bool countdownDone = true;

    public long nextItemId = 0;
    
    private float lastSeenTime;

    public AudioClip[] GuitarClips;
    public AudioSource GuitarSource;

    /// <summary>
    /// Fades the guitar audio to zero over half a second; the source stays enabled.
    /// </summary>
    void Closing()
    {
        LeanTween.value(gameObject, GuitarSource.volume, 0f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnUpdate(delegate(float val) 
        {
            GuitarSource.volume = val;      
        });
    }

    void Start()
    {
        PlayerPrefs.SetInt("SEEN_GUITAR", 1);
        if(GuitarPinpointScript.GuitarLevel > 0 && GuitarPinpointScript.GuitarLevel <= GuitarSprites.Length)
        {
            GuitarImage.sprite = GuitarSprites[GuitarPinpointScript.GuitarLevel - 1];
            // Below level 3 the next guitar and the upgrade arrow are shown; at level 3 or above
            // the current guitar is repeated, the complete marker shown and the upgrade button's
            // collider disabled so it can't be tapped.
            if(GuitarPinpointScript.GuitarLevel < 3)
            {
                NextGuitarImage.sprite = GuitarSprites[GuitarPinpointScript.GuitarLevel];
                UpgradeArrow.SetActive(true);
                UpgradeComplete.SetActive(false);
            }
            else
            {
                NextGuitarImage.sprite = GuitarSprites[GuitarPinpointScript.GuitarLevel - 1];
                UpgradeArrow.SetActive(false);
                UpgradeComplete.SetActive(true);
                UpgradeButton.GetComponent<Collider2D>().enabled = false;
            }
        }

        // A random clip starts at zero volume and fades to full over one second.
        GuitarSource.clip = GuitarClips[UnityEngine.Random.Range(0, GuitarClips.Length)];
        GuitarSource.volume = 0f;
        GuitarSource.enabled = true;
        LeanTween.value(gameObject, 0f, 1f, 1f).setEase(LeanTweenType.easeOutSine).setOnUpdate(delegate(float val)
        {
            GuitarSource.volume = val;      
        });

        RefreshPopup();

    }

    public void RefreshPopup()
    {
        StartCoroutine(doWWW());
    }

    IEnumerator doWWW()
    {
        // Waits one frame before sending the request.
        yield return null;

        WwwManager.DoPost(WwwManager.API_URL + "get_guitar.php", null, delegate(string results)
        { 
            if(results != null)
            {						
                // The response carries a success flag and a data object with guitar_level,
                // next_item_id, guitar_tickets, the claim timestamps and next_guitar_claim_left in
                // seconds.
                IDictionary dict = (IDictionary)Json.Deserialize(results);
                if(dict.Contains("success") && (bool)dict["success"])
                {
                    IDictionary data = (IDictionary)dict["data"];

                    int guitarLevel = 1;
                    // Levels outside 1..GuitarSprites.Length keep the images painted by Start.
                    if(int.TryParse(data["guitar_level"] + "", out guitarLevel) && guitarLevel >= 1 && guitarLevel <= GuitarSprites.Length)
                    { 
                        GuitarImage.sprite = GuitarSprites[guitarLevel - 1];
                        if(guitarLevel < 3)
                        {
                            NextGuitarImage.sprite = GuitarSprites[guitarLevel];
                            UpgradeArrow.SetActive(true);
                            UpgradeComplete.SetActive(false);
                        }
                        else
                        {   
                            NextGuitarImage.sprite = GuitarSprites[guitarLevel - 1];
                            UpgradeArrow.SetActive(false);
                            UpgradeComplete.SetActive(true);
                            UpgradeButton.GetComponent<Collider2D>().enabled = false;
                        }
                    }
                   
                    // TryParse writes 0 when the field doesn't parse, which makes Upgrade do
                    // nothing.
                    long.TryParse(data["next_item_id"] + "", out nextItemId);

                    TicketsText.text = data["guitar_tickets"] + "x";

                    long claimTimeRequired = 86400;
                    // TryParse replaces the 86400 default with 0 when it fails, so an unparseable
                    // value takes the ready-to-claim branch.
                    long.TryParse(data["next_guitar_claim_left"] + "", out claimTimeRequired);

                    if(claimTimeRequired <= 0)
                    {
                        GuitarBox.sprite = BoxSprites[2];
                        WaitingButton.SetActive(false);
                        ReadyButton.SetActive(true);
                    }
                    else
                    {
                        long lastGuitarStart = 0;
                        long.TryParse(data["last_guitar_start"] + "", out lastGuitarStart);

                        long nextGuitarClaim = 0;
                        long.TryParse(data["next_guitar_claim"] + "", out nextGuitarClaim);

                        // Parsed with the invariant culture so a decimal point reads the same on
                        // any device locale; this is the value Update counts down.
                        claimTimeLeft = float.Parse(data["next_guitar_claim_left"] + "", NumberStyles.Any, CultureInfo.InvariantCulture);

                        long totalTime = nextGuitarClaim - lastGuitarStart;
                        // Fill fraction of the wait: with last start 0, next claim 86400 and 43200
                        // s left, progress is 0.5 and the half-full box is shown; 0.1 or less
                        // shows the empty box.
                        float progress = 1 - (claimTimeLeft / totalTime);

                        if(progress <= 0.1f)
                            GuitarBox.sprite = BoxSprites[0];
                        else
                            GuitarBox.sprite = BoxSprites[1];

                        ReadyButton.SetActive(false);
                        WaitingButton.SetActive(true);
                    }
                    GuitarBox.GetComponent<AlphaScript>().Animate(0f, 1f, 0.5f);
                }
            }

            // The buttons and intro overlay are shown whatever the request returned, so the popup
            // stays usable after a failed fetch.
            ButtonsContainer.SetActive(true);
            if(IntroOverlay != null)
            {
                IntroOverlay.SetActive(true);
            }
        }, false);
    }

    void Update () 
    {
        if(claimTimeLeft > 0)
        {
            countdownDone = false;

            // Zero marks the first counting frame; after that the real time elapsed since the
            // previous frame is subtracted, unaffected by timeScale.
            if(lastSeenTime == 0)
                lastSeenTime = Time.realtimeSinceStartup;
            
            claimTimeLeft -= Time.realtimeSinceStartup - lastSeenTime;
            Countdown.text = getTimeLeftText();
            lastSeenTime = Time.realtimeSinceStartup;
        }
        else if(!countdownDone)
        {
            // Runs once when the countdown reaches zero after having counted.
            countdownDone = true;
            Countdown.text = "00:00:00";
            StartCoroutine(ready());
        }
    }

    IEnumerator ready()
    {
        // Closes the buttons, fades the box out, swaps in the full box while it is invisible and
        // fades it back, then shows Ready and reopens the buttons; the 0.6 s wait lets the 0.5 s
        // fade finish first.
        ButtonsContainer.GetComponent<Animator>().SetBool("close", true);
        GuitarBox.GetComponent<AlphaScript>().Animate(1f, 0f, 0.5f);
        yield return Yielders.Get(0.6f);
        GuitarBox.sprite = BoxSprites[2];
        GuitarBox.GetComponent<AlphaScript>().Animate(0f, 1f, 0.5f);
        yield return Yielders.Get(0.5f);
        ReadyButton.SetActive(true);
        WaitingButton.SetActive(false);
        ButtonsContainer.GetComponent<Animator>().SetBool("close", false);
    }

    string getTimeLeftText()
    {
        string separator = ":";
        if(claimTimeLeft <= 0)
        {
            return "00" + separator + "00" + separator + "00";
        }

        // Truncates to whole seconds and converts to ticks at 10,000,000 per second; 3725 s
        // formats as 01:02:05.
        TimeSpan span = new TimeSpan((long)claimTimeLeft * 1000 * 10000);
        
        string timeLeft = string.Empty;

        if(span.Hours < 10)
            timeLeft += "0" + span.Hours;
        else timeLeft += span.Hours;

        timeLeft += separator;

        if(span.Minutes < 10)
            timeLeft += "0" + span.Minutes;
        else timeLeft += span.Minutes;

        timeLeft += separator;

        if(span.Seconds < 10)
            timeLeft += "0" + span.Seconds;
        else timeLeft += span.Seconds;

        return timeLeft;
    }

    public void Upgrade()
    {
        // Does nothing until the server has supplied a positive next item id.
        if(nextItemId > 0)
        {
            BuyItemPopup.ShowBuyItemPopup(nextItemId, false, false, false);
        }
    }

    public void Claim() 
    {
        // The buttons close while the request runs; every outcome other than success with code 0
        // reopens them.
        ButtonsContainer.GetComponent<Animator>().SetBool("close", true);

        WwwManager.DoPost(WwwManager.API_URL + "claim_guitar.php", null, delegate(string results)
        {
            if(results != null)
            {						
                IDictionary dict = (IDictionary)Json.Deserialize(results);
                if(dict.Contains("success"))
                {
                    if((bool)dict["success"])
                    {
                        int code = int.Parse(dict["code"] + "");
                        if(code == 0)
                        {
                            IDictionary data = (IDictionary)dict["data"];
                            // A successful claim keeps the level, resets the pinpoint progress to
                            // 0 and passes the new ticket count on through ParameterPassing before
                            // closing the popup.
                            GuitarPinpointScript.SetValues(GuitarPinpointScript.GuitarLevel, 0f);
                            ParameterPassing.PutResult("only_show_tickets", data["guitar_tickets"] + string.Empty);
                            GetComponent<Popup>().Close();   
                        }
                        else ButtonsContainer.GetComponent<Animator>().SetBool("close", false);
                    }
                    else ButtonsContainer.GetComponent<Animator>().SetBool("close", false);
                }
                else ButtonsContainer.GetComponent<Animator>().SetBool("close", false);
            }
            else ButtonsContainer.GetComponent<Animator>().SetBool("close", false);          
        }, false);
    }
}
