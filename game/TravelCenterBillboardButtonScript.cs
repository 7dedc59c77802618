/*
 * Handles a tab button press: it shows the tab's billboard and scales the button's parent up to
 * 1.3, while the other listed buttons that are not at scale 1 shrink back to 1. The static
 * IsAnimating flag is shared by all instances. Presses are ignored until the enlarge animation and
 * a further 0.3-second wait finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TravelCenterBillboardButtonScript : MonoBehaviour {

	public static bool IsAnimating = false;
	public TravelCenterBillboardsScript Billboards;
	public TravelCenterBillboardScript Billboard;
	public GameObject[] OtherButtons;

	/// <summary>
	/// Clears the shared static flag on scene start, so a value left over from an earlier scene
	/// cannot block clicks.
	/// </summary>
	void Start() {
		IsAnimating = false;
	}

	/// <summary>
	/// Called through SendMessage, e.g. by TravelCenter when it opens the flight tab.
	/// </summary>
	void Clicked() {
		if(IsAnimating) {
			return;
		}
		IsAnimating = true;

		foreach(GameObject button in OtherButtons) {
			if(button != this) {
				if(button.transform.localScale.x != 1) {
					StartCoroutine(toSmall(button));
				}
			}
		}

		Billboards.ShowBillboard(Billboard.gameObject);
		StartCoroutine(toLarge(this.gameObject.transform.parent.gameObject));
	}

	private IEnumerator toSmall(GameObject button) {
		float startTime = Time.time;
		float animationTime = 0.2f;
		
		Vector3 toScale = new Vector3(1f, 1f, 1f);
		
		while (Time.time < startTime + animationTime) {			
			button.transform.localScale = Vector3.Lerp(button.transform.localScale, toScale, (Time.time - startTime) / animationTime);
			
			yield return null;
		}
		
		button.transform.localScale = toScale;
	}

	private IEnumerator toLarge(GameObject button) {
		float startTime = Time.time;
		float animationTime = 0.2f;

		Vector3 toScale = new Vector3(1.3f, 1.3f, 1f);
		
		while (Time.time < startTime + animationTime) {			
			button.transform.localScale = Vector3.Lerp(button.transform.localScale, toScale, (Time.time - startTime) / animationTime);
			
			yield return null;
		}
		
		button.transform.localScale = toScale;

		yield return Yielders.Get(0.3f);
		IsAnimating = false;
	}
}
