/*
 * Click handler that opens the buy-continue popup for the ended popup's job.
 */
using UnityEngine;

public class JobEndedBuyContinueButtonScript : MonoBehaviour {
    public JobEndedPopup JobEnded;

    private void Clicked() {
        BuyContinueScript.ShowBuyContinuePopup(JobEnded.JobId);
    }
}
