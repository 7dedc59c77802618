/*
 * Offers a weather-related shop item that flies onto the screen and then away to the
 * tourist-center pinpoint. LoadItem skips items the player already owns; otherwise it fetches the
 * item's info and image and calls showItem. showItem starts a fly-in coroutine and a fly-out
 * coroutine side by side. The hideItem flag, set by slowAutoHide, decides when the fly-out may
 * start. For sun, rain and snow, first-time players also get tutorial texts, and the
 * SEEN_SUGGESTED_ITEM pref records that the suggestion has been seen.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SuggestedWeatherItem : MonoBehaviour
{
    public GameObject ItemObject;
    public GameObject ItemHalo;
    public AsyncImageScript Image;
    public long ItemId;
    /// <summary>
    /// Read from the server reply and passed to the buy popup together with ItemId.
    /// </summary>
    private bool itemConsumable;
    /// <summary>
    /// Gate for doHideItem, which waits while this is false; showItem clears it for sun, rain and
    /// snow, and slowAutoHide sets it again three seconds later.
    /// </summary>
    private bool hideItem;

    /// <summary>
    /// Starts the item dormant: with no particles, no halo and a disabled collider, nothing
    /// sparkles or can be clicked until showItem runs.
    /// </summary>
    private void Awake()
    {
        // Disable particles
        GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x =>
        {
            ParticleSystem.EmissionModule emission = x.emission;
            emission.enabled = false;
        });

        // Disable item
        ItemHalo.SetActive(false);
        Image.GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// The owned-item checks leave ItemId at 0 without any request; showItem never runs then, so
    /// the collider disabled in Awake stays off.
    /// </summary>
    public void LoadItem(long id)
    {
        // If the client already own the item, don't load it!
        if (Player.weather == WeatherTypes.Rain && Player.HasRainItem)
        {
            // Set flag sow we don't need to check again.
            PlayerPrefs.SetInt("SEEN_SUGGESTED_ITEM", 1);
            ItemId = 0;
            return;
        }
        if (Player.weather == WeatherTypes.Sun && Player.HasSunItem)
        {
            // Set flag sow we don't need to check again.
            PlayerPrefs.SetInt("SEEN_SUGGESTED_ITEM", 1);
            ItemId = 0;
            return;
        }
        if (Player.weather == WeatherTypes.Snow && Player.HasSnowItem)
        {
            // Set flag sow we don't need to check again.
            PlayerPrefs.SetInt("SEEN_SUGGESTED_ITEM", 1);
            ItemId = 0;
            return;
        }


        // ItemId is stored before the request so the reply can be matched against it; if LoadItem
        // is called again meanwhile, the older reply no longer matches and is dropped.
        ItemId = id;
        Dictionary<string, string> query = new Dictionary<string, string>();
        query.Add("i", ItemId + string.Empty);
        WwwManager.DoPost(
            WwwManager.API_URL + "get_item_info.php",
            query,
            delegate (string results)
            {
                if (results != null)
                {
                    // Deserialize the json.
                    IDictionary jsonObject = MiniJSON.Json.Deserialize(results) as IDictionary;
                    if (jsonObject.Contains("success") && (bool)jsonObject["success"])
                    {
                        IDictionary dataObject = (IDictionary)jsonObject["data"];

                        // Concatenating with string.Empty turns a JSON number or string into text
                        // before parsing.
                        if (ItemId == Int64.Parse(dataObject["id"] + string.Empty))
                        {
                            // KEEP THIS!
                            this.itemConsumable = Int32.Parse(dataObject["consumable"] + string.Empty) == 1;

                            // Load image
                            Image.LoadImage(dataObject["image_url"] + string.Empty, delegate
                            {
                                // Checked again because the image may finish loading after another
                                // LoadItem call has changed ItemId.
                                if (ItemId == Int64.Parse(dataObject["id"] + string.Empty))
                                {
                                    showItem();
                                }

                            }, 1f);
                        }
                    }
                }
            },
            false
        );
    }

    public void ShowBuyItem()
    {
        BuyItemPopup.ShowBuyItemPopup(ItemId, itemConsumable);
    }

    private void showItem()
    {
        // Starts true, so for weather other than sun, rain and snow doHideItem flies the item away
        // as soon as its 6-second wait ends.
        hideItem = true;
        Image.GetComponent<BoxCollider2D>().enabled = true;
        gameObject.transform.GetComponentsInChildren<SwingingButton>().ToList().ForEach(x => x.enabled = true);
        gameObject.transform.GetComponentsInChildren<Animator>().ToList().ForEach(x => x.enabled = true);

        // Both start together: the fly-in begins after 1 second and the fly-away check after 6
        // seconds. With sun and the texts already seen, slowAutoHide sets hideItem at 3 s and the
        // item leaves at 6 s; with the texts, it leaves at 6 s or 3 s after they close, whichever
        // is later.
        StartCoroutine(doShowItem());
        StartCoroutine(doHideItem());

        // We only care about sun, rain and snow and the very first in the morning
        if (Player.weather == WeatherTypes.Sun || Player.weather == WeatherTypes.Rain || Player.weather == WeatherTypes.Snow)
        {
            this.hideItem = false;

            // Have we seen a suggested item?
            string showSuggestedItemPlayerPrefs = "SEEN_SUGGESTED_ITEM";
            // The texts show only while the flag is 0; LoadItem sets it when the item is owned,
            // and hideAnimation sets it after each fly-away.
            if (PlayerPrefs.GetInt(showSuggestedItemPlayerPrefs, 0) == 0)
            {
                IList suggestionTexts = new List<string>();
                if (Player.weather == WeatherTypes.Sun)
                {
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_SUN_1"));
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_SUN_2"));
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_SUN_3"));
                }
                else if (Player.weather == WeatherTypes.Rain)
                {
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_RAIN_1"));
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_RAIN_2"));
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_RAIN_3"));
                }
                else if (Player.weather == WeatherTypes.Snow)
                {
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_SNOW_1"));
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_SNOW_2"));
                    suggestionTexts.Add(ScriptLocalization.Get("Suggest items/SUGGEST_WEATHER_ITEM_SNOW_3"));
                }
                
                // Show tutorial text
                CityController.Instance.Tutorial.ShowTexts(showSuggestedItemPlayerPrefs + "_TEXT", suggestionTexts, delegate {

                    // Hide if player doesn't click in 3 seconds
                    StartCoroutine(this.slowAutoHide());
                });

            }
            else
            {
                // Hide if player doesn't click in 3 seconds
                StartCoroutine(this.slowAutoHide());
            }

        }

    }

    private IEnumerator slowAutoHide()
    {
        yield return Yielders.Get(3);
        hideItem = true;
    }

    /// <summary>
    /// Waits 1 second and lights the halo and particles. It then slides the local position from
    /// where it is to (3, -3) over 0.5 seconds, keeping z, and snaps to the end because the loop
    /// can stop short.
    /// </summary>
    private IEnumerator doShowItem()
    {
        yield return Yielders.Get(1);
        ItemHalo.SetActive(true);
        // Enable particles
        gameObject.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x =>
        {
            ParticleSystem.EmissionModule emission = x.emission;
            emission.enabled = true;
        });

        yield return null;
        float time = 0.5f;
        float animationStartTime = Time.time;
        Vector3 from = gameObject.transform.localPosition;
        Vector3 to = new Vector3(3f, -3f, from.z);
        while (Time.time < animationStartTime + time)
        {
            transform.localPosition = Vector3.Lerp(from, to, (Time.time - animationStartTime) / time);
            yield return null;
        }

        transform.localPosition = to;
        yield return null;
    }

    private IEnumerator doHideItem()
    {

        // This 6-second minimum keeps the item on screen even when hideItem is already true.
        yield return Yielders.Get(6f);

        while (!hideItem)
        {
            yield return null;
        }

        // Switched off before the flight so the item cannot be clicked on its way out.
        Image.GetComponent<BoxCollider2D>().enabled = false;

        StartCoroutine(this.hideAnimation());
    }

    private IEnumerator hideAnimation()
    {

        // The pinpoint is looked up before the components are disabled, so a missing pinpoint
        // fails before any visible change.
        var animationTarget = PinPointManager.Instance.GetPinpoint(PinPointTypes.TOURIST_CENTER).gameObject;

        // Disable animators and particles and buttons
        gameObject.transform.GetComponentsInChildren<SwingingButton>().ToList().ForEach(x =>
        {
            // Disabling the button and animators stops clicks and keeps animation from overriding
            // the scripted flight below.
            x.enabled = false;
        });
        gameObject.transform.GetComponentsInChildren<Animator>().ToList().ForEach(x =>
        {
            x.enabled = false;
        });
        // Disable particles
        gameObject.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x =>
        {
            ParticleSystem.EmissionModule emission = x.emission;
            emission.enabled = false;
        });

        // Pause
        yield return Yielders.Get(0.3f);

        yield return null;
        float startTime = Time.time;
        float animationTime = 1f;
        Vector3 startPosition = ItemObject.transform.position;
        float targetX = animationTarget.transform.position.x;
        float targetY = animationTarget.transform.position.y;
        Vector3 startScale = ItemObject.transform.localScale;
        // X moves linearly, but y is a lerp of a lerp, which works out to start + (target - start)
        // * t * t, so the path curves. At t = 0.5, x is halfway while y has covered a quarter.
        // Scale shrinks linearly to zero and z is pinned to the target's z.
        while (Time.time < startTime + animationTime)
        {
            float positionX = Mathf.Lerp(startPosition.x, targetX, (Time.time - startTime) / animationTime);
            float positionY = Mathf.Lerp(startPosition.y, Mathf.Lerp(startPosition.y, targetY, (Time.time - startTime) / animationTime), (Time.time - startTime) / animationTime);

            ItemObject.transform.position = new Vector3(positionX, positionY, animationTarget.transform.position.z);
            ItemObject.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, (Time.time - startTime) / animationTime);

            yield return null;

        }

        yield return null;
        // Snaps exactly onto the pinpoint, since the loop can end before t reaches 1.
        ItemObject.transform.position = animationTarget.transform.position;

        yield return null;

        // The pinpoint's parent jumps for about 1 second; the jumper is stopped, then removed 1
        // second later.
        var jumper = animationTarget.transform.parent.gameObject.AddComponent<TutorialHighlightJumper>();

        yield return Yielders.Get(1);
        jumper.StopJumping();

        // Marks the suggestion as seen so later showItem calls skip the tutorial texts.
        PlayerPrefs.SetInt("SEEN_SUGGESTED_ITEM", 1);

        yield return Yielders.Get(1);

        Destroy(jumper);

        StartCoroutine(slowDestroy(1f));
    }

    /// <summary>
    /// After the delay, resets the root to local (0, 0, 0.2) and the item to zero offset and unit
    /// scale. This undoes the fly-in and the shrink so a later showItem starts from the same place;
    /// the object itself is not destroyed.
    /// </summary>
    private IEnumerator slowDestroy(float delayToDestroy = 1f)
    {
        // Pause
        yield return Yielders.Get(delayToDestroy);       

        gameObject.transform.localPosition = new Vector3(0,0, 0.2f);
        gameObject.transform.localScale = Vector3.one;

        ItemObject.transform.localPosition = Vector3.zero;
        ItemObject.transform.localScale = Vector3.one;
    }
}
