/*
 * Click handler that ends the game through the linked ended popup.
 */
using UnityEngine;

public class JobEndedFinishButtonScript : MonoBehaviour {
    public JobEndedPopup JobEnded;

    private void Clicked() {
        JobEnded.EndGame();
    }
}
