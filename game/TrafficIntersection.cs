/*
 * Coordinates vehicles through an intersection trigger. The first vehicle into an idle
 * intersection becomes TurningCar. It sets BlockTraffic if it is turning and BlockTurningCars if
 * it is not. Later vehicles that meet an active block are told to wait and are queued. When
 * TurningCar leaves the trigger, RunTrafficQue clears both blocks and releases the first queued
 * vehicle, which becomes the new TurningCar and sets the block that matches its own turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficIntersection : MonoBehaviour {

    public bool FourWayIntersection = false;

    public bool BlockTraffic = false;
    public bool BlockTurningCars = false;

    public GameObject TurningCar = null;

    public IList<TrafficVehicleScript> WaitingCars = new List<TrafficVehicleScript>();

    public TrafficIntersection() { }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<TrafficVehicleScript>() != null)
        {
            TrafficVehicleScript vehicle = other.GetComponent<TrafficVehicleScript>();

            // A vehicle waits when all traffic is blocked, or when straight traffic holds the
            // junction and the vehicle is turning or the intersection is four-way.
            if (BlockTraffic || (BlockTurningCars && (vehicle.IsTurning || FourWayIntersection)))
            {
                // Check that it isn't the same turning card that's breaking
                // Check that there isn't already a wating car
                if(TurningCar != other.gameObject && !WaitingCars.Contains(vehicle))
                {
                    vehicle.WaitForTurningCar(this);
                    WaitingCars.Add(vehicle);
                }
            }

            // Only a vehicle entering an idle intersection claims it, and that vehicle was not
            // queued above because both flags were clear.
            if (!BlockTraffic && !BlockTurningCars)
            {
                if (vehicle.IsTurning)
                {
                    TurningCar = other.gameObject;
                    BlockTraffic = true;
                }
                else
                {
                    TurningCar = other.gameObject;
                    BlockTurningCars = true;
                }
            }
            else if (BlockTurningCars && !vehicle.IsTurning && !FourWayIntersection)
            {
                // There is a car turning car infront of this one that should be ignored
                TurningCar = other.gameObject;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Exits by any other vehicle are ignored, so the queue advances only on TurningCar's exit.
        if(other.gameObject == TurningCar)
        {
            RunTrafficQue();
        }
    }

    public void RunTrafficQue()
    {
        BlockTraffic = false;
        BlockTurningCars = false;
        TurningCar = null;

        if (WaitingCars.Count > 0)
        {
            // If there is 3 or more cars in que, then change the directives to get them moving
            if (WaitingCars.Count > 2)
            {
                // Only the head of the queue is released per call; the others wait for the new
                // TurningCar to exit.
                WaitingCars[0].StartWaitingCar(true);
            }
            else
            {
                WaitingCars[0].StartWaitingCar(false);
            }

            if (WaitingCars[0].IsTurning)
            {
                this.BlockTraffic = true;
            }
            else
            {
                this.BlockTurningCars = true;
            }

            TurningCar = WaitingCars[0].gameObject;

            // Removing the released vehicle lets it be queued again if it re-enters the trigger
            // later.
            WaitingCars.Remove(WaitingCars[0]);
        }
    }
}
