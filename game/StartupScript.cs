using AssetBundles;
using UnityEngine;

/// <summary>
///     Startscherm scriptje
///     Controleert bij het starten van de game of de gebruiker geregistreerd is.
///
///     De gebruiker is geregistreerd
///     - We halen zijn huidige scene op en brengen hem daarheen.
///
///     De gebruiker is niet geregistreerd
///     - We tonen de knoppen van het registratie scherm.
/// </summary>
public class StartupScript : MonoBehaviour
{
    /// <summary>
    /// Faded out and deactivated before the identifier request starts.
    /// </summary>
    public AlphaScript Ixsavel;

    public GameObject logoObject;
    public GameObject registrationObject;
    public GameObject LoadingObject;


    public RegistrationButtonsController ButtonsController;

    // Use this for initialization
    private void Start()
    {
        // The key includes the app version, so the asset bundle cache is cleared once per
        // installed version, on its first launch only.
        if (PlayerPrefs.GetInt("LAUCHED_VERSION_" + Application.version, 0) == 0)
        {
            PlayerPrefs.SetInt("LAUCHED_VERSION_" + Application.version, 1);
            PlayerPrefs.Save();
            Caching.CleanCache();
        }
        
        // Narrow screens try the sd variant before hd; wider screens try hd first and also get a
        // 60 fps target. The localized variant always comes last.
        if (Screen.width <= 1100)
        {
            AssetBundleManager.ActiveVariants = new[] { "sd", "hd", "loc_"+Player.language };
        }
        else
        {
            Application.targetFrameRate = 60;
            AssetBundleManager.ActiveVariants = new[] { "hd", "sd", "loc_" + Player.language };
        }

        
        LoadingObject.SetActive(false);

        GoogleAnalyticsManager.Instance.LogView("Splash");

        WidespaceAds.Init();

        AudioHandler.Instance.PlayMainThemeSound(0.6f);

        Application.backgroundLoadingPriority = ThreadPriority.High;

        // Registration is checked only after a unique identifier is obtained; on failure nothing
        // advances and the start screen stays as it is.
        StartCoroutine( slowGetUniqueIdentifier() );

        BackpackerManager.Init();

        // These push prompt flags are set to 1 on every launch, so the push question counts as
        // already asked.
        PlayerPrefs.SetInt("TRY_ACCEPT_PUSH", 1);

        PlayerPrefs.SetInt("PUSH_QUESTION_PART", 1);

        PlayerPrefs.SetInt("SEEN_PUSH_QUESTION", 1);
    }

    private System.Collections.IEnumerator slowGetUniqueIdentifier()
    {
        yield return Yielders.Get(3f);
        Ixsavel.Animate(1, 0, 0.5f);
        yield return Yielders.Get(0.6f);
        Ixsavel.gameObject.SetActive(false);
        
        Backpacker.GetUniqueIdentifier(delegate(bool success, string identifier)
        {
            //we gaan pas door als we een id hebben
            if(success)
                StartCoroutine(checkRegistration());
        });
    }
    
    /// <summary>
    /// Public entry that reruns the registration check, for example after registration finishes.
    /// </summary>
    public void CheckRegistration()
    {
        StartCoroutine(checkRegistration());
    }

    /// <summary>
    /// controleerd of een gebruiker gereggistreerd is
    /// </summary>
    private System.Collections.IEnumerator checkRegistration()
    {

        yield return Yielders.Get(0.5f);

        // A registered player goes to their stored scene and anyone else sees the registration
        // buttons.
        Backpacker.CheckRegistration(delegate (bool registered)
        {
            if (registered)
            {
                //gebruiker zit al in het spel dus ga naar het juist element.
                goToCurrentScene();
            }
            else
            {
                GoToRegistration();
            }            
        });
    }

    public void GoToRegistration()
    {
        // The buttons object must be active before its Animator gets the trigger, or the trigger
        // has nothing to act on.
        ButtonsController.gameObject.SetActive(true);
        LoadingObject.gameObject.SetActive(false);
        ButtonsController.GetComponent<Animator>().SetTrigger("ShowStartScreenButtons");
    }

    private void goToCurrentScene()
    {
        Backpacker.GetCurrentScene(delegate (string sceneName)
        {
            // With a null or empty scene name nothing happens and the loading state stays as it
            // was.
            if (!string.IsNullOrEmpty(sceneName))
            {
                Prime31.FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY");
                StartCoroutine(goToScene(sceneName));
            }
        });
    }

    private System.Collections.IEnumerator goToScene(string sceneName)
    {
        // The one second wait runs before the load starts.
        yield return Yielders.Get(1f);
        SceneLoadingScript.Load(sceneName, false);
    }
}
