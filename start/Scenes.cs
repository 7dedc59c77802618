using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

// The scenes and Resources prefabs of the start flow, made of the game's classes and wired as the editor would.
public static class Scenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("SplashScene", Splash);
		EngineLoop.RegisterScene("LoadingScene", Loading);
		EngineLoop.RegisterResource("Sounds/AudioHandler", AudioHandlerPrefab);
		EngineLoop.RegisterResource("GlobalResources/Analytics/GoogleAnalyticsManager", AnalyticsPrefab);
		EngineLoop.RegisterResource("GlobalResources/Loading/SceneLoader", SceneLoaderPrefab);
		EngineLoop.RegisterResource("GlobalResources/Loading/FastSceneLoader", FastSceneLoaderPrefab);
	}

	public static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	// Root "SplashScene": StartupScript, the Ixsavel splash, logo, registration (buttons hidden) and loading objects.
	public static void Splash()
	{
		var root = new GameObject("SplashScene");
		root.SetActive(false);
		var startup = root.AddComponent<StartupScript>();
		var ixsavel = Child(root, "Ixsavel");
		ixsavel.AddComponent<SpriteRenderer>();
		startup.Ixsavel = ixsavel.AddComponent<AlphaScript>();
		startup.logoObject = Child(root, "Logo");
		startup.logoObject.AddComponent<SpriteRenderer>();
		startup.registrationObject = Child(root, "Registration");
		startup.registrationObject.AddComponent<RegistrationScript>().startup = startup;
		var buttons = Child(startup.registrationObject, "Buttons", false);
		buttons.AddComponent<Animator>();
		startup.ButtonsController = buttons.AddComponent<RegistrationButtonsController>();
		startup.ButtonsController.StartUpController = startup;
		startup.LoadingObject = Child(root, "Loading");
		root.SetActive(true);
	}

	// Root "LoadingScene": LoadingSceneScript with its interstitial ad (inactive until a regular load wakes it).
	public static void Loading()
	{
		var root = new GameObject("LoadingScene");
		root.SetActive(false);
		var ad = Child(root, "InterstitialAd", false).AddComponent<BpInterstitialAd>();
		ad.AntennaAnimator = Child(ad.gameObject, "Antenna").AddComponent<Animator>();
		ad.AntennaAnimator.enabled = false;
		root.AddComponent<LoadingSceneScript>().InterstitialAd = ad;
		root.SetActive(true);
	}

	static Object AudioHandlerPrefab()
	{
		var go = new GameObject("AudioHandler");
		var handler = go.AddComponent<AudioHandler>();
		foreach (FieldInfo field in typeof(AudioHandler).GetFields())
		{
			if (field.FieldType == typeof(AudioSource))
				field.SetValue(handler, Child(go, field.Name).AddComponent<AudioSource>());
		}
		handler.svooshClips = new[] { new AudioClip() };
		handler.audioMixer = new AudioMixer();
		return go;
	}

	static Object AnalyticsPrefab()
	{
		var go = new GameObject("GoogleAnalyticsManager");
		go.AddComponent<GoogleAnalyticsManager>().GoogleAnalytics = go.AddComponent<GoogleAnalyticsV4>();
		return go;
	}

	static Object SceneLoaderPrefab()
	{
		var go = new GameObject("SceneLoader");
		var loader = go.AddComponent<SceneLoadingScript>();
		var animation = Child(go, "Animation");
		loader.Animators = new[] { animation.AddComponent<Animator>() };
		animation.AddComponent<SceneLoadingAnimatorScript>().SceneLoading = loader;
		AnimationEventHost.Add(animation, 1f, "Shown");
		loader.ProgressContainer = Child(go, "Progress", false);
		loader.ProgressContainer.AddComponent<AlphaScript>();
		loader.ProgressBar = Child(loader.ProgressContainer, "Bar").AddComponent<LoadingSceneProgressbar>();
		var text = Child(loader.ProgressContainer, "Text");
		text.AddComponent<TextMeshPro>();
		loader.TextProgressBar = text.AddComponent<LoadingSceneTextProgress>();
		return go;
	}

	static Object FastSceneLoaderPrefab()
	{
		var go = new GameObject("FastSceneLoader");
		var loader = go.AddComponent<FastSceneLoadingScript>();
		var animation = Child(go, "Animation");
		loader.Animators = new[] { animation.AddComponent<Animator>() };
		animation.AddComponent<FastSceneLoadingAnimatorScript>().SceneLoading = loader;
		AnimationEventHost.Add(animation, 0.5f, "Shown");
		return go;
	}
}
