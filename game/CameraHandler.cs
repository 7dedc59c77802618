/*
 * Holds three camera objects under one persistent root named "Cameras" and tweens them with
 * LeanTween. Awake first renames itself so that GameObject.Find can only return an older "Cameras"
 * object. It destroys that object and then takes the name, so the newest handler replaces the
 * previous one. Instance finds the handler for a given object, preferring a "Cameras" child of its
 * top-level ancestor. ResetZoom and ZoomToPoint move the chosen camera over 2 seconds with easing
 * and keep its z. For the orthographic cameras they also tween orthographicSize.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour {

	public GameObject PerspectiveCamera;
	public GameObject OrthographicCamera;
	public GameObject OrthographicTopCamera;

	// Use this for initialization
	public void Awake () {
		gameObject.name = "CamerasTemp";

		if(GameObject.Find("Cameras") != null){
			Destroy (GameObject.Find ("Cameras"));
		}
			
		gameObject.name = "Cameras";

		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// For a parented object this returns null when nothing is found. For an object with no parent
	/// it goes straight to the global Find and throws if no "Cameras" object exists.
	/// </summary>
	public static CameraHandler Instance(GameObject go)
	{
		if(go.transform.parent != null && go.transform.parent.transform != null)
		{
			var primeParent = go.transform;
			while(primeParent.parent != null)
			{
				primeParent = primeParent.parent;
			}

			// Transform.Find searches only the direct children of the root.
			if(primeParent.Find ("Cameras") != null)
			{
				return primeParent.Find ("Cameras").GetComponent<CameraHandler> ();
			}else{
				var instanceCam = GameObject.Find ("Cameras");
				if(instanceCam != null){
					return instanceCam.GetComponent<CameraHandler> ();
				}

				return null;
			}
		}
			
		return GameObject.Find ("Cameras").GetComponent<CameraHandler> ();
	}

	/// <summary>
	/// cameraType must be one of the three listed values, otherwise cam stays null and the next
	/// line throws.
	/// </summary>
	public void ResetZoom(CameraHandlerCameraType cameraType)
	{
		Camera cam = null;
		if(cameraType == CameraHandlerCameraType.OrthographicCamera)
		{
			cam = OrthographicCamera.GetComponent<Camera> ();
		}else if(cameraType == CameraHandlerCameraType.OrthographicTopCamera){
			cam = OrthographicTopCamera.GetComponent<Camera> ();
		}else if(cameraType == CameraHandlerCameraType.Perspective){
			cam = PerspectiveCamera.GetComponent<Camera> ();
		}
			
		// Sends the camera back to world x 0, y 0 and keeps its current depth.
		var point = new Vector3 (0.0f, 0.0f, cam.gameObject.transform.position.z);
		LeanTween.move (cam.gameObject, point, 2f).setEase(LeanTweenType.easeInOutSine);

		if(cameraType != CameraHandlerCameraType.Perspective)
		{
			// Tweens the orthographic size back to 5 over the same 2 seconds as the move.
			LeanTween.value (cam.gameObject, cam.orthographicSize, 5.0f, 2f).setEase (LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
				{
					cam.orthographicSize = val;
				});
		}
	}

	/// <summary>
	/// zoomScale is the target orthographicSize, so a smaller value shows less of the world. It is
	/// ignored for the perspective camera.
	/// </summary>
	public void ZoomToPoint(CameraHandlerCameraType cameraType, Vector3 worldPoint, float zoomScale)
	{
		Camera cam = null;
		if(cameraType == CameraHandlerCameraType.OrthographicCamera)
		{
			cam = OrthographicCamera.GetComponent<Camera> ();
		}else if(cameraType == CameraHandlerCameraType.OrthographicTopCamera){
			cam = OrthographicTopCamera.GetComponent<Camera> ();
		}else if(cameraType == CameraHandlerCameraType.Perspective){
			cam = PerspectiveCamera.GetComponent<Camera> ();
		}

		// worldPoint is a struct parameter, so changing z here does not touch the caller's vector.
		worldPoint.z = cam.gameObject.transform.position.z;
		LeanTween.move (cam.gameObject, worldPoint, 2f).setEase(LeanTweenType.easeInOutSine);

		if(cameraType != CameraHandlerCameraType.Perspective)
		{
			LeanTween.value (cam.gameObject, cam.orthographicSize, zoomScale, 2f).setEase (LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
				{
					cam.orthographicSize = val;
				});
		}
	}
}
