/*
 * Scales a sprite evenly in Awake so it spans WidthPercent of the orthographic camera's visible
 * width. Example: size 5 and aspect 1.5 give a width of 15, so a 3-unit sprite at 50 percent gets
 * scale 2.5.
 */
using UnityEngine;

public class RelativeWidth : MonoBehaviour {

    public float WidthPercent;
	
	// Use this for initialization
	void Awake () {
        Camera cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        float cameraTotalWidth = cam.orthographicSize * cam.aspect * 2;
        float spriteTotalWidth = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;

        float scale = cameraTotalWidth / spriteTotalWidth;
        scale = scale * (WidthPercent / 100);
        gameObject.transform.localScale = new Vector3(scale, scale, gameObject.transform.localScale.z);
	}
}
