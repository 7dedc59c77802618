/*
 * Runs the full scene transition with progress bar, loading text and ad. Load either hands the
 * work to FastSceneLoadingScript, or resets the shared flags, quiets the audio and spawns a loader
 * prefab that survives scene changes. The animator relay calls Shown after the show animation,
 * which starts the switch to LoadingScene only once. LoadingSceneScript reaches the progress
 * objects through Instance and calls Hide when done, which plays the hide animation and destroys
 * the loader after 2.5s.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadingScript : MonoBehaviour
{
  //Scene to load from Main Menu
  public string SceneToLoad;
  
  public GameObject ProgressContainer;
  
  public LoadingSceneProgressbar ProgressBar;
  public LoadingSceneTextProgress TextProgressBar;
  
  public Animator[] Animators;
  
  /// <summary>
  /// Set in Awake, so it points at the most recently spawned loader. LoadingSceneScript uses it to
  /// update the progress display and to hide the loader.
  /// </summary>
  public static SceneLoadingScript Instance = null;

  public static bool IsShown = false;
  public static bool IsHiding = false;

  // Starts a scene loading animation
  public static void Load(string sceneName, bool isFast = false)
  {
    if (isFast)
    {
      FastSceneLoadingScript.Load(sceneName);
    }
    else
    {

      IsShown = false;
      IsHiding = false;

      //Stop countingsound
      AudioHandler.Instance.StopCountingSound(0f, 0f);
      
      //Fade out music volume
      AudioHandler.Instance.FadeOutVolume(2f);
      
      GameObject sceneLoader = Instantiate(Resources.Load("GlobalResources/Loading/SceneLoader") as GameObject);
      SceneLoadingScript script = sceneLoader.GetComponent<SceneLoadingScript>();
      script.SceneToLoad = sceneName;
    }
  }
  
  void Awake()
  {
    Instance = this;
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
    yield return Yielders.Get(2.5f);
    IsHiding = false;
    Destroy(gameObject);
  }
  
  //Coroutine to load scene Asynchronously
  IEnumerator loadScene()
  {
    // Cleared so LoadingSceneScript takes the normal path with the ad and progress display, even
    // after an earlier fast load.
    LoadingSceneScript.IsFast = false;
    LoadingSceneScript.SceneToLoad = SceneToLoad;
    
    AsyncOperation async = SceneManager.LoadSceneAsync("LoadingScene");
    async.allowSceneActivation = false;
    while (!async.isDone)
    {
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
