/*
 * Closes the item-choice panel. On a left click, it casts a 2D ray from the orthographic camera
 * held by the Cameras object's CameraHandler. If the ray hits this object's own collider, it
 * deactivates chooseItemsObject on the YatzyHandler controller.
 */
using UnityEngine;

public class YatzyCloseScore : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			CameraHandler orthCamera = GameObject.Find("Cameras").GetComponent<CameraHandler>();
			Camera orthographicCamera = orthCamera.OrthographicCamera.GetComponent<Camera>();
			Ray ray = orthographicCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform == transform)
			{
				mouseDown();
			}
		}
	}
	
	private void mouseDown()
	{
		GameObject handler = GameObject.Find("YatzyHandler");
		YatzyController handlerController = handler.GetComponent<YatzyController>();
		
		handlerController.chooseItemsObject.SetActive(false);
	}
}
