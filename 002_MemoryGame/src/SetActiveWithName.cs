using UnityEngine;

public class SetActiveWithName : MonoBehaviour {

	public string ObjectToSetActive;
    public bool setThisButtonInactive;

	public void Clicked () {
        // GameObject.Find only finds active objects, so an inactive target returns null.
        GameObject go = GameObject.Find(ObjectToSetActive);
		go.SetActive(true);
        if (setThisButtonInactive)
        {
            gameObject.SetActive(false);
        }
	}
}
