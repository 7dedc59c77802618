/*
 * Shows a reward popup for an item, coins, tickets or an unlocked location, then flies it to its
 * place in the HUD. ReceivedItem instantiates the prefab and calls SetItemId, so id, type and
 * flags are set before Unity runs Start. Start calls loadData, which picks the path by type. Items
 * are fetched from the server and their image loaded, coins and tickets are handed to their child
 * scripts, and locations show a city and a star counter. Closing comes from Clicked or from
 * autoClose after the show coroutines. It either animates into a CurrencyManager target or, with
 * no backpack bag, shows the dropped state and destroys itself after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;
using TMPro;
using I2.Loc;
using System;

/// <summary>
/// Script for instantiation item and set up it for animation
/// </summary>
public class ReceivedItemScript : MonoBehaviour {

	public GameObject AnimationTarget;
	public GameObject ItemContainer;
	public GameObject ItemHalo;

	public AsyncImageScript ItemImageLoader;
    public GameObject ItemObject;

	public ReceivedCoinsScript ReceivedCoins;
	public ReceivedTicketsScript ReceivedTickets;

    public GameObject LocationContainer;
    public TextMeshPro LocationTitleText;
    public TextMeshPro LocationNameText;
    public GameObject LocationObject;
    public GameObject LocationCitiesContainer;
    public GameObject LocationDropped;
    public GameObject LocationStars;

    public AudioSource LocationSound;

    public TextMeshPro LocationStarsText;

    /// <summary>
    /// Duration in seconds of the flight loop in startAnimation.
    /// </summary>
    private float animationTime = 0.4f;

	private long id;
	public ReceivedItemType itemType = ReceivedItemType.ITEM;

	public TextMeshPro ItemTitle;
	public TextMeshPro ItemName;
	public GameObject ItemDropped;
	public string ImageUrl;
	public string Name;
	
	/// <summary>
	/// Guards against a second close; set to true up front when autoClose is on, so clicks are then
	/// ignored.
	/// </summary>
	private bool clicked;
	private bool autoClose;
    private string customParameter;
    private int customIntParameter;

    private float startTime;


    public Sprite ticketsSprite;


    /// <summary>
    /// Create item to target
    /// </summary>
    public static ReceivedItemScript ReceivedItem(long itemId, ReceivedItemType itemType = ReceivedItemType.ITEM, bool autoClose = false, string customParameter = null, int customIntParameter = -1)
    {
        // Start has not run yet when this returns, so the SetItemId values below are in place
        // before loadData reads them.
        var newObject =
            UnityEngine.Object.Instantiate(Resources.Load("GlobalResources/All/ReceivedItem")) as GameObject;
        newObject.name = "ReceivedItemScript (" + itemId + ")";
        var item = newObject.GetComponent<ReceivedItemScript>();
        item.SetItemId(itemId, itemType, autoClose, customParameter, customIntParameter);

        return item;
    }
	
	/// <summary>
	/// Particles and the halo stay hidden until loadImage or the location path turns them on; coins
	/// are shown only by loadData.
	/// </summary>
	void Awake(){
		
		// Disabling particle emission until data loaded
		gameObject.transform.GetComponentsInChildren<ParticleSystem> ().ToList ().ForEach (x => {
			var emission = x.emission;
			emission.enabled = false;
		});

		ItemHalo.SetActive (false);
		ReceivedCoins.gameObject.SetActive (false);

	}

	// Use this for initialization
	void Start () {
        // Sorting order 1000 keeps the popup drawn above the scene.
        gameObject.AddComponent<SetSortingOrder>().sortingOrder = 1000;

		loadData ();
	}
	
	public void SetItemId(long id, ReceivedItemType itemType = ReceivedItemType.ITEM, bool autoClose = false, string customParameter = null, int customIntParameter = -1){
		this.id = id;
		this.autoClose = autoClose;
        this.itemType = itemType;
		// With autoClose the popup closes itself, so clicked starts true and Clicked does nothing.
		clicked = autoClose;
        this.customParameter = customParameter;
        this.customIntParameter = customIntParameter;
    }
	
	/// <summary>
	/// Each type takes its own display path; an ITEM whose request fails or returns no success flag
	/// destroys the popup without showing anything.
	/// </summary>
	void loadData (){
		// Building request
		var post = new Dictionary<string, string>();
		// The id is sent as its decimal string under key "i".
		post["i"] = this.id + "";
		
		if (itemType == ReceivedItemType.ITEM){
			WwwManager.DoPost (WwwManager.API_URL + "get_item_info.php", post, (string results) => {
				if (results != null){
					var N = Json.Deserialize(results) as IDictionary;

					// The popup is kept only when the response has "success" set to true; its
					// "data" must then hold image_url and name.
					if (N.Contains("success") && (bool)N["success"] == true){
						var data = (IDictionary)N["data"];
						
						ImageUrl = data ["image_url"] + "";
						Name = data ["name"] + "";

						this.loadImage ();
		 			} else {
		 				Destroy (gameObject);
		 			}
		 		} else {
		 			Destroy (gameObject);
		 		}
		 	});
		} else if (itemType == ReceivedItemType.COINS){
            // Coins and tickets animate by themselves toward the CurrencyManager object given as
            // their target.
            ReceivedCoins.Target = CurrencyManager.Instance.coinStackObject;
            ReceivedCoins.SetCoins (this.id);
			ReceivedCoins.gameObject.SetActive (true);

        }
        else if (itemType == ReceivedItemType.TICKETS)
        {
            ReceivedTickets.Target = CurrencyManager.Instance.ticketSymbolObject;
            ReceivedTickets.SetTickets(this.id);
            ReceivedTickets.gameObject.SetActive(true);
        }
        else if (itemType == ReceivedItemType.LOCATION)
        {
            ItemHalo.SetActive(true);

            // The localized text has its "[0]" placeholder replaced by customParameter.
            this.LocationNameText.text = ScriptLocalization.Get("Location unlocked/LOCATION_UNLOCKED").Replace("[0]", customParameter);
            
            // Only the first child named "City_" plus the id is shown; if none matches, no city is
            // shown.
            for (int i = 0; i < this.LocationCitiesContainer.transform.childCount; i++)
            {
                if (this.LocationCitiesContainer.transform.GetChild(i).name.Equals("City_"+id))
                {
                    this.LocationCitiesContainer.transform.GetChild(i).gameObject.SetActive(true);
                    break;
                }
            }

            ItemHalo.SetActive(true);
            StartCoroutine(slowShowLocation());
        }
    }
	
	
	/// <summary>
	/// The first call closes the popup and later calls return early.
	/// </summary>
	public void Clicked(){
		if (clicked) return;

		clicked = true;
        closeItem();
	}

    private void closeItem()
    {

        // The flight animation needs the backpack bag; without it the popup just stops its
        // particles and fades out in place.
        if (CurrencyManager.Instance != null && CurrencyManager.Instance.BackpackerBag != null)
        {
            StartCoroutine(startAnimation());
        }
        else
        {
            // Stopping all partials
            gameObject.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x => x.Stop());

            // Only if top view - bottom have another animation
            if (itemType != ReceivedItemType.COINS)
            {
                ItemDropped.SetActive(true);
            }

            StartCoroutine(slowDestroy());
        } 
    }
	
	void loadImage (){
		ItemName.text = Name;
		
		// The halo, particles and delayed reveal start only in the callback, after the image has
		// loaded.
		ItemImageLoader.LoadImage (ImageUrl, () => {
			
			// Highlights after loading of a image
			ItemHalo.SetActive (true);
			
			// starting particles
			gameObject.transform.GetComponentsInChildren<ParticleSystem> ().ToList ().ForEach (x => {
				var emission = x.emission;
				emission.enabled = true;
			});
			
			StartCoroutine (slowShowItem ());
			
		});
	}
	
	/// <summary>
	/// COINS keeps the AnimationTarget and item references set on the prefab; LOCATION swaps in its
	/// own container, object and texts so the shared loop below moves them.
	/// </summary>
	IEnumerator startAnimation(){

        if (itemType == ReceivedItemType.ITEM)
        {
            AnimationTarget = CurrencyManager.Instance.BackpackerBag.gameObject;
        }
        else if (itemType == ReceivedItemType.TICKETS) {
            AnimationTarget = CurrencyManager.Instance.ticketsText.gameObject;
        }
        else if (itemType == ReceivedItemType.LOCATION)
        {
            AnimationTarget = CurrencyManager.Instance.globeButtonObject;
            ItemContainer = LocationContainer;
            ItemObject = LocationObject;
            ItemTitle = LocationTitleText;
            ItemName = LocationNameText;
            ItemDropped = LocationDropped;
        }

        // Destroying bouncing effects
        Destroy(ItemObject.GetComponent<SwingingButton>());
        Destroy(ItemObject.GetComponent<Animator>());
		
		// Starting CENTRAL ANIMATION effects


		gameObject.transform.GetComponentsInChildren<ParticleSystem> ().ToList ().ForEach (x => {
			var emission = x.emission;
			emission.enabled = false;
		});
		
		// A 0.3 second pause plus one frame lets the emission stop before the flight begins.
		yield return Yielders.Get (0.3f);

		yield return null;
		
		// START ANIMATIONS FOR ALL TYPES OF ITEMS
		startTime = Time.time;
        // ItemName and ItemTitle both shrink from ItemName's starting scale.
        Vector3 startPosition = ItemObject.transform.position;
		var targetX = AnimationTarget.transform.position.x;
		var targetY = AnimationTarget.transform.position.y;
		Vector3 startScaleText = ItemName.transform.localScale;
        Vector3 startScale = ItemObject.transform.localScale;

        while (Time.time < startTime + animationTime) {
			
			// moving items
			float positionX = Mathf.Lerp(startPosition.x, targetX, (Time.time - startTime) / animationTime);
			// Nesting the lerp gives y a progress of t squared while x moves linearly, so the path
			// curves; at t = 0.5, x is halfway and y a quarter of the way.
			float positionY = Mathf.Lerp(startPosition.y, Mathf.Lerp(startPosition.y, targetY, (Time.time - startTime) / animationTime), (Time.time - startTime) / animationTime);
			
			ItemContainer.transform.position = new Vector3(positionX, positionY, AnimationTarget.transform.position.z);
			
			// scalling main image
            ItemObject.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, (Time.time - startTime) / animationTime);
			
			ItemName.transform.localScale = Vector3.Lerp(startScaleText, Vector3.zero, (Time.time - startTime) / animationTime);
			ItemTitle.transform.localScale = Vector3.Lerp(startScaleText, Vector3.zero, (Time.time - startTime) / animationTime);
			yield return null;
		}
		
		
		yield return null;
		
		// things to do AFTER animations finished and destroying item object
        ItemObject.transform.localScale = Vector3.zero;
		
		// Putting item in a item position
		ItemContainer.transform.position = AnimationTarget.transform.position;
		
		// Only if top view - bottom have another animation
		if (itemType != ReceivedItemType.COINS)
        {
            ItemDropped.SetActive(true);
        }
		
		yield return null;

		// Slowly hiding and destroying object
		StartCoroutine (slowDestroy ());

        // Refresh data in main scene
        CurrencyManager.Instance.Refresh(true);
    }
    
    
    /// <summary>
    /// Destroys the popup after delayToDestroy seconds, one by default, and refreshes
    /// ParametersManager first when it exists.
    /// </summary>
    IEnumerator slowDestroy(float delayToDestroy=1f){
		
		// for coins we must also hide all partials in second item
		if (itemType == ReceivedItemType.COINS) {
			// Coins fade from alpha 1 to 0 over 0.5 seconds, since they have no dropped state.
			GetComponent<AlphaScript>().Animate (1f, 0f, 0.5f);
		}
		
		if (ParametersManager.Instance != null) {
			ParametersManager.Instance.Refresh();
		}
		
		yield return Yielders.Get (delayToDestroy);
		Destroy (gameObject);
	}
	
	/// <summary>
	/// The item container appears one second after the image loads; with autoClose it closes one
	/// second after that.
	/// </summary>
	IEnumerator slowShowItem(){
		yield return Yielders.Get (1f);
        ItemContainer.SetActive(true);

        if (autoClose) {
            yield return Yielders.Get(1f);
            closeItem();
        }
    }

    /// <summary>
    /// The counter starts at "0/N", the container appears after one second, and counting begins 0.2
    /// seconds later.
    /// </summary>
    IEnumerator slowShowLocation()
    {
        LocationStarsText.text = "0/" + customIntParameter;
        yield return Yielders.Get(1f);
        this.LocationContainer.SetActive(true);
        yield return Yielders.Get(0.2f);

        AudioHandler.Instance.PlayCountingSound(1f, 0f);

        // Over one second the text counts from 0 to customIntParameter while the counting sound
        // plays. On completion it shows the exact total, shows the stars and stops the sound.
        LeanTween.value(this.gameObject, 0f, this.customIntParameter, 1f)
            .setOnUpdate((val) =>
            {
                LocationStarsText.text = (int)val + "/" + customIntParameter;
            })
            .setOnComplete(() => {
                LocationStarsText.text = this.customIntParameter + "/" + this.customIntParameter;
                this.LocationStars.SetActive(true);
                AudioHandler.Instance.StopCountingSound(0f, 0f);
            });

        // The five second wait starts when the tween starts, so the popup closes about four
        // seconds after the count ends.
        if (autoClose)
        {
            yield return Yielders.Get(5f);
            closeItem();
        }
    }
}
