/*
 * Holds the object at the world position it had when it was last enabled, undoing any parent
 * movement every frame.
 */
using UnityEngine;

public class KeepWorldPosition : MonoBehaviour {

    private Vector3 originalPosition;

    void OnEnable()
    {
        originalPosition = gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = new Vector3(originalPosition.x, originalPosition.y, originalPosition.z);
    }
}
