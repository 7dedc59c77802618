/*
 * Holds empty Awake and Update hooks, so the component has no behavior.
 */
using UnityEngine;

public class SliceLine : MonoBehaviour {
    private void Awake()
    {
        
    }

    void Update () {
       
    }
}
