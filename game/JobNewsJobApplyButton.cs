/*
 * Debounces the apply button: a click calls Apply on the popup, and further clicks are ignored for
 * 0.5 s; OnEnable clears the lock so a reopened popup accepts a click at once.
 */
using System.Collections;
using UnityEngine;

public class JobNewsJobApplyButton : MonoBehaviour
{
    public JobNewsJobPopup Job;
    private bool clicked = false;

    private void OnEnable()
    {
        clicked = false;
    }

    private void Clicked()
    {
        if (!clicked)
        {
            clicked = true;
            Job.Apply();
            StartCoroutine(allowClick());
        }
    }

    private IEnumerator allowClick()
    {
        yield return Yielders.Get(0.5f);
        clicked = false;
    }
}
