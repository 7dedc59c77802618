/*
 * Relays the animator's shown event to the linked fast loader.
 */
using UnityEngine;

public class FastSceneLoadingAnimatorScript : MonoBehaviour
{
  public FastSceneLoadingScript SceneLoading;
  
  //Called by animator
  public void Shown()
  {
    SceneLoading.Shown();
  }
}
