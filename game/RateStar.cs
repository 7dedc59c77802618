/*
 * Forwards a click on this star to the rating controller with its own RateNumber.
 */
using UnityEngine;

public class RateStar : MonoBehaviour
{
    public RateButton RateButtonController;
    public int RateNumber;

    void Clicked()
    {
        RateButtonController.RateStarClicked(RateNumber);
    }
}
