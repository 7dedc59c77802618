/*
 * Stores the given start and end points in static fields shared by every caller, and
 * GetShortestPath returns null.
 */
using UnityEngine;
using MiniJSON;

public class Dijkstras {
	public static TransportationPoint startPoint;
	public static TransportationPoint endPoint;
	public static float shortestPathDistance;
	public static GameObject[] shortestPath;


	public static GameObject[] GetShortestPath(TransportationPoint startPoint, TransportationPoint endPoint) {
		Dijkstras.startPoint = startPoint;
		Dijkstras.endPoint = endPoint;

		return null;
	}
}
