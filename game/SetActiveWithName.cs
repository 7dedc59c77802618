/*
 * Activates an object found by name. GameObject.Find only sees active objects, so when it fails
 * the inactive scene objects are searched.
 */
using UnityEngine;

public class SetActiveWithName : MonoBehaviour {

	public string ObjectToSetActive;
    public bool setThisButtonInactive;

	public void Clicked () {
        GameObject go = GameObject.Find(ObjectToSetActive);
        if (go == null)
        {
            go = FindInactiveByName(ObjectToSetActive);
        }
		go.SetActive(true);
        if (setThisButtonInactive)
        {
            gameObject.SetActive(false);
        }
	}

    private static GameObject FindInactiveByName(string targetName)
    {
        foreach (GameObject candidate in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            // The scene check drops prefabs and other assets, which FindObjectsOfTypeAll also
            // returns; the first match wins.
            if (candidate.name == targetName && candidate.scene.IsValid())
            {
                return candidate;
            }
        }
        return null;
    }
}
