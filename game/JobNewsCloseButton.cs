/*
 * Closes the news popup through its controller and hides itself when clicked, but ignores clicks
 * for one second after Start.
 */
using System.Collections;
using UnityEngine;

public class JobNewsCloseButton : MonoBehaviour
{
    public JobNewsController Controller;
    private bool allowClick = false;

    private void Start()
    {
        StartCoroutine(allowClickSlow());
    }

    IEnumerator allowClickSlow()
    {
        yield return Yielders.Get(1f);
        allowClick = true;
    }

    void Clicked()
    {
        if (allowClick)
        {
            Controller.CloseFromPaper();
            gameObject.SetActive(false);
        }
    }
}
