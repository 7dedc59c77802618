/*
 * Scrolls the billboard strip toward a chosen billboard in two steps. First comes a 0.2-second,
 * 0.2-unit nudge whose sign depends on which side of the world origin the billboard lies. Then a
 * one-second move begins with a whoosh sound. Each step lerps from the current position with a
 * growing factor, so the motion eases out.
 */
using UnityEngine;
using System.Collections;

public class TravelCenterBillboardsScript : MonoBehaviour {
	
	public void ShowBillboard(GameObject billboard) {
		StartCoroutine(animateToBillboard(billboard));
	}
	
	private IEnumerator animateToBillboard(GameObject billboard) {
		var cam = CameraHandler.Instance(this.gameObject).OrthographicCamera.GetComponent<Camera>();
		
		Vector3 toPosition;

		var billboardPosition = billboard.transform.position;
		var billboardLocalPosition = billboard.transform.localPosition;
		// The billboard's local position is read in camera space. The second step's target x is
		// the negation of this x, with y and z unchanged.
		var cameraRelative = cam.transform.InverseTransformPoint(billboardLocalPosition);
		
		bool moveLeft = false;
		
		if(billboardPosition.x > 0) {
			moveLeft = true;
		}
		
		float startTime = Time.time;
		float animationTime = 0.2f;
		
		toPosition = this.gameObject.transform.position;
		
		toPosition = new Vector3(
			this.gameObject.transform.localPosition.x + (moveLeft ? 0.2f : -0.2f), 
			this.gameObject.transform.localPosition.y, 
			this.gameObject.transform.localPosition.z);
		
		while (Time.time < startTime + animationTime) {							
			this.gameObject.transform.localPosition = Vector3.Lerp(this.gameObject.transform.localPosition, toPosition, (Time.time - startTime) / animationTime);
			yield return null;
		}
		
		yield return null;
		
		startTime = Time.time;
		animationTime = 1f;
		
		toPosition = new Vector3(
			-cameraRelative.x, 
			this.gameObject.transform.localPosition.y, 
			this.gameObject.transform.localPosition.z);
		
		bool playedSvoosh = false;
		
		AudioHandler.Instance.PlaySvooshSound(1f, 0f);
		
		while (Time.time < startTime + animationTime) {
			var factor = (Time.time - startTime) / animationTime;
			if(!playedSvoosh && factor > 0.2f) {
				playedSvoosh = true;
			}
			
			this.gameObject.transform.localPosition = Vector3.Lerp(this.gameObject.transform.localPosition, toPosition, factor);
			yield return null;
		}
		
		yield return null;
	}
}
