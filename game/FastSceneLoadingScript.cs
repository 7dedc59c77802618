/*
 * Runs the quick scene transition. Load resets the shared flags, quiets the audio and spawns the
 * loader prefab, which survives the scene switch. When the show animation finishes, the animator
 * relay calls Shown, which starts the switch to LoadingScene only once. LoadingSceneScript then
 * finishes loading the target scene and calls Hide, which plays the hide animation and destroys
 * the loader.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FastSceneLoadingScript : MonoBehaviour
{
  //Scene to load from Main Menu
  public string SceneToLoad;
  
  public Animator[] Animators;
  
  public static FastSceneLoadingScript Instance = null;

  /// <summary>
  /// Static, so every loader instance shares it. Load clears it, and Shown checks it so that
  /// repeated animator events start only one load.
  /// </summary>
  public static bool IsShown = false;
  public static bool IsHiding = false;

  // Starts a scene loading animation
  public static void Load(string sceneName)
  {
    IsShown = false;
    IsHiding = false;

    //Stop countingsound
    AudioHandler.Instance.StopCountingSound(0f, 0f);
    
    //Fade out music volume
    AudioHandler.Instance.FadeOutVolume(2f);
    
    GameObject sceneLoader = Instantiate(Resources.Load("GlobalResources/Loading/FastSceneLoader") as GameObject);
    FastSceneLoadingScript script = sceneLoader.GetComponent<FastSceneLoadingScript>();
    script.SceneToLoad = sceneName;
  }
  
  void Awake()
  {
    Instance = this;
    // Without this, the loader would be destroyed when LoadingScene replaces the current scene,
    // and LoadingSceneScript could not call Hide on it through Instance.
    DontDestroyOnLoad(gameObject);
  }

  // Called by LoadingAnimation, when shown on stage
  public void Shown()
  {
    if (!IsShown)
    {
      IsShown = true;
      StartCoroutine(loadScene());
    }
  }

  //Start fading out window
  public void Hide()
  {
    StartCoroutine(slowHideAndDestroy());
  }

  //Fade out
  IEnumerator slowHideAndDestroy()
  {
    foreach(Animator animator in Animators)
    {
      animator.SetBool("hide", true);
    }
    IsHiding = true;
    yield return Yielders.Get(2f);
    IsHiding = false;
    Destroy(gameObject);
  }
  
  //Coroutine to load scene Asynchronously
  IEnumerator loadScene()
  {
    LoadingSceneScript.IsFast = true;
    LoadingSceneScript.SceneToLoad = SceneToLoad;
    
    AsyncOperation async = SceneManager.LoadSceneAsync("LoadingScene");
    async.allowSceneActivation = false;
    while (!async.isDone)
    {
      // Unity holds progress at 0.9 while activation is off, so the loop leaves here rather than
      // on isDone.
      if (async.progress >= 0.9f)
      {
        break;
      }
      yield return null;
    }
    async.allowSceneActivation = true;
    yield return async;
  }
}
