/*
 * Passes a click on to the controller, which acts only when a next bag exists.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;

public class BackpackUpgradeButton : MonoBehaviour
{
    public BackpackUpgradeController ButtonController;

    private void Clicked()
    {
        ButtonController.UpgradeBackpack();
    }
}
