/*
 * After a one-second wait, clones a random prefab from objects every interval seconds and parents
 * it if a parent is set. It keeps going until the object is deactivated or destroyed.
 */
using UnityEngine;
using System.Collections;

public class RandomObjectInstantiator : MonoBehaviour {

    public GameObject parent;

    public GameObject[] objects;
	public int interval;
	
	// Use this for initialization
	void Start () {
		if(objects != null && objects.Length > 0){
			StartCoroutine(runner());
		}
	}
	
	IEnumerator runner(){
        yield return Yielders.Get(1f);

		while(true){
            int index = UnityEngine.Random.Range(0, objects.Length);
			GameObject go = objects[index];
			GameObject clone = (GameObject) Instantiate(go);
			// The clone's scale is saved and set again after parenting, because setting
			// transform.parent keeps the world scale and so changes the local scale under a scaled
			// parent.
			Vector3 realScale = clone.transform.localScale;
            if (parent != null)
            {
                clone.transform.parent = parent.transform;
            }
			clone.transform.localScale = realScale;
			yield return Yielders.Get(interval);
		}
	}
}
