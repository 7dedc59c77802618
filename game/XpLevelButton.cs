/*
 * Opens the level-up popup with the current backpack level passed as a parameter. Further clicks
 * are ignored for one second after each accepted click.
 */
using System.Collections;
using UnityEngine;

public class XpLevelButton : MonoBehaviour
    {
        bool clicked = false;

        private void Clicked()
        {
            if (!clicked)
            {
                // Set before the popup opens, so repeat clicks within that second do nothing.
                clicked = true;
                ParameterPassing.PutParameter("level", CurrencyManager.BackpackLevel + "");
                PopupsManager.Instance.ShowPopup("LevelUpPopup", gameObject.transform.position, true, true);
                StartCoroutine(slowAllowClick());
            }
        }

        private IEnumerator slowAllowClick()
        {
	        yield return Yielders.Get(1f);
            clicked = false;
        }
    }
