/*
 * On a Clicked message, sets the animator's close flag; if ShouldDestroy is set, it destroys that
 * animator's GameObject one second later, leaving time for the close animation.
 */
using UnityEngine;
using System.Collections;

public class ClickedSetPopupClose : MonoBehaviour {
    public Animator animatorObject;
    public bool ShouldDestroy;
    
	void Clicked() {
		animatorObject.SetBool ("close",true);
        if (ShouldDestroy) {
            StartCoroutine(slowDestroy());
        }
    }

    IEnumerator slowDestroy() {
        yield return Yielders.Get(1);
        Destroy(animatorObject.gameObject);
    }
    
}
