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
		EngineLoop.RegisterResource("GlobalResources/All/PopupsScaler", () => new GameObject("PopupsScaler"));
		EngineLoop.RegisterResource("GlobalResources/All/PopUps", PopUpsPrefab);
		JobScenes.Register();
		RegistrationScenes.Register();
		QuizScenes.Register();
		CityScenes.Register();
		ArcadeScenes.Register();
		PassportScenes.Register();
		JobLoopScenes.Register();
		TravelScenes.Register();
		ShopScenes.Register();
		SleepScenes.Register();
		AskForCoinsScenes.Register();
		TouristCenterScenes.Register();
	}

	// The camera rig "Cameras" that each city and game scene holds: CameraHandler and RaycastHandler with the three cameras.
	public static CameraHandler Cameras()
	{
		var rig = new GameObject("Cameras");
		var handler = rig.AddComponent<CameraHandler>();
		handler.PerspectiveCamera = Child(rig, "PerspectiveCamera");
		handler.PerspectiveCamera.AddComponent<Camera>().orthographic = false;
		handler.OrthographicCamera = Child(rig, "OrthographicCamera");
		handler.OrthographicCamera.tag = "MainCamera";
		handler.OrthographicCamera.AddComponent<Camera>();
		handler.OrthographicTopCamera = Child(rig, "OrthographicTopCamera");
		handler.OrthographicTopCamera.AddComponent<Camera>();
		foreach (Transform camera in rig.transform)
			camera.position = new Vector3(0, 0, -10);
		rig.AddComponent<RaycastHandler>();
		return handler;
	}

	public static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition, bool active = true)
	{
		var go = Child(parent, name, active);
		go.transform.localPosition = localPosition;
		return go;
	}

	// A scene's root, inactive while it is built (its builder activates it once wired).
	public static GameObject Root(string name)
	{
		var root = new GameObject(name);
		root.SetActive(false);
		return root;
	}

	// A popup scene's root: Root with the Popup that shows it.
	public static GameObject Popup(string name, bool allowShow = true)
	{
		var root = Root(name);
		root.AddComponent<Popup>().AllowShow = allowShow;
		return root;
	}

	// A game scene's root (Root) and the camera rig beside it.
	public static GameObject GameRoot(string name)
	{
		var root = Root(name);
		Cameras();
		return root;
	}

	// Root "SplashScene": StartupScript, the Ixsavel splash, logo, registration (buttons hidden) and loading objects; the camera rig.
	public static void Splash()
	{
		var root = Root("SplashScene");
		var startup = root.AddComponent<StartupScript>();
		var ixsavel = Child(root, "Ixsavel");
		ixsavel.AddComponent<SpriteRenderer>();
		startup.Ixsavel = ixsavel.AddComponent<AlphaScript>();
		startup.logoObject = Child(root, "Logo");
		startup.logoObject.AddComponent<SpriteRenderer>();
		startup.registrationObject = Child(root, "Registration");
		startup.registrationObject.AddComponent<RegistrationScript>().startup = startup;
		startup.ButtonsController = RegistrationScenes.Buttons(startup);
		Cameras();
		startup.LoadingObject = Child(root, "Loading");
		root.SetActive(true);
	}

	// Root "LoadingScene": LoadingSceneScript with its interstitial ad (inactive until a regular load wakes it) and, on
	// the phone, the Widespace SDK that answers it.
	public static void Loading()
	{
		var root = Root("LoadingScene");
		var ad = Child(root, "InterstitialAd", false).AddComponent<BpInterstitialAd>();
		ad.AntennaAnimator = Child(ad.gameObject, "Antenna").AddComponent<Animator>();
		ad.AntennaAnimator.enabled = false;
		ad.gameObject.AddComponent<Widespace.WidespaceSdk>();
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

	// PopupsManager in front of the city, with its dark background (which, once shown, closes the top popup when tapped) and loading timeglass.
	static Object PopUpsPrefab()
	{
		var go = new GameObject("PopUps");
		go.transform.position = new Vector3(0, 0, -5);
		var manager = go.AddComponent<PopupsManager>();
		var background = Child(go, "Background");
		background.AddComponent<SpriteRenderer>();
		var backgroundCollider = background.AddComponent<BoxCollider2D>();
		backgroundCollider.size = new Vector2(100, 100);
		backgroundCollider.enabled = false;
		background.AddComponent<PopupBackground>();
		manager.Background = background.AddComponent<AlphaScript>();
		manager.Background.alpha = 0;
		manager.LoadingTimeglass = Child(go, "LoadingTimeglass", false);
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
