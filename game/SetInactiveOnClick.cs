/*
 * Deactivates the target object about 0.02 s after a click instead of inside the click handler
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetInactiveOnClick : MonoBehaviour {

    public GameObject objectToSetInactive;

    //For button
    public void Clicked()
    {
        StartCoroutine(closeDown());
    }

    IEnumerator closeDown()
    {
        yield return Yielders.Get(0.02f);
        objectToSetInactive.SetActive(false);
    }
}
