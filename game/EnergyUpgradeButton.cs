/*
 * Passes a click on to the linked controller's energy upgrade.
 */
using UnityEngine;

public class EnergyUpgradeButton : MonoBehaviour 
{
	public EnergyUpgradeController ButtonController;

	private void Clicked ()
	{
		ButtonController.UpgradeEnergy();
	}
}
