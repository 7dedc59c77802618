/*
 * Button component whose start, update and click methods all have empty bodies.
 */
using UnityEngine;

public class SightTourButton : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }

    public void Clicked()
    {
        
    }
}
