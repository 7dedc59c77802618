/*
 * A draggable piece of trash that the player sorts into recycling collectors. Update moves it
 * under the pointer while it is held, and trigger callbacks keep the nearest collector while it
 * overlaps one. Once it has been released with a collector set, CollectTrash scores it once and
 * schedules its removal, while Start's timer removes unsorted items unless they are held.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecycleTrash : MonoBehaviour {

	public string collectName = string.Empty;
	public float ScoreMultiplier = 1f;
	public bool MakeTriggerOnTouch = false;

	public RecycleCollector Collector;
	public RecycleController ControllerScript;

	bool isMouseDown = false;
	bool mouseHasBeenDown = false;
	bool collected = false;
	bool isDestroyed = false;

	Camera cam;
	float addOnTime = 0f;

	// Use this for initialization
	void Start () {
		cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		StartCoroutine(DestroyAfterTime(5f, true));
	}

	void Update()
	{
		if (isMouseDown)
		{
			// Dragging follows the first touch, or the mouse when there is no touch, and keeps the
			// item's own z, so it stays on its sorting plane.
			Vector3 mousePosition = cam.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
			Vector3 objectPosition = gameObject.transform.position;
			
			objectPosition.x = mousePosition.x;
			objectPosition.y = mousePosition.y;
			
			gameObject.transform.position = objectPosition;		    
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit2D rayCastHitInfo = Physics2D.GetRayIntersection(ray,Mathf.Infinity);
			
			if (rayCastHitInfo.collider != null && rayCastHitInfo.collider.transform == transform)
			{
				mouseDown();
			}
		}
		else if (isMouseDown && Input.GetMouseButtonUp(0))
		{
			mouseUp();
		}		
		
		// mouseHasBeenDown stays true after the first release, so an item dropped elsewhere is
		// still collected if it later overlaps a collector while not held.
		if(Collector != null && !isMouseDown && mouseHasBeenDown && !collected){
			collected = true;
			CollectTrash();
		}
	}
	
	void mouseDown(){
		AudioHandler.Instance.PlayGrabSound();
		
		if(MakeTriggerOnTouch){
			gameObject.GetComponent<Collider2D>().isTrigger = true;
			addOnTime = 3f;
		}
		
		isMouseDown = true;
	}
	
	void mouseUp(){
		isMouseDown = false;
		mouseHasBeenDown = true;
		Rigidbody2D rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
		rigidbody2D.velocity = new Vector2 (0,0);
	}

	void CollectTrash()
	{
		if (Collector != null) {
			SpriteRenderer renderer = Collector.GetComponent<SpriteRenderer>();

			// A matching name scores ScoreMultiplier, a collector named "trash" only makes the
			// item solid again, and any other collector costs cash.
			if(Collector.collectName == collectName){
				renderer.GetComponent<Renderer>().material.color = new Color(1.0F, 1.0F, 0F, 1.0F);
				ControllerScript.AddCash(ScoreMultiplier);
				AudioHandler.Instance.PlayCorrectSound();
			}
			else if(Collector.collectName == "trash"){
				gameObject.GetComponent<Collider2D>().isTrigger = false;
			}
			else{
				AudioHandler.Instance.PlayWrongSound();
				renderer.GetComponent<Renderer>().material.color = new Color(1.0F, 0.0F, 0F, 1.0F);
				ControllerScript.RemoveCash();
			}
			
			Collector.resetColor();
			renderer = GetComponent<SpriteRenderer>();
			// The item then fades to alpha 0.01 and loses its collider while it waits for removal;
			// isDestroyed stops trigger callbacks from picking a new collector.
			renderer.GetComponent<Renderer>().material.color = new Color(1.0F, 1.0F, 1.0F, 0.01F);
			gameObject.GetComponent<Collider2D>().enabled = false;
			
			StartCoroutine(DestroyAfterTime(0.75f, false));
			isDestroyed = true;
		}
	}
	
	public IEnumerator DestroyAfterTime(float timeWait, bool timeCanChange)
	{
		yield return Yielders.Get(timeWait);
		// addOnTime is read only after the first wait ends, so a grab during that wait adds 3
		// seconds; an item still held at the end is not removed by this coroutine.
		yield return Yielders.Get(addOnTime);

		if(!isMouseDown){
			Destroy(this.gameObject);
		}
	}			

	void  OnTriggerStay2D(Collider2D otherObj){
		if(otherObj.gameObject.tag.Equals("RecyclingHolders")){
			if( !isDestroyed && ControllerScript != null){
				// Any overlapping holder picks the nearest collector from the controller's whole
				// list, which need not be the holder being touched.
				Collector = FindClosestTarget(ControllerScript.collectors);
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D otherObj){
		if(Collector != null && otherObj.gameObject == Collector.gameObject){
			Collector = null;		
		}
	}

	/*  HANDLING DISTANCE CHECKS FOR CLOSEST COLLECTOR*/

	RecycleCollector FindClosestTarget(RecycleCollector[] collectorsList)
	{
		Vector3 position = transform.position;
		// Squared distances sort the same as real distances; an empty list gives null.
		return collectorsList.OrderBy(o => (o.transform.position - position).sqrMagnitude).FirstOrDefault();
	}

}
