/*
 * Scales the sprite on this object in Awake so its width spans the orthographic camera's view
 * exactly, using the same factor for height to keep its aspect ratio.
 */
using UnityEngine;

public class FixedWidth : MonoBehaviour 
{
	private Camera orthographicCamera;

	private void Awake () 
	{
		orthographicCamera = CameraHandler.Instance(this.gameObject).OrthographicCamera.GetComponent<Camera>();
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		
		float screenHeight = orthographicCamera.orthographicSize * 2.0f;
		Vector3 topLeft = orthographicCamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
		Vector3 topRight = orthographicCamera.ViewportToWorldPoint(new Vector3(1, 0, 0));
		float screenWidth = Vector3.Distance(topLeft, topRight);
		// For a view 10 units wide and a sprite 2 units wide, x and y scale become 5, while z is
		// kept.
		transform.localScale = new Vector3(screenWidth / renderer.sprite.bounds.size.x, screenWidth / renderer.sprite.bounds.size.x, transform.localScale.z);
	}
}
