/*
 * Spawns targets for the hunting game. Once the controller reports play, a coroutine starts and
 * clones a random prefab from Birds every Interval seconds until play stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HunterAnimals : MonoBehaviour
{
	public HunterController Controller;
	public float Interval;
	public GameObject[] Birds;

    private bool generating;
    private Camera cam;
    private Vector3 left;

	void Start ()
    {
        cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        // World position of the viewport's bottom-left corner. Each spawn's local x is set one
        // unit left of it, at a random height between -3.5 and 3.5, drifting right at 0.3 to 2
        // units per second.
        left = cam.ViewportToWorldPoint(Vector3.zero);
	}

	void Update ()
    {
		if (!generating && Controller.IsPlaying)
        {
            // Set before starting, so Update doesn't launch a second generating coroutine.
            generating = true;
            StartCoroutine(generateAnimals());
		}
	}

    IEnumerator generateAnimals()
    {
        while (Controller.IsPlaying)
        {
            GameObject birdObj = Instantiate(Birds[Random.Range(0, Birds.Length)]);
            birdObj.transform.parent = gameObject.transform;
            birdObj.transform.localScale = Vector3.one;
            birdObj.transform.localPosition = new Vector3(left.x - 1, Random.Range(-3.5f, 3.5f), 0);
            birdObj.SetActive(true);

            birdObj.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(0.3f, 2.0f), Random.Range(-0.1f, 0.1f));

            yield return Yielders.Get(Interval);
        }
    }
}
