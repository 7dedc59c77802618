/*
 * Plays a one-shot fireworks show when the static Show flag has been set and Refresh is called.
 * The coroutine enables the collider and fades the background in. It then spawns NoOfFireworks
 * random prefab copies at random points in the middle 60% of the orthographic camera's view.
 * Finally it fades the background out and destroys the spawned copies.
 */
using UnityEngine;
using System.Collections;

public class CityFireworks : MonoBehaviour {

	public static CityFireworks Instance;

	public static bool Show;

	public AlphaScript Background;
	public int NoOfFireworks;

	public GameObject[] Fireworks;

	public AudioSource Sound1;
	public AudioSource Sound2;

	void Awake()
	{
		Instance = this;
	}

	public void Refresh()
	{
		// The flag is cleared before the coroutine starts, so a repeated Refresh runs the show
		// only once for each time Show is set.
		if(Show){
			Show = false;

			StartCoroutine (startFireworks ());
		}
	}

	IEnumerator startFireworks()
	{
		GetComponent<BoxCollider2D> ().enabled = true;
		Background.Animate (0.0f, 0.5f, 2.0f);

		yield return Yielders.Get (1.0f);

		Sound1.Play ();

		var cam = CameraHandler.Instance (gameObject).OrthographicCamera.GetComponent<Camera> ();
		// Viewport 0.2 to 0.8 marks the central area. The z of 10 is a distance from the camera,
		// and spawned copies use this object's own z instead.
		var BottomLeft = cam.ViewportToWorldPoint( new Vector3(0.2f, 0.2f, 10.0f));
		var TopRight = cam.ViewportToWorldPoint( new Vector3(0.8f, 0.8f, 10.0f));

		for(var i = 0; i < NoOfFireworks; i++){

			var fwInstance = Instantiate (Fireworks [Random.Range (0, Fireworks.Length)]);
			fwInstance.transform.parent = transform;
			fwInstance.transform.position = new Vector3 (Random.Range (BottomLeft.x, TopRight.x), Random.Range (BottomLeft.y, TopRight.y), transform.position.z);
			fwInstance.SetActive (true);

			yield return Yielders.Get (Random.Range (0.1f, 0.8f));
		}



		Background.Animate (0.5f, 0.0f, 2.0f);
		GetComponent<BoxCollider2D> ().enabled = false;

		yield return Yielders.Get (3.0f);


		// Remove all clones
		for(int i = 0; i < transform.childCount; i++){
			if(transform.GetChild(i).gameObject != Background.gameObject){
				Destroy (transform.GetChild (i).gameObject);
			}
		}
	}
}
