/*
 * Debounces the call-again button: a click calls CallAgain on the job item, and further clicks are
 * ignored for 2 s.
 */
using System.Collections;
using UnityEngine;

public class JobNewsJobCallAgainButton : MonoBehaviour
{
    public JobNewsJobPrefab Job;
    public bool HasClicked = false;

    private void Clicked()
    {
        if (!HasClicked)
        {
            HasClicked = true;
            Job.CallAgain();
            StartCoroutine(EnableAfterWait());
        }
    }

    public IEnumerator EnableAfterWait()
    {
        yield return Yielders.Get(2f);
        HasClicked = false;
    }
}
