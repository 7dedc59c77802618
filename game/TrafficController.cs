/*
 * Spawns traffic in a loop. A coroutine instantiates a random vehicle prefab under
 * VehiclesContainer, scales it and starts it on the next route in turn within the Z range. It then
 * waits a random time, 2 to 3 seconds by default, before spawning again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficController : MonoBehaviour {

    public GameObject[] Vehicles;
    public GameObject[] Routes;

    public GameObject VehiclesContainer;

    public float TimeBetweenLowest = 2.0f;
    public float TimeBetweenHighest = 3.0f;
    public float VehiclesScaler = 1.0f;
    public float Zmin = -0.002f;
    public float Zmax = -0.001f;

    private int routeIndex = 0;

    public TrafficController() { }

	public void Start () {

        StartCoroutine(VechiclesLoop());
    }

    public IEnumerator VechiclesLoop()
    {
        int randomVehicle = Random.Range(0, Vehicles.Length);

        GameObject newVechicle = Instantiate(Vehicles[randomVehicle], VehiclesContainer.transform);
        // The vehicle is scaled by VehiclesScaler and by the container's world x scale; e.g. a
        // prefab scale of 1, a scaler of 1.0 and a container lossy x of 0.5 give 0.5.
        newVechicle.transform.localScale = newVechicle.transform.localScale * VehiclesScaler * VehiclesContainer.transform.lossyScale.x;

        newVechicle.GetComponent<TrafficVehicleScript>().StartVehicle(Routes[routeIndex], Zmin, Zmax);

        routeIndex++;
        // Routes are used in rotation: with 3 routes the index runs 0, 1, 2, 0.
        routeIndex = routeIndex < Routes.Length ? routeIndex : 0;

        float TimeBetweenVehicles = Random.Range(TimeBetweenLowest, TimeBetweenHighest);

        yield return Yielders.Get(TimeBetweenVehicles);
        // Each pass starts a fresh coroutine instead of looping, so spawning continues until the
        // object is disabled or destroyed.
        StartCoroutine(VechiclesLoop());
    }
}
