/*
 * Holds a list of coin objects and can switch off this object's Animator.
 */
using UnityEngine;

public class ReceivedCoinStack : MonoBehaviour {
    public GameObject[] CoinsList;

    public void DisableAnimation() {
        gameObject.GetComponent<Animator>().enabled = false;
    }
}
