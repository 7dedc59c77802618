/*
 * Rotates an energy dial to match a fill factor and animates between values. Rotation is static,
 * so a new instance's Awake starts at the last value set. When WaitForPopups is set, SetCapacity
 * holds the update until every popup has closed. It then maps the factor to an angle, shows a
 * weather effect if the fill dropped, updates the label and starts the rotation tween.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class EnergyProgressCircle : MonoBehaviour
{
	/// <summary>
	/// One-shot flag, reset to false by the next setCapacity run.
	/// </summary>
	public static bool WaitForPopups;
    public static float Rotation = -155;
	
	public static float startRotationX;
    public static float startTime;
	public static float endTime;
	
    public float animationTime = 0.5f;
    
	public float maxRotation = -10;
    public float minRotation = -155;
    public GameObject SunEffect;
    public GameObject RainEffect;
    public GameObject SnowEffect;

    public TextMeshPro Text;

    private bool waitingForPopups;

	// Use this for initialization
	void Awake()
	{
        // Set fill factor
        gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, gameObject.transform.rotation.y, Rotation);
	}
	
    public void SetCapacity(float fillFactor)
    {
        // Calls made while waiting for popups are dropped, not queued.
        if (!waitingForPopups)
        {
            StartCoroutine(setCapacity(fillFactor));
        }
    }

    private IEnumerator setCapacity(float fillFactor)
    {
        if (WaitForPopups && PopupsManager.Instance != null)
        {
            waitingForPopups = true;
            while (PopupsManager.Instance.Popups.Count > 0)
            {
                yield return null;
            }
        }

        waitingForPopups = false;
        WaitForPopups = false;

        // Set start
        startRotationX = Rotation;
        var prevRotation = Rotation;
        // Lerp clamps the factor to 0..1; with the default limits, 0.5 gives -155 + 0.5 * 145 =
        // -82.5.
        Rotation = Mathf.Lerp(minRotation, maxRotation, fillFactor);

        // A smaller angle means a lower fill; the effect shown depends on the current weather and
        // on the player lacking that weather's item.
        if (Rotation < prevRotation)
        {
            if (Player.weather == WeatherTypes.Sun && !Player.HasSunItem)
            {
                SunEffect.SetActive(true);
            }
            else if (Player.weather == WeatherTypes.Rain && !Player.HasRainItem)
            {
                RainEffect.SetActive(true);
            }
            else if (Player.weather == WeatherTypes.Snow && !Player.HasSnowItem)
            {
                SnowEffect.SetActive(true);
            }
        }

        if (Text != null)
        {
            if (!CurrencyManager.ShouldAnimate)
            {
                Text.text = CurrencyManager.Energy + " / " + CurrencyManager.MaxEnergy;
            }
            else
            {
                Text.text = CurrencyManager.Energy + " / " + CurrencyManager.MaxEnergy;
            }
        }

        StartCoroutine(animate());
    }

    private IEnumerator animate()
	{
        startTime = Time.time;
        endTime = Time.time + animationTime;
	    while (Time.time < endTime)
	    {
	        // Interpolates from the static start angle to the target over animationTime seconds;
	        // the final set below snaps to the exact target.
	        gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, gameObject.transform.rotation.y, Mathf.Lerp(startRotationX, Rotation, (Time.time - startTime) / animationTime));
	        yield return null;
	    }
		gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, gameObject.transform.rotation.y, Rotation);
		yield return null;
	}
}
