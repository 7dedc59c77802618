/*
 * Handles the restore-purchases button: Clicked asks IAPManager to restore purchases and ignores
 * the result, while a coroutine spins the icon through one full turn over 0.4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RestorePurchasesSettings : MonoBehaviour {

    public GameObject RestoreIcon;

    public void Clicked()
    {
        IAPManager iapManager = IAPManager.Instance;
        StartCoroutine(RotateIcon(0.4f));
        iapManager.RestorePurchases(success =>
        {
        });
    }

    private IEnumerator RotateIcon(float duration)
    {
        // The Animator is switched off so it cannot drive the transform during the spin, then
        // switched back on afterwards.
        gameObject.GetComponent<Animator>().enabled = false;

        float startRotation = RestoreIcon.transform.eulerAngles.y;
        float endRotation = startRotation - 360.0f;

        float t = 0.0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            // Lerp clamps t/duration to 1, so overshooting on the last frame still stops at
            // endRotation; e.g. a start of 0 at the halfway point gives -180.
            float yRotation = Mathf.Lerp(startRotation, endRotation, t / duration) % 360.0f;

            RestoreIcon.transform.eulerAngles = new Vector3(RestoreIcon.transform.eulerAngles.x, RestoreIcon.transform.eulerAngles.y, yRotation);
            yield return null;
        }

        gameObject.GetComponent<Animator>().enabled = true;
    }
}
