/*
 * Opens the job newspaper popup inside the tourist center when tapped, then ignores further taps
 * for two seconds. Tutorial taps take the same path, but only while the object's 2D collider is
 * enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OpenJobNewsPopup : MonoBehaviour
{
    public string SceneToOpen;
    public GameObject BackgroundPrefab;

    bool allowClick = true;

    void Clicked()
    {
        if (allowClick)
        {
            allowClick = false;
            JobNewsController.ShowPopupInsideTouristCenter();
            StartCoroutine(slowAllow());
        }
    }

    void TutorialClicked()
    {
        if (GetComponent<Collider2D>().enabled && allowClick)
        {
            Clicked();
        }
    }

    IEnumerator slowAllow()
    {
        yield return Yielders.Get(2f);
        allowClick = true;
    }
}
