/*
 * Each frame sets z from the object's viewport height: y 0 gives -1.3, y 1 gives -1.21, and y 0.5
 * about -1.255. The camera is fetched once.
 */
using UnityEngine;
public class WalkingPersonPinpointContainer : MonoBehaviour 
{
	private Camera cam;

	private float zMin = -1.21f;
	private float zMax = -1.3f;
	public void Update ()
	{
		if (cam == null)
		{
			cam = CameraHandler.Instance (gameObject).OrthographicCamera.GetComponent<Camera> ();
		}

            var mousePoint = cam.WorldToViewportPoint (gameObject.transform.position);
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, Mathf.Lerp(zMax, zMin, mousePoint.y));
	}
}
