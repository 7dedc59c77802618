/*
 * Moves one vehicle sprite along a route made of the children of a route object, with child 0 as
 * the spawn point. StartVehicle places the vehicle and starts moveToPoint. For each later child,
 * moveToPoint picks a facing sprite, speed and easing, runs SmoothMove and waits for completedLean
 * before going on. Setting IsWaiting stops both coroutines. Because the index i is a field,
 * StartWaitingCar resumes toward the same target from wherever the vehicle stopped. Update sets z
 * every frame from the vehicle's viewport height. At the route's end, a vehicle that was the
 * turning car frees its intersection and runs the queue, then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TrafficVehicleScript : MonoBehaviour {

	public bool IsTrain;
	public bool KeepFirstSprite;
	public bool IsTurning;
	public bool IsWaiting;
	public string Direction;

	GameObject Route;

	public Sprite UpRight, DownRight, DownLeft, UpLeft;

	public void Update()
	{
		// Update the Z
		Camera cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		Vector3 checkPos = cam.WorldToViewportPoint(gameObject.transform.position);
		// Lerp clamps to [0,1], so off-screen vehicles get Zmin or Zmax. With the defaults, a
		// viewport y of 0.5 gives -0.0015.
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, Mathf.Lerp (Zmin, Zmax, checkPos.y));
	}

	public float Zmin = -0.002f, Zmax = -0.001f;
	public void StartVehicle(GameObject Route, float zMin, float zMax)
	{
		Zmin = zMin;
		Zmax = zMax;

		this.Route = Route;

		// Set the initial Z, then start
		var spawnLocation = Route.transform.GetChild (0).transform.position;
		Camera cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		Vector3 checkPos = cam.WorldToViewportPoint(spawnLocation);
		// Update recomputes z from Zmin and Zmax on every frame after this.
		spawnLocation.z = Mathf.Lerp (Zmin, -Zmax, checkPos.y);
		gameObject.transform.position = spawnLocation;

		StartCoroutine (moveToPoint ());
	}
	/// <summary>
	/// Starts at 1 because child 0 is the spawn point. As a field, it keeps its value across a
	/// pause and resume.
	/// </summary>
	int i = 1;

	IEnumerator moveToPoint(bool doubleSpeed = false)
	{
		// For ech child in the route, meander through each point
		for (; i < Route.transform.childCount; i++)
		{
			if(Route.transform.childCount > i)
			{
				IsTurning = Route.transform.GetChild(i).tag == "TrafficTurn"? true : false;

				// Direction is used in OnTriggerEnter2D to queue only vehicles heading the same
				// way.
				if(Route.transform.GetChild(i).position.x > transform.position.x){
					Direction = "Right";
				}else{
					Direction = "Left";
				}
			}

			Transform target = Route.transform.GetChild(i);

			// Set the correct Sprite
			if(!KeepFirstSprite || (KeepFirstSprite && i < 2))
			{
				// When the x or y values are equal, the chain falls through to UpRight.
				if(transform.position.y > target.position.y && transform.position.x > target.position.x)
				{
					GetComponent<SpriteRenderer>().sprite = DownLeft;
				}else if(transform.position.y < target.position.y && transform.position.x > target.position.x){
					GetComponent<SpriteRenderer>().sprite = UpLeft;
				}else if(transform.position.y > target.position.y && transform.position.x < target.position.x){
					GetComponent<SpriteRenderer>().sprite = DownRight;
				}else{
					GetComponent<SpriteRenderer>().sprite = UpRight;
				}
			}

			// Calculate Driving speed
			float distance = Vector2.Distance(new Vector2(gameObject.transform.position.x, gameObject.transform.position.y), new Vector2(target.position.x, target.position.y));
			// Dividing by the parent's x scale measures distance in the parent's local units, the
			// units SmoothMove uses. The vehicle must have a parent.
			distance = distance / transform.parent.lossyScale.x;

			// A distance of 0.8 gives 0.58 and a distance of 3 gives 0.7. Doubling applies only to
			// segments shorter than 4 and only to the first segment after resuming, because
			// doubleSpeed is cleared right after.
			float speed = distance < 1.0f ? 0.58f : 0.7f;
			speed = doubleSpeed && distance < 4.0f ? speed * 2.0f : speed;
			doubleSpeed = false;

			// SmoothMove treats only Linear differently. SmoothIn and SmoothInAndOut both ease
			// with SmoothStep.
			if(Route.transform.childCount == 2 && !IsTrain)
			{
				LeanType = RockyLeanType.Linear;
			}else if(i == Route.transform.childCount - 1 && !IsTrain){
				LeanType = RockyLeanType.SmoothIn;
			}else{
				LeanType = RockyLeanType.SmoothInAndOut;
			}

			completedLean = false;

			StartCoroutine (SmoothMove (gameObject.transform.localPosition, target.localPosition, speed));

			while(!completedLean)
			{
				yield return null;

				// Leaves i unchanged, so a resumed run heads for this target again.
				if(IsWaiting){
					yield break;
				}
			}

			if(IsWaiting){
				yield break;
			}

			if(Route.transform.childCount > i)
			{
				// After arriving at a child tagged TrainStop, the vehicle waits 2 s.
				if(Route.transform.GetChild(i).tag == "TrainStop")
				{
					yield return Yielders.Get(2.0f);
				}
			}
		}

		if(!IsWaiting && gameObject != null)
		{
			if(LastIntersection != null)
			{	
				LastIntersection.WaitingCars.Remove (this);
				// Only the intersection's turning car lifts the blocks and restarts the queue.
				if(LastIntersection.TurningCar == gameObject){
					LastIntersection.BlockTraffic = false;
					LastIntersection.BlockTurningCars = false;
					LastIntersection.RunTrafficQue ();
				}
			}

			Destroy (gameObject);
		}
	}

	// Start waiting for a new Route to be injected to it
	public void WaitForTurningCar(TrafficIntersection currentIntersection)
	{
		// The running moveToPoint and SmoothMove exit the next time they check this flag.
		IsWaiting = true;
		LastIntersection = currentIntersection;
	}

	// New Route has been added, start moving
	public void StartWaitingCar(bool doubleSpeed = false)
	{
		// This must be cleared before starting, since both coroutines quit as soon as they see it
		// set.
		IsWaiting = false;
		StartCoroutine (moveToPoint(doubleSpeed));
	}

	public bool completedLean;

	// If we detect a vehicle trying to turn coming towards us, then we wait
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.GetComponent<TrafficVehicleScript>() != null)
		{
			TrafficVehicleScript Script = other.GetComponent<TrafficVehicleScript>();

			// The Contains check keeps repeated trigger entries from adding the same vehicle twice
			// to the waiting list.
			if(Script.IsWaiting && Script.LastIntersection.TurningCar != gameObject && Direction == Script.Direction && !Script.LastIntersection.WaitingCars.Contains(this))
			{
				WaitForTurningCar (Script.LastIntersection);
				Script.LastIntersection.WaitingCars.Add (this);
			}
		}
	}

	bool smoothSpeed;

	RockyLeanType LeanType;

	public TrafficIntersection LastIntersection;

	IEnumerator SmoothMove(Vector3 a, Vector3 b, float speed)
	{
		// With speed 0.7, a segment length of 3.5 and a fixedDeltaTime of 0.02, step is 0.004,
		// which is about 250 fixed steps. A zero-length segment gives an infinite step, so the
		// loop runs once and then snaps to the target.
		float step = (speed / (a - b).magnitude) * Time.fixedDeltaTime;
		float t = 0;

		while(t <= 1.0f) {
			if(IsWaiting){ yield break; }
			t += step;

			float smoothStep = Mathf.SmoothStep(0.0f, 1.0f, t);

			if(LeanType == RockyLeanType.Linear)
			{
				gameObject.transform.localPosition = Vector3.Lerp(a, b, t);
			}else{
				gameObject.transform.localPosition = Vector3.Lerp(a, b, smoothStep);
			}

			yield return new WaitForFixedUpdate ();
		}

		// t can overshoot 1 on the last step, so the position is set exactly to b before
		// signalling moveToPoint.
		gameObject.transform.localPosition = b;
		completedLean = true;
	}

}
