/*
 * Acts as one target spot. spawnObject adds a SpriteRenderer showing objectSprite and sets its
 * lifetime, and Update removes the renderer once that time runs out. A click whose 2D ray hits
 * this collider while something is spawned reports a hit to the WhackController on the object
 * named WhackHandler.
 */
using UnityEngine;

public class WhackArea : MonoBehaviour
{
	public Sprite objectSprite;
	public int xCoord;
	public int yCoord;
	public bool hasSpawn = false;
	private float timePassed;
	private float timeBeforeRemoval;
	
	void Start ()
	{
		
	}

	void Update ()
	{
		if (hasSpawn) {
			timePassed += Time.deltaTime;

			// timePassed resets on removal and whenever nothing is spawned, so each spawn gets its
			// full lifetime.
			if (timePassed >= timeBeforeRemoval) {
				removeObject (); 
				timePassed = 0;
			}
		} else
			timePassed = 0;

		if (Input.GetMouseButtonDown (0)) {
			
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D info = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if(info.collider != null && info.collider.transform == this.transform) {
				mouseDown();
			}
		}
	}

	private void mouseDown ()
	{
		GameObject whackControllerObj = GameObject.Find("WhackHandler");
		WhackController whackController = whackControllerObj.GetComponent<WhackController>();

		if (hasSpawn)
		{	
			// Removing the renderer component hides the object; spawnObject adds a new one next
			// time.
			Destroy (this.GetComponent<SpriteRenderer>());
			hasSpawn = false;
			whackController.spawnHit();
			this.GetComponent<AudioSource>().Play();
			timePassed = 0f;
		}
	}

	private void removeObject ()
	{
		Destroy (this.GetComponent<SpriteRenderer> ());
		hasSpawn = false;
	}

	public void spawnObject (float timeRemoval) 
	{
		if (!hasSpawn) {
			SpriteRenderer sprite = gameObject.AddComponent<SpriteRenderer> ();
			sprite.sprite = objectSprite;
			hasSpawn = true;
			timeBeforeRemoval = timeRemoval;
		}
	}
}
