/*
 * Sets the x scale in Awake from the camera's visible width, RelativeWidth and the current x
 * scale, and sets the y scale to FixedHeight. Example: a 15-unit view, a 3-unit sprite,
 * RelativeWidth 0.5 and x scale 1 give x scale 2.5.
 */
using UnityEngine;

public class ResponsiveWidth : MonoBehaviour {

    public float FixedHeight;
    public float RelativeWidth;

	// Use this for initialization
	void Awake () {
        Camera cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        float cameraTotalWidth = cam.orthographicSize * cam.aspect * 2;
        float spriteTotalWidth = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;

        float scale = cameraTotalWidth / spriteTotalWidth;
        scale = scale * RelativeWidth * gameObject.transform.localScale.x;
         Debug.Log(cameraTotalWidth / spriteTotalWidth);
        gameObject.transform.localScale = new Vector3(scale, FixedHeight, gameObject.transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
