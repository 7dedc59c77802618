/*
 * Makes a TextMesh act as a letter button. On start it takes its own text as its letter, and on
 * each left click it casts a 2D ray through the orthographic camera. When the hit collider is this
 * object and the controller allows picking, the letter is checked once and colored green for a hit
 * or red for a miss. It then stays locked by isClicked until reset.
 */
using UnityEngine;

public class HangLetter : MonoBehaviour
{
	[HideInInspector]
	public string letter;
	
	[HideInInspector]
	public bool isClicked;

	public Camera cam;

	// Use this for initialization
	void Start ()
	{
		TextMesh t = (TextMesh)gameObject.GetComponent (typeof(TextMesh));
		letter = t.text;
		
		cam = GameObject.Find ("Cameras").GetComponent<CameraHandler> ().OrthographicCamera.GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Every letter runs this test on each click, and only the one whose collider the ray hits
		// reacts.
		if (Input.GetMouseButtonDown (0)) {
			Ray r = cam.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(r, Mathf.Infinity);
			if(hit.collider != null && hit.collider.transform == transform) {
				mouseDown();
			}
		}
	}
	
	public void reset ()
	{
		TextMesh t = (TextMesh)gameObject.GetComponent (typeof(TextMesh));
		t.color = new Color (1, 1, 1);
		isClicked = false;
	}
	
	private void mouseDown ()
	{
		GameObject handler = GameObject.Find ("HangHandler");
		HangController script = (HangController)handler.GetComponent (typeof(HangController));
		
		if (script.mayPickLetter && !isClicked) {
			TextMesh t = (TextMesh)gameObject.GetComponent (typeof(TextMesh));
			if (!script.checkLetterExists (letter)) {
				t.color = new Color (1, 0, 0);
			} else {
				t.color = new Color (0, 1, 0);
			} 
			isClicked = true;
		}
	}
	
	public void paintGreen() {
		TextMesh t = (TextMesh)gameObject.GetComponent (typeof(TextMesh));
		t.color = new Color (0, 1, 0);
		isClicked = true;
	}
	public void paintRed() {
		TextMesh t = (TextMesh)gameObject.GetComponent (typeof(TextMesh));
		t.color = new Color (1, 0, 0);
		isClicked = true;
	}
}
