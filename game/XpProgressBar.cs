using UnityEngine;
using System.Collections;

public class XpProgressBar : MonoBehaviour
{
    // Number between 0 and 1
    public static float FillFactor;

    /// <summary>
    /// The empty bar is scaled slightly above 0 instead of exactly 0.
    /// </summary>
    private float emptyScaleX = 0.001f;
    private float fullScaleX = 2.17f;
	
	private float startScaleX;
    private float startTime;
	private float endTime;
	
    public float animationTime = 0.5f;
	
	// Use this for initialization
	void Awake()
	{
        // Set fill factor
        gameObject.transform.localScale = new Vector3(FillFactor, 1, 1);
	}
	
	// Adjust the bar to some number (should be between 0 and 1),
    // and like it should be a percent number of how full it should be
	public void SetCapacity(float fillFactor)
	{
        if (fillFactor > 1)
        {
            fillFactor = 1;
        }

        // Set start
        startScaleX = gameObject.transform.localScale.x;

        // Calculate Ending
		FillFactor = Mathf.Lerp(emptyScaleX, fullScaleX, fillFactor);

        // Set a timer and animate it
        StartCoroutine(animate());
	}

    private IEnumerator animate()
	{
        startTime = Time.time;
        endTime = Time.time + animationTime;
	    while (Time.time < endTime)
	    {
	        gameObject.transform.localScale = new Vector3(Mathf.Lerp(startScaleX, FillFactor, (Time.time - startTime) / animationTime), 1, 1);
	        yield return null;
	    }
		gameObject.transform.localScale = new Vector3(FillFactor, 1, 1);
		yield return null;
	}
}
