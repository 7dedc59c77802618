/*
 * Opens and closes a two-flag language menu by sliding the flags in opposite directions, and
 * passes language choices on to Player.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class LanguageSettings : MonoBehaviour {

	public GameObject SwedishFlag;
	public GameObject EnglishFlag;

	private bool flagsOut;

	// Use this for initialization
	void Start () {
		
	}
	
	public void Clicked () {
		if(!flagsOut){
			StartCoroutine(MoveObject(SwedishFlag, 1f, 0.2f));
			StartCoroutine(MoveObject(EnglishFlag, -1f, 0.2f));
			flagsOut = true;
		}else{
			StartCoroutine(MoveObject(SwedishFlag, -1f, 0.2f));
			StartCoroutine(MoveObject(EnglishFlag, 1f, 0.2f));
			flagsOut = false;
		}
	}

	public void SetLanguage(string languageCode){
		//set language
		Player.setLanguage(languageCode);
	}

	/// <summary>
	/// Slides the flag along local x by moveDistance over overTime seconds, then snaps to the exact
	/// end position. Example: from x 0 with a distance of 1 and a time of 0.2, x is 0.5 at 0.1 s.
	/// </summary>
	IEnumerator MoveObject (GameObject flag, float moveDistance, float overTime) {
		float startTime = Time.time;
		Vector3 startPosition = flag.transform.localPosition;
		Vector3 endPosition = startPosition;
		endPosition.x = flag.transform.localPosition.x + moveDistance;
		
		while(Time.time < startTime + overTime)
		{
			flag.transform.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime)/overTime);
			yield return null;
		}
		
		flag.transform.localPosition = endPosition;
	}
}
