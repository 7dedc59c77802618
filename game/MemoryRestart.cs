/*
 * Starts fully transparent. When a left click's 2D ray hits this object's own collider, it stays
 * transparent and moves to a fixed y of -5.2.
 */
using UnityEngine;

public class MemoryRestart : MonoBehaviour {
	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,0f);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			var cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			var rayHit = Physics2D.GetRayIntersection(ray, float.PositiveInfinity);
			if (rayHit.collider != null)
			{
				// Only a hit on this exact transform counts; clicks on child or other colliders
				// are ignored.
				if (rayHit.collider.transform == transform)
				{
					mouseDown();
				}
			}
		}
	}
	
	// Mouse is down triggers this
	void mouseDown()
	{
		GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,0f);
		transform.position = new Vector3(transform.position.x, -5.2f, transform.position.z);
	}
}
