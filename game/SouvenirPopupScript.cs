/*
 * Shows one souvenir's popup: it reads the souvenir id handed over through ParameterPassing, picks
 * a container from the static SouvenirStatus, then fetches the souvenir and fills that container.
 * For an enabled souvenir it sets the title, the ticket price, the energy cost scaled by the
 * player's weather factor, and a button state chosen by LoadDynamicBackpackItems. Play re-checks
 * tickets and asks the server to start before passing ids and image data on to the souvenir's
 * scene. Update follows changes to the weather factor, and RefreshPopup re-evaluates the state
 * after an item was bought or consumed.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SouvenirPopupScript : MonoBehaviour
{
    public GameObject SouvenirTitle;
    public GameObject SouvenirImage;
    public GameObject PhotoLoadingObject;
    public AsyncImageScript SouvenirPhoto;
    public SpriteRenderer MeasureImage;
    public GameObject SouvenirDescription;
    public GameObject SouvenirLockedTitle;
    public GameObject SouvenirLockedDescription;
    public GameObject SouvenirViewDescription;
    public TextMeshPro SouvenirImageDescription;
    public GameObject SouvenirViewContainer;
    public GameObject SouvenirLockedContainer;
    public GameObject SouvenirContainer;
    public TextMeshPro EnergyCostText;
    public GameObject SouvenirTicketPriceContainer;
    public TextMeshPro SouvenirTicketPriceText;
    public AlphaScript AlphaItemsScript;
    public AsyncImageScript SouvenirItemEnabled;
    public AsyncImageScript SouvenirItemCompleted;
    public GameObject LockIcon;
    public GameObject StartButton;
    public BackpackUpgradeController BuyBackpackButton;
    public EnergyUpgradeController EnergyUpgradeButton;

	/// <summary>
	/// VIEW, PLAY or LOCKED, derived from the fetched completed and allow_play values.
	/// </summary>
	public string SouvenirViewType;
    public string SceneName;
    public long SouvenirId;
    public long JobId;
	public int ItemBackpackSize;
	public int EnergyCost;
    public float EnergyCostWithFactor;
    public EnergyWeatherSymbols EnergySymbols;
	/// <summary>
	/// Static, so it must be set before this popup starts; it decides which container opens and
	/// which fields get filled.
	/// </summary>
	public static SightPinPointStatus SouvenirStatus = SightPinPointStatus.Locked;

    /// <summary>
    /// Factor last applied to EnergyCost; Update compares it with Player.WeatherEnergyFactor.
    /// </summary>
    private float weatherEnergyFactor;
    private string description;
	/// <summary>
	/// Raw souvenir data from the server; LoadDynamicBackpackItems, showTexts and Play read it, so
	/// they need the fetch to have returned.
	/// </summary>
	private IDictionary results;
    /// <summary>
    /// Stays 0 unless the server gave a parseable price, and a price of 0 passes the ticket check
    /// in Play.
    /// </summary>
    private int ticketsPrice;

	void Start()
	{
        AlphaItemsScript.enabled = false;
        StartButton.SetActive(false);
        BuyBackpackButton.gameObject.SetActive(false);
        EnergyUpgradeButton.gameObject.SetActive(false);
        LockIcon.gameObject.SetActive(false);

        weatherEnergyFactor = Player.WeatherEnergyFactor;

		// The photo starts invisible until LoadPhoto loads it with a target alpha.
		Color newColor = SouvenirPhoto.Image.color;
		newColor.a = 0.0f;
		SouvenirPhoto.Image.color = newColor;

        Dictionary<string, string> parameters = ParameterPassing.GetParameterBundle();
        if (parameters != null)
        {
            // Parameters are cleared after reading whether or not a bundle was present; a missing
            // bundle or a non-numeric id leaves SouvenirId at 0, and the popup is destroyed.
            long.TryParse(parameters["souvenir_id"], out SouvenirId);
        }
        ParameterPassing.ClearParameters();

        if (SouvenirId > 0)
        {
            requestSouvenir();
        }
        else
        {
            Destroy(gameObject);
        }
    }
	private void requestSouvenir()
	{
		// The container opens before the fetch, so it is visible while the data loads.
		if (SouvenirStatus == SightPinPointStatus.Enabled)
		{
			SouvenirContainer.SetActive(true);
		}
		else if (SouvenirStatus == SightPinPointStatus.Completed)
		{
			SouvenirViewContainer.SetActive(true);
		}
		else
		{
			SouvenirLockedContainer.SetActive(true);
		}	

		Souvenir.GetSouvenir(SouvenirId, delegate(IDictionary results) 
		{
			this.results = results;
			if (results != null)
			{
				string completed = results["completed"] + string.Empty;
                string allowPlay = results["allow_play"] + string.Empty;

                // Completed wins over allow_play: completed "1" gives VIEW even when allow_play is
                // "1", and neither gives LOCKED.
                SouvenirViewType = completed.Equals("1") ? "VIEW" : (allowPlay.Equals("1") ? "PLAY" : "LOCKED");
                
				if (SouvenirStatus == SightPinPointStatus.Enabled)
				{
					SouvenirTitle.GetComponent<TextMeshPro>().text = results["local_name"] + string.Empty;

                    // A price that fails to parse leaves the price container as it was.
                    if (int.TryParse(results["tickets_price"] + string.Empty, out ticketsPrice))
                    {
                        if (ticketsPrice > 0)
                        {
                            SouvenirTicketPriceText.text = ticketsPrice + string.Empty;
                            SouvenirTicketPriceContainer.SetActive(true);
                        }
                        else
                        {
                            SouvenirTicketPriceContainer.SetActive(false);
                        }
                    }

					SouvenirItemEnabled.LoadImage(results["item_image_url"] + string.Empty, null, 1f);
					SceneName = results["scene_name"] + string.Empty;

					SouvenirImageDescription.text = results["local_name"] + "," +  results["city_name"];

					int.TryParse(results["energy"] + string.Empty, out EnergyCost);
                    // Example: EnergyCost 10 with factor 1.25 gives 12.5; Mathf.Round sends halves
                    // to the even number, so 12 is shown while 12.5 is compared with energy.
                    EnergyCostWithFactor = EnergyCost * weatherEnergyFactor;
                    EnergyCostText.text = (int)Mathf.Round(EnergyCostWithFactor) + string.Empty;

                    long.TryParse(results["job_id"] + string.Empty, out JobId);
					int.TryParse(results["item_backpack_size"] + string.Empty, out ItemBackpackSize);
                    
					LoadDynamicBackpackItems();

                    // Tutorial texts play only when the data has them and the city tutorial object
                    // is active.
                    if (results["local_tutorial"] != null && CityController.Instance.Tutorial != null && CityController.Instance.Tutorial.gameObject.activeInHierarchy)
                    {
                        IList tutorialSteps = (IList)results["local_tutorial"];
                        StartCoroutine(showTexts(tutorialSteps));
                    }
                }
				else if (SouvenirStatus == SightPinPointStatus.Completed)
				{
					SouvenirViewDescription.GetComponent<TextMeshPro>().text = results["local_complete_description"] + string.Empty;
					SouvenirItemCompleted.LoadImage(results["item_image_url"] + string.Empty, null, 1f);
				}
			}
			else
			{
				Destroy(gameObject);
			}
		});
	}

    private IEnumerator showTexts(IList tutorialSteps)
    {
        yield return Yielders.Get(1f);
        // The key contains the souvenir id, so id 7 gives SOUVENIR_7_TUTORIAL.
        CityController.Instance.Tutorial.ShowTexts("SOUVENIR_" + results["id"] + "_TUTORIAL", tutorialSteps, () => {});
    }
    /// <summary>
    /// Hides the start, backpack and energy buttons, then picks one state in order: locked, not
    /// enough energy, backpack too full, or ready; only the first that applies is used. The
    /// description and photo alpha follow the chosen state.
    /// </summary>
    private void LoadDynamicBackpackItems()
    {
        description = SouvenirViewType.Equals("LOCKED") ? results["local_locked_description"] + string.Empty : results["local_description"] + string.Empty;
        float animateToAlpha = 1.0f;

        StartButton.SetActive(false);
        BuyBackpackButton.gameObject.SetActive(false);
        EnergyUpgradeButton.gameObject.SetActive(false);

        // A locked souvenir still shows the start button, together with the lock icon.
        if (SouvenirViewType.Equals("LOCKED"))
        {
            StartButton.SetActive(true);
            LockIcon.SetActive(true);
            StartButton.GetComponent<AlphaScript>().Animate(0f, 1f, 1f);
        }
        else if (EnergyCostWithFactor > CurrencyManager.Energy)
        {
            // The no-energy text depends on whether the player owns an energy item.
            if (CurrencyManager.EnergyItems > 0)
            {
                description = I2.Loc.ScriptLocalization.Get("Souvenirs/SOUVENIR_NO_ENERGY_HAS_ITEM");
            }
            else
            {
                description = I2.Loc.ScriptLocalization.Get("Souvenirs/SOUVENIR_NO_ENERGY_NO_ITEM");
            }
            EnergyUpgradeButton.gameObject.SetActive(true);
            EnergyUpgradeButton.SetCurrentEnergyItem();
        }
        else if (CurrencyManager.OwnedItemsSize + ItemBackpackSize > CurrencyManager.BackpackCapacity)
        {
            // Example: 18 owned items plus a 3-slot item exceed a capacity of 20, so the items
            // dim, and a bigger backpack is offered if NextBackpackId is positive.
            AlphaItemsScript.enabled = true;

            if (CurrencyManager.NextBackpackId > 0)
            {
                BuyBackpackButton.gameObject.SetActive(true);

                BuyBackpackButton.SetCurrentBackpack(
                    CurrencyManager.BackpackImageUrl,
                    true,
                    CurrencyManager.NextBackpackId,
                    CurrencyManager.OwnedItemsSize,
                    CurrencyManager.BackpackCapacity);

                BuyBackpackButton.GetComponent<AlphaScript>().Animate(0f, 1f, 1f);

                description = I2.Loc.ScriptLocalization.Get("Souvenirs/SOUVENIR_BACKPACK_FULL");
            }
            else
            {
                description = I2.Loc.ScriptLocalization.Get("Souvenirs/SOUVENIR_BACKPACK_FULL_LARGEST_BACKPACK");
            }
            // The photo dims to 0.2 alpha whenever the backpack is too full, with or without a
            // backpack offer.
            animateToAlpha = 0.2f;
        }
        else
        {
            AlphaItemsScript.alpha = 1.0f;
            StartButton.SetActive(true);
            StartButton.GetComponent<AlphaScript>().Animate(0f, 1f, 1f);
        }
        
        // The photo loads only the first time; later calls just set its alpha.
        if (SouvenirPhoto.Image.sprite == null)
		{
            StartCoroutine(LoadPhoto(results["image_url"] + string.Empty, animateToAlpha));
        } else
        {
            SouvenirPhoto.Image.GetComponent<AlphaScript>().alpha = animateToAlpha;
        }

		SouvenirDescription.GetComponent<TextMeshPro>().text = description;
    }
	
	private IEnumerator LoadPhoto(string url, float animateToAlpha = 1.0f)
	{
		PhotoLoadingObject.SetActive(true);

		// The loading object shows for at least 0.44 seconds before the image request starts, and
		// the load callback hides it.
		yield return Yielders.Get(0.44f);

		SouvenirPhoto.LoadImage(url, delegate() {
            PhotoLoadingObject.SetActive(false);
        }, animateToAlpha);
		yield return null;
	}

    public void Play()
    {
        // Only PLAY souvenirs with a scene name and a positive job id can start; other calls do
        // nothing.
        if (SouvenirViewType.Equals("PLAY") && !string.IsNullOrEmpty(SceneName) && JobId > 0)
        {
            // The local check comes first: with 5 tickets and a price of 8, the popup reports 3
            // missing and no request is sent.
            if (ticketsPrice > CurrencyManager.Tickets)
            {
                CurrencyManager.ShowInsufficientTicketsPopUp(ticketsPrice - CurrencyManager.Tickets);
            }
            else
            {
                Souvenir.StartSouvenir(SouvenirId, delegate (bool success, int missingTickets)
                {
                    if (success)
                    {
                        // Tickets are subtracted locally only after the server confirms; the scene
                        // is then loaded with the passed parameters.
                        CurrencyManager.Tickets -= ticketsPrice;
                        ParameterPassing.PutParameter("souvenir_sprite_name", results["sprite_name"] + string.Empty);
                        ParameterPassing.PutParameter("souvenir_item_image_url", results["item_image_url"] + string.Empty);
                        ParameterPassing.PutParameter("souvenir_id", SouvenirId + string.Empty);
                        ParameterPassing.PutParameter("job_id", JobId + string.Empty);

                        SceneLoadingScript.Load(SceneName, false);
                    }
                    else if (missingTickets > 0)
                    {
                        // A server refusal with missing tickets shows the same popup; other
                        // failures are silent.
                        CurrencyManager.ShowInsufficientTicketsPopUp(missingTickets);
                    }
                });
            }
        }
    }
    void Update()
    {
        // Checked every 60th frame; the cost text and symbols update on any factor change, but the
        // button state is redone only when the new cost exceeds energy.
        if (Time.frameCount % 60 == 0 && weatherEnergyFactor != Player.WeatherEnergyFactor)
        {
            weatherEnergyFactor = Player.WeatherEnergyFactor;
            EnergyCostWithFactor = EnergyCost * weatherEnergyFactor;
            EnergyCostText.text = (int)Mathf.Round(EnergyCostWithFactor) + string.Empty;
            EnergySymbols.Refresh();
            if (EnergyCostWithFactor > CurrencyManager.Energy)
            {
                LoadDynamicBackpackItems();
            }
        }
    }
    public void RefreshPopup()
    {
        // Resets the start button's clicked flag so it can be pressed again.
        StartButton.GetComponent<SouvenirButtonScript>().clicked = false;
        Dictionary<string, string> bundle = ParameterPassing.GetResultBundle();
        if(bundle != null)
        {
            if (bundle.ContainsKey("item_bought") || bundle.ContainsKey("item_consumed"))
            {
                int itemBought = 0, itemConsumed = 0;

                if (bundle.ContainsKey("item_bought"))
                {
                    int.TryParse(bundle["item_bought"], out itemBought);
                }
                if (bundle.ContainsKey("item_consumed"))
                {
                    int.TryParse(bundle["item_consumed"], out itemConsumed);
                }

                // Only a value of exactly 1 for either key triggers the refresh.
                if (itemBought == 1 || itemConsumed == 1)
                {
                    StartCoroutine(WaitForCurrencyManager());
                }
            }
        }
    }
    private IEnumerator WaitForCurrencyManager()
    {
        // Polls every 0.25 seconds until CurrencyManager finishes loading, so the state uses
        // updated energy and backpack values.
        while (CurrencyManager.Loading)
        {
            yield return Yielders.Get(0.25f);
        }
        Debug.Log(CurrencyManager.NextBackpackId);
        LoadDynamicBackpackItems();
    }
}
