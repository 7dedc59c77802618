/*
 * Scales a daily-reward tile's tick whenever it is enabled. Ticks of earlier days jump straight to
 * full size, while the current day's tick grows in width from zero to full over 0.2 seconds. Later
 * days keep their scale unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardTick : MonoBehaviour
{
    public DailyRewardDayScript DayScript;

    void OnEnable()
    {
        if (DayScript.Day < DayScript.DailyRewardScript.Days)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (DayScript.Day == DayScript.DailyRewardScript.Days)
        {
            StartCoroutine(doAnimate());
        }
    }

    IEnumerator doAnimate()
    {
        float time = 0.2f;
        float animationStartTime = Time.time;
        Vector3 from = new Vector3(0, 1, 1);
        Vector3 to = new Vector3(1, 1, 1);

        // Inside the loop the Lerp fraction only runs from 0 up to just below 1; the assignment
        // after the loop guarantees the final scale is exact.
        while (Time.time < animationStartTime + time)
        {
            transform.localScale = Vector3.Lerp(from, to, (Time.time - animationStartTime) / time);
            yield return null;
        }
        transform.localScale = to;
        yield return null;
    }


}
