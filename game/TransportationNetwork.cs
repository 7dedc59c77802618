/*
 * Finds a route between two cities over the boat, train or bus point network. GenerateShortestPath
 * shows only the chosen network, looks up the start and end points by city id, and relaxes
 * distances outward from the start with recursive traversePoint calls. The path is then read from
 * the end point. Each point keeps its distance, visited flag and path-so-far on its own component,
 * and nothing here resets them between calls.
 */
using UnityEngine;
using MiniJSON;
using System.Linq;

public class TransportationNetwork : MonoBehaviour {
	public GameObject boatNodes;
	public GameObject trainNodes;
	public GameObject busNodes;

	public GameObject[] SelectedPath;
	public float Distance;
	public TransportationPoint startPoint;
	public TransportationPoint endPoint;


	public void GenerateShortestPath(long city1_id, long city2_id, GlobeTravelerTypes travelType) {
		TransportationPoint[] points = null;
		// Only Boat, Train and Bus have point groups. Any other type leaves points null and only
		// logs an error.
		if (travelType == GlobeTravelerTypes.Boat) {
			boatNodes.SetActive (true);
			trainNodes.SetActive (false);
			busNodes.SetActive (false);
			points = boatNodes.GetComponentsInChildren<TransportationPoint> ();
		}
		else if(travelType == GlobeTravelerTypes.Train) {
			trainNodes.SetActive (true);
			boatNodes.SetActive (false);
			busNodes.SetActive (false);
			points = trainNodes.GetComponentsInChildren<TransportationPoint> ();
		}
		else if(travelType == GlobeTravelerTypes.Bus) {
			busNodes.SetActive (true);
			boatNodes.SetActive (false);
			trainNodes.SetActive (false);
			points = busNodes.GetComponentsInChildren<TransportationPoint> ();
		}
		if(points == null) {
			Debug.LogError("No points for travel type...");
		} else {
			// FirstOrDefault gives null when no point has the id. traversePoint ignores a null
			// start, but the end point is used directly, so the destination city must exist in the
			// chosen network.
			startPoint = points.FirstOrDefault (x => x.cityId == city1_id);

			endPoint = points.FirstOrDefault (x => x.cityId == city2_id);
			traversePoint(startPoint);
			// The end point's list holds the points before it, so appending the end gives the full
			// path. For example, a route A to B to C gives C's list [A, B], and the path is [A, B,
			// C].
			endPoint.travelNodes.Add (endPoint.gameObject);
			SelectedPath = endPoint.travelNodes.ToArray ();
			Distance = endPoint.distance;
		}
	}
	private void traversePoint(TransportationPoint point) {
		if (point == null) {
			return;
		}

		// The visited flag stops a point from being expanded twice, unless a shorter route clears
		// it below.
		if (point.visited) {
			return;
		}

		point.visited = true;

		for (int i = 0; i <point.nodes.Length; i++) {
			if (point.nodes [i] == null) {
				continue;
			}

			// Each linked node must carry a TransportationPoint, because the position read below
			// has no null check.
			TransportationPoint tempPoint1 = point.nodes [i].GetComponent<TransportationPoint>();

			// The edge weight is an arc length on a sphere centered at the origin: 2π·r·angle/360,
			// where r is the current point's distance from the origin. For example, r = 10 and 90°
			// give about 15.71.
			Vector3 aim1 = point.transform.position - Vector3.zero;
			Vector3 aim2 = tempPoint1.transform.position - Vector3.zero;
			float angle = Vector3.Angle (aim1, aim2);
			float distToAdd = Mathf.PI * 2 * aim1.magnitude * (angle / 360f);

			// The start point is never rewritten, so its own distance and path stay as they were.
			if (tempPoint1 != startPoint) {
				// if a shorter distance, re-write distances as shortest path
				if (point.distance + distToAdd < tempPoint1.distance || tempPoint1.distance == 0) {
					tempPoint1.distance = point.distance + distToAdd;
					tempPoint1.travelNodes.Clear (); //we need to clear the points and then add them.

					// The neighbour's path becomes a copy of this point's path followed by this
					// point itself.
					foreach(var x in point.travelNodes) {
						tempPoint1.travelNodes.Add(x);
					} 
					tempPoint1.travelNodes.Add (point.gameObject);
					if (tempPoint1.visited) {
						//we've already visited this node so set it to unvisited so it can set going forward the next node it goes to.
						tempPoint1.visited = false;
					}
					traversePoint (tempPoint1);
				}
			}
		}

	}
}
