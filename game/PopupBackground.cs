/*
 * Closes the current popup through PopupsManager when its background is tapped, but only after
 * EnableCollider has turned the collider on and 0.4 s have passed, so taps right as the collider
 * comes on are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupBackground : MonoBehaviour
{
    bool disabled, allowClose;

    public void Clicked()
    {
        if (allowClose)
        {
            PopupsManager.Instance.ClosePopup();
        }
    }

    public void EnableCollider()
    {
        disabled = false;
        StartCoroutine(slowEnableCollider());
    }

    IEnumerator slowEnableCollider()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        yield return Yielders.Get(0.4f);
        allowClose = true;
    }

    public void DisableCollider()
    {
        disabled = true;
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
