/*
 * Makes its object clickable through the orthographic camera. On a click it shows the controller's
 * choose-items object, but only once at least one roll has been made.
 */
using UnityEngine;

public class YatzySetScore : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Input.GetMouseButtonDown(0)) {
            Camera cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D raycast = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
            if (raycast.collider != null && raycast.collider.transform == this.transform) {
                mouseDown();
            }
        }
	}
	
	private void mouseDown ()
	{
		GameObject obj = GameObject.Find ("YatzyHandler");
		YatzyController controller = obj.GetComponent<YatzyController> ();
		// 3 - countRolls < 3 is true exactly when countRolls is above 0; with 1 roll it reads 2 <
		// 3. With no rolls nothing opens.
		if (3 - controller.countRolls < 3) {
			controller.chooseItemsObject.SetActive (true);
		}
	}
}
