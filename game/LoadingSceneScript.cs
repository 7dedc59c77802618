/*
 * Drives the LoadingScene that both loaders switch to, reading the target scene and mode from
 * static fields set before the switch. It asks the server which asset bundle holds that scene and
 * loads it from the bundle. If the reply is missing or unusable, it loads the scene from the build
 * as an additive scene instead. Server replies are cached per scene, and bundle setup runs once
 * per process. When the target is loaded it becomes the active scene, objects created here move
 * into it, the matching loader is hidden, music fades back in and LoadingScene is unloaded; in
 * normal mode an interstitial ad and a progress display run alongside and hold back activation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using MiniJSON;
using I2.Loc;
using System.Collections.Generic;
using AssetBundles;

public class LoadingSceneScript : MonoBehaviour
{
  
  /// <summary>
  /// Static, so the manifest is set up once per process; later loads go straight to
  /// initializeLevelAsync.
  /// </summary>
  public static bool AssetBundlesInitiated;
  public static string ASSET_BUNDLE_SERVER_PATH = "unity_5_5/";

  public static bool IsFast;
  public static string SceneToLoad;
  
  /// <summary>
  /// Maps a scene name to the raw server reply. It is static, so it survives scene changes.
  /// </summary>
  public static Dictionary<string, string> CachedSceneResults;

  private string assetBundleName;
  private string assetBundleServer;

  /// <summary>
  /// Set by initializeLevelAsync once the level is loaded; progressAsync polls it to know when to
  /// stop.
  /// </summary>
  private bool done = false;
  
  public BpInterstitialAd InterstitialAd;

  void Awake()
  {
    if (CachedSceneResults == null)
      CachedSceneResults = new Dictionary<string, string>();
    
    // The fast loader runs without the ad.
    if (!IsFast)
    {
      BpInterstitialAd.AdLoading = false;
      InterstitialAd.gameObject.SetActive(true);
    }
  }
  
  void loadLocalScene()
  {
    StartCoroutine(loadLocalLevel());
  }

  IEnumerator loadLocalLevel()
  {
    yield return new WaitForEndOfFrame();
    yield return Yielders.Get(0.1f);

    var sceneLoad = SceneManager.LoadSceneAsync(SceneToLoad, LoadSceneMode.Additive);
    sceneLoad.allowSceneActivation = false;

    while (!sceneLoad.isDone) 
    {
      if (sceneLoad.progress >= 0.9f)
      {
        break;
      }
      yield return null;
    }
    // Activation waits until the interstitial is neither loading nor showing, checking every 0.2s.
    while (InterstitialAd.LoadingOrShowing())
    {
      yield return Yielders.Get(0.2f);
    }
    sceneLoad.allowSceneActivation = true;
    yield return sceneLoad;
    yield return new WaitForEndOfFrame();

    SceneManager.SetActiveScene(SceneManager.GetSceneByName(SceneToLoad));
    StartCoroutine(unloadScene());
  }

  IEnumerator unloadScene()
  {
    // The new scene's Start ran while LoadingScene was still active, so what it made lies here; it
    // moves to the new scene before LoadingScene is unloaded.
    foreach (GameObject root in gameObject.scene.GetRootGameObjects())
      if (root != gameObject)
        SceneManager.MoveGameObjectToScene(root, SceneManager.GetActiveScene());

    // The normal loader waits 0.5s before hiding. The fast loader hides at once and waits the 0.5s
    // before unloading LoadingScene.
    if (!IsFast)
    {
      yield return Yielders.Get(0.5f);
      
      SceneLoadingScript.Instance.Hide();
      
      AudioHandler.Instance.FadeInVolume(1.5f);
      
      SceneManager.UnloadSceneAsync("LoadingScene");
    }
    else
    {
      FastSceneLoadingScript.Instance.Hide();
      
      AudioHandler.Instance.FadeInVolume(1.5f);
      
      yield return Yielders.Get(0.5f);
      SceneManager.UnloadSceneAsync("LoadingScene");
    }
  }
  
  void Start()
  {
    Resources.UnloadUnusedAssets();
    GC.Collect();

    if (SceneToLoad != null)
    {
      GoogleAnalyticsManager.Instance.LogView("Loading - " + SceneToLoad);
      
      //Get data from cache if possible:
      if (CachedSceneResults == null || !CachedSceneResults.ContainsKey(SceneToLoad))
      {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("s", SceneToLoad);
        WwwManager.DoPost(WwwManager.API_URL + "get_asset_bundle.php", postData, delegate(string results)
        {
          if (results != null)
          {
            CachedSceneResults.Add(SceneToLoad, results);
          }

          parseResults(results);
        }, false);
      }
      else
      {
        parseResults(CachedSceneResults[SceneToLoad]);
      }
    }
    
  }

  void parseResults(string results)
  {
    if (results != null)
    {
      IDictionary jsonData = (IDictionary)Json.Deserialize(results);
      // The bundle path is taken only if success is true, code parses to 0 and data holds both
      // asset_bundle_name and asset_bundle_server. Code is turned into text first, so it parses
      // whether it arrives as a number or a string.
      bool success = (jsonData.Contains("success") && (bool)jsonData["success"]);
      if (success)
      {
        int status = -1;
        if (Int32.TryParse(jsonData["code"] + string.Empty, out status))
        {
          if (status == 0)
          {
            IDictionary data = (IDictionary)jsonData["data"];
            if (data.Contains("asset_bundle_name") && data.Contains("asset_bundle_server"))
            {
              assetBundleServer = data["asset_bundle_server"] + string.Empty;
              assetBundleName = data["asset_bundle_name"] + string.Empty;
              
              if (!IsFast)
              {
                if (data["loading_texts"] != null)
                {
                  IDictionary texts = (IDictionary)data["loading_texts"];
                  // Lines are picked by the current locale id. Without a match, the text progress
                  // keeps the lines it already has.
                  string locale = ScriptLocalization.Get("LOCALE_ID");
                  if (texts.Contains(locale))
                  {
                    SceneLoadingScript.Instance.TextProgressBar.SetTexts((IList)texts[locale]);
                  }
                }
                SceneLoadingScript.Instance.ProgressContainer.SetActive(true);
                SceneLoadingScript.Instance.ProgressContainer.GetComponent<AlphaScript>().Animate(0, 1, 0.2f);
              }

              if (!AssetBundlesInitiated)
              {
                StartCoroutine(initialize());
              }
              else
              {
                StartCoroutine(initializeLevelAsync());
              }
            }
          }
          else
          {
            //LoadLevel will not work, so we wont load this level
            loadLocalScene();
          }
        }
        else
        {
          //LoadLevel will not work, so we wont load this level
          loadLocalScene();
        }
      }
      else
      {
        //LoadLevel will not work, so we wont load this level
        loadLocalScene();
      }
    }
    else
    {
      //LoadLevel will not work, so we wont load this level
      loadLocalScene();
    }
  }

  // Initialize the downloading url and AssetBundleManifest object.
  protected IEnumerator initialize()
  {
    // Bundles are fetched from the reply's server joined directly with ASSET_BUNDLE_SERVER_PATH;
    // no separator is added between them.
    AssetBundleManager.SetSourceAssetBundleURL(assetBundleServer + ASSET_BUNDLE_SERVER_PATH);

    // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
    var request = AssetBundleManager.Initialize();
    if (request != null)
      yield return StartCoroutine(request);

    AssetBundlesInitiated = true;

    StartCoroutine(initializeLevelAsync());
      
  }
  
  // Remember to use StartCoroutine when calling this function!
  protected IEnumerator initializeLevelAsync()
  {
    // Load level from the AssetBundle.
    AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(assetBundleName, SceneToLoad, true);
    // A null operation ends the coroutine here, with the loader still shown and LoadingScene still
    // loaded.
    if (request == null)
      yield break;
    if (!IsFast)
    {
      StartCoroutine(progressAsync());
    }
    yield return StartCoroutine(request);
    if (!IsFast)
    {
      while (InterstitialAd.LoadingOrShowing())
      {
        yield return Yielders.Get(0.2f);
      }
    }

    // Setting done lets progressAsync fill both bars and fade the container out.
    done = true;
    
    yield return new WaitForEndOfFrame();
    SceneManager.SetActiveScene(SceneManager.GetSceneByName(SceneToLoad));
    StartCoroutine(unloadScene());
  }

  protected IEnumerator progressAsync()
  {
    while(!done)
    {
      // AssetBundleManager.Progress is read every 0.1s. While the ad is loading or showing, the
      // text shows the localized ad message instead of a step line.
      SceneLoadingScript.Instance.ProgressBar.SetProgress(AssetBundleManager.Progress);
      if (InterstitialAd.LoadingOrShowing())
      {
        SceneLoadingScript.Instance.TextProgressBar.Text.text = ScriptLocalization.Get("Common texts/COMMON_AD_LOADING");
      }
      else
      {
        SceneLoadingScript.Instance.TextProgressBar.SetProgress(AssetBundleManager.Progress);
      }
      yield return Yielders.Get(0.1f);
    }
    SceneLoadingScript.Instance.ProgressBar.SetProgress(1);
    SceneLoadingScript.Instance.TextProgressBar.SetProgress(1);
    yield return Yielders.Get(0.1f);
    SceneLoadingScript.Instance.ProgressContainer.GetComponent<AlphaScript>().Animate(1, 0, 0.3f);
    // The wait matches the 0.3s fade, so the container is switched off only once it is invisible.
    yield return Yielders.Get(0.3f);
    SceneLoadingScript.Instance.ProgressContainer.SetActive(false);
  }
}
