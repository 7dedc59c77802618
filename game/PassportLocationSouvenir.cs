/*
 * Shows one souvenir of a passport location and lets the player claim it. SetSouvenir reads the
 * souvenir's order number and the location's completed and claimed flags, and picks the sprites.
 * When the souvenir is completed, unclaimed, and no friend's passport is being viewed, it turns on
 * the glow and adds a SwingingButton. Claim marks the souvenir claimed locally, refreshes the star
 * ribbon and posts the claim. On a success reply with code 0 it runs the claim coroutine, which
 * ramps up the glow particles, fades in the gold sprite, then shows the completed mark and hides
 * the glow.
 */
using UnityEngine;
using TMPro;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System;

public class PassportLocationSouvenir : MonoBehaviour
{
    public PassportStarRibbon StarRibbon;
    public PassportLocationPage PassportLocation;
    public TextMeshPro SouvenirName;
    public GameObject SouvenirImageContainer;
    public SpriteRenderer SouvenirSprite;
    public SpriteRenderer SouvenirGoldSprite;
    public SpriteRenderer SouvenirGlowSprite;
    public GameObject SouvenirCompleted;
    public GameObject SouvenirGlow;

    public AudioSource ClaimSound;

    public bool Completed;
    public bool Claimed;

    /// <summary>
    /// Order number stored by SetSouvenir and sent as the "s" field when claiming.
    /// </summary>
    private int orderNo;

    public void SetSouvenir(IDictionary souvenir, IDictionary location)
    {
        orderNo = int.Parse(souvenir["order_number"] + "");

        // For order number 3 the keys are "souvenir_3" and "souvenir3_claimed", so only the
        // completed key has an underscore before the number. Both values must parse as integers,
        // and 1 means true.
        string completedKey = "souvenir_" + souvenir["order_number"];
        string claimedKey = "souvenir" + souvenir["order_number"] + "_claimed";

        Completed = int.Parse(location[completedKey] + "") == 1;
        Claimed = int.Parse(location[claimedKey] + "") == 1;

        SouvenirName.text = souvenir["name"] + "";

        // The last argument is true only when the souvenir is completed and either claimed or
        // viewed on a friend's passport (FriendId not empty). The gold sprite below always passes
        // true.
        SouvenirSprite.sprite =
            PassportLocation.Passport.GetSightSprite(
                PassportLocation.LocationId,
                int.Parse(souvenir["order_number"] + ""),
                Completed && (Claimed || !string.IsNullOrEmpty(PassportLocation.Passport.FriendId)));

        SouvenirGoldSprite.sprite =
            PassportLocation.Passport.GetSightSprite(
                PassportLocation.LocationId,
                int.Parse(souvenir["order_number"] + ""), true);

        SouvenirGlowSprite.sprite = SouvenirSprite.sprite;
        
        SouvenirCompleted.SetActive(Completed && (Claimed || !string.IsNullOrEmpty(PassportLocation.Passport.FriendId)));
        // This is the one case that gets the glow and a SwingingButton: completed, unclaimed, on
        // the player's own passport.
        if (Completed && !Claimed && string.IsNullOrEmpty(PassportLocation.Passport.FriendId))
        {
            SouvenirGlow.SetActive(true);
            SouvenirGlowSprite.gameObject.SetActive(true);

            SouvenirImageContainer.gameObject.AddComponent<SwingingButton>();
        }
    }

    public void Claim()
    {
        // Same condition as the glow in SetSouvenir. A repeated call does nothing, because Claimed
        // is set before the request is sent.
        if (Completed && !Claimed && string.IsNullOrEmpty(PassportLocation.Passport.FriendId))
        {
            // Set before the server answers, so it stays true even if the reply reports failure or
            // a nonzero code.
            Claimed = true;
            StarRibbon.Refresh();

            var data = new Dictionary<string, string>();
            data.Add("s", orderNo + "");
            data.Add("c", PassportLocation.LocationId + "");
       
            WwwManager.DoPost(WwwManager.API_URL + "claim_location_souvenir.php",
                data,
                (string results) =>
                {
                    IDictionary resultData = (IDictionary)Json.Deserialize(results);
                    if (resultData.Contains("success") && (bool)resultData["success"])
                    {
                        var code = int.Parse(resultData["code"] + "");
                        if (code == 0)
                        {
                            StartCoroutine(claim());
                            CurrencyManager.UnclaimedSouvenirs--;

                            // The server's ticket count is added to any "only_show_tickets" value
                            // already in the result bundle. For example, a pending 2 plus 3 from
                            // this claim stores "5".
                            int newTickets = int.Parse(resultData["data"] + "");
                            var oldParams = ParameterPassing.GetResultBundle();
							if(oldParams != null)
							{
	                            if (oldParams.ContainsKey("only_show_tickets"))
	                            {
	                                newTickets += int.Parse(oldParams["only_show_tickets"] + "");
	                            }
							}

                            ParameterPassing.PutResult("only_show_tickets", newTickets + "");

                            PlayerPrefs.SetInt("PASSPORT_SOUVENIR_CLAIM", 1);
                        }
                    }
                },
                false);
        }
    }

    /// <summary>
    /// Timeline: the particle rate tweens to ten times its value over 0.8 s and emission is then
    /// disabled. The sound plays at 0.35 s. At 0.5 s the gold sprite fades in over 0.5 s and the
    /// glow sprite animator gets "hide". The completed mark appears at 1.5 s, and the glow object
    /// turns off at 2.5 s.
    /// </summary>
    private IEnumerator claim()
    {
        // The emission module is a handle onto the particle system, so setting rate on this local
        // inside the tween still changes the live emission.
        var em = SouvenirGlow.GetComponent<ParticleSystem>().emission;
        var rate = em.rate.constant;

        LeanTween.value(gameObject, rate, rate * 10f, 0.8f).setEase(LeanTweenType.easeOutExpo).setOnUpdate((val) =>
        {
            em.rate = val;
        }).setOnComplete(() =>
        {
            em.enabled = false;
        });

        ClaimSound.PlayDelayed(0.35f);

        yield return Yielders.Get(0.5f);

        SouvenirGoldSprite.gameObject.SetActive(true);
        SouvenirGoldSprite.GetComponent<AlphaScript>().Animate(0f, 1f, 0.5f);
        SouvenirGlowSprite.GetComponent<Animator>().SetBool("hide", true);

        yield return Yielders.Get(1f);

        SouvenirCompleted.SetActive(true);

        yield return Yielders.Get(1f);

        SouvenirGlow.SetActive(false);

    }
}
