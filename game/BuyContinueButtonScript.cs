/*
 * Button component whose Clicked handler starts the purchase on the linked BuyContinueScript.
 */
using UnityEngine;

public class BuyContinueButtonScript : MonoBehaviour
{
    public BuyContinueScript BuyContinue;

    void Clicked()
    {
        BuyContinue.Buy();
    }
}
