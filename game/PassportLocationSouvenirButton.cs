/*
 * On click, claims the souvenir, then removes the SwingingButton and Animator so the image stops
 * moving.
 */
using UnityEngine;

public class PassportLocationSouvenirButton : MonoBehaviour {
    public PassportLocationSouvenir Souvenir;

    void Clicked()
    {
        Souvenir.Claim();
        Destroy(gameObject.GetComponent<SwingingButton>());
        Destroy(gameObject.GetComponent<Animator>());
    }

}
