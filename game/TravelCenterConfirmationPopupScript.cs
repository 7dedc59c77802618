/*
 * Fills a confirmation popup with one route's ticket details, decides which transport card to show
 * as owned or offer for sale, and runs the ticket purchase. SetTravelWay must run first: it stores
 * the route that BuyTicket and BoughtCard later read, resets the button and card visuals, and then
 * slides the popup in. BuyTicket checks the local coin balance, shows a loading overlay and sends
 * the purchase. Its callback hides the overlay and branches on the returned code. Showing and
 * closing use the same slide-and-fade coroutine pattern, moving the popup between local y 0 and
 * -15.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class TravelCenterConfirmationPopupScript : MonoBehaviour
{
	public TravelCenter TravelCenter;

	public GameObject Background;
	public GameObject LoadingContainer;
	public GameObject FlightTicketTop;
	public GameObject TrainTicketTop;
	public GameObject FerryTicketTop;
	public GameObject BusTicketTop;
	public TravelWay TravelWay;
	public TextMeshPro TicketDestinationName;
	public TextMeshPro TicketCost;
	public TextMeshPro TicketEnergy;
	public TextMeshPro TicketDeparture;
	public TextMeshPro PopupCost;
	public TextMeshPro PopupTicketDiscount;
	public BuyTicketItemButton ItemButton;
	public SpriteRenderer CardSpriteRenderer;
	public GameObject HasCardObject;
	public GameObject BuyCardObject;
	public Sprite PremiumCardSprite;
	public Sprite FlightCardSprite;
	public Sprite TrainCardSprite;
	public Sprite BoatCardSprite;
	public Sprite BusCardSprite;

	public SpriteRenderer OwnedButtonBackground;
	public SpriteRenderer ButtonBackground;
	public SpriteRenderer Button;

	/// <summary>
	/// Swaps the purchasable button look for the owned look. SetTravelWay turns the purchasable
	/// look back on first, so this holds only for the route currently shown.
	/// </summary>
	private void setItemOwned() {
		ButtonBackground.enabled = false;
		Button.enabled = false;
		OwnedButtonBackground.enabled = true;
	}

	public void SetTravelWay(TravelWay t) {
		this.TravelWay = t;

		// Reset to the purchasable look so that an owned state from the previously shown route
		// does not carry over when the popup is reused.
		ButtonBackground.enabled = true;
		Button.enabled = true;
		OwnedButtonBackground.enabled = false;

		TicketDestinationName.text = t.DestinationCityName + ", " + t.DestinationCountryName;
		TicketCost.text = t.DiscountedPrice + string.Empty;
		PopupCost.text = t.DiscountedPrice + string.Empty;
		TicketEnergy.text = t.EnergyGain + "%";
		TicketDeparture.text = t.getWaitTimeTextLong(" ");
		// The discount shown is the full price minus the discounted price, e.g. 500 and 400 give
		// 100.
		PopupTicketDiscount.text = (t.Price - t.DiscountedPrice) + string.Empty;

		// Hide every ticket header and card indicator and clear the item id, so that only the
		// branch matching the transport type turns on its own parts. A type that matches no branch
		// leaves them all hidden.
		FlightTicketTop.SetActive(false);
		TrainTicketTop.SetActive(false);
		FerryTicketTop.SetActive(false);
		BusTicketTop.SetActive(false);

		HasCardObject.SetActive(false);
		BuyCardObject.SetActive(false);
		ItemButton.ItemId = 0;

		// Each transport type follows the same pattern. A premium card counts as owned for every
		// type. Otherwise the type's own card decides whether the owned marker shows or the buy
		// offer appears with that card's item id.
		if (t.TransportationType == TransportationTypes.FLIGHT) {
			FlightTicketTop.SetActive(true);
			if (TravelCenter.HasPremiumCard) {
				CardSpriteRenderer.sprite = PremiumCardSprite;
				HasCardObject.SetActive(true);
				setItemOwned();
			}
			else {
				CardSpriteRenderer.sprite = FlightCardSprite;
				HasCardObject.SetActive(TravelCenter.HasFlightCard);
				BuyCardObject.SetActive(!TravelCenter.HasFlightCard);

				if (!TravelCenter.HasFlightCard) {
					ItemButton.ItemId = 2;
				} else {
					setItemOwned();
				}
			}
		} else if (t.TransportationType == TransportationTypes.TRAIN) {
			TrainTicketTop.SetActive(true);
			if (TravelCenter.HasPremiumCard) {
				CardSpriteRenderer.sprite = PremiumCardSprite;
				HasCardObject.SetActive(true);
				setItemOwned();
			}
			else {
				CardSpriteRenderer.sprite = TrainCardSprite;
				HasCardObject.SetActive(TravelCenter.HasTrainCard);
				BuyCardObject.SetActive(!TravelCenter.HasTrainCard);

				if (!TravelCenter.HasTrainCard) {
					ItemButton.ItemId = 8;
				} else {
					setItemOwned();
				}
			}
		} else if (t.TransportationType == TransportationTypes.BOAT) {
			FerryTicketTop.SetActive(true);
			if (TravelCenter.HasPremiumCard) {
				CardSpriteRenderer.sprite = PremiumCardSprite;
				HasCardObject.SetActive(true);
				setItemOwned();
			}
			else {
				CardSpriteRenderer.sprite = BoatCardSprite;
				HasCardObject.SetActive(TravelCenter.HasBoatCard);
				BuyCardObject.SetActive(!TravelCenter.HasBoatCard);

				if (!TravelCenter.HasBoatCard) {
					ItemButton.ItemId = 9;
				} else {
					setItemOwned();
				}
			}
		} else if (t.TransportationType == TransportationTypes.BUS) {
			BusTicketTop.SetActive(true);
			if (TravelCenter.HasPremiumCard) {
				CardSpriteRenderer.sprite = PremiumCardSprite;
				HasCardObject.SetActive(true);
				setItemOwned();
			}
			else {
				CardSpriteRenderer.sprite = BusCardSprite;

				HasCardObject.SetActive(TravelCenter.HasBusCard);
				BuyCardObject.SetActive(!TravelCenter.HasBusCard);

				if (!TravelCenter.HasBusCard) {
					ItemButton.ItemId = 10;
				} else {
					setItemOwned();
				}
			}
		}

		// Slide in only after every label and indicator has been set.
		StartCoroutine(showPopup());
	}

	public void BuyTicket() {
		// Compares against the locally known coin balance. The callback's code 2 path handles the
		// case where the purchase is still refused for lack of coins.
		if (TravelWay.DiscountedPrice <= CurrencyManager.Coins) {
			ShowLoading();
			// Code 0 records the purchase, stores the ticket id, passes it as ticket_id to the
			// priority purchase popup, and refreshes coins and the ticket lists. Code 1 only
			// records the purchase and closes.
			TravelWay.Buy(delegate(bool success, int code, long ticketId) {
				HideLoading();
				if (success) {
					if (code == 0) {
						PlayerPrefs.SetInt("BOUGHT_TICKET", 1);
						TravelWay.TicketId = ticketId;
						ParameterPassing.PutParameter("ticket_id", ticketId + string.Empty);
						PopupsManager.Instance.ShowPopup("DeparturePurchasePrioPopup", true, true);
						ClosePopup();
						CurrencyManager.RefreshCoinsAndTickets();
						TravelTicketsManager.Instance.Refresh(false, delegate () {
							TravelCenter.Instance.RefreshAllTickets();
						});
					} else if (code == 1) {
						PlayerPrefs.SetInt("BOUGHT_TICKET", 1);
						ClosePopup();
					} else if (code == 2) {
						CurrencyManager.RefreshCoinsAndTickets(delegate () {
							// The shortfall is computed from the refreshed balance, e.g. a price
							// of 400 with 250 coins shows 150.
							CurrencyManager.ShowInsufficientCoinsPopUp(TravelWay.DiscountedPrice - CurrencyManager.Coins);
						});
					}
				} else {
					ClosePopup();
				}
			});
			// Runs straight after the request is sent, before the callback fires, so the popup
			// starts closing while the purchase is still pending.
			ClosePopup();
		} else {
			// The shortfall is price minus current coins, e.g. 400 and 250 give 150.
			CurrencyManager.ShowInsufficientCoinsPopUp(TravelWay.DiscountedPrice - CurrencyManager.Coins);
		}
	}

	/// <summary>
	/// Marks the card as owned after a card purchase. It then refreshes the travel center and, once
	/// that finishes, rewrites both cost labels from the stored route's discounted price as read at
	/// that point.
	/// </summary>
	public void BoughtCard() {
		ItemButton.ItemId = 0;
		HasCardObject.SetActive(true);
		BuyCardObject.SetActive(false);
		TravelCenter.Refresh(delegate () {
			TicketCost.text = TravelWay.DiscountedPrice + string.Empty;
			PopupCost.text = TravelWay.DiscountedPrice + string.Empty;
		});
	}

	public void ShowPopup() {
		StartCoroutine(showPopup());		
	}

	public void ClosePopup() {
		StartCoroutine(closePopup());
	}

	/// <summary>
	/// Disables the background collider so it stops taking clicks, fades the background out over
	/// 0.2 s, and slides the popup toward local y -15 over one second. Each frame lerps from the
	/// current position rather than the start, with t rising from 0 to 1, so the motion slows near
	/// the end. The assignment after the loop snaps the popup exactly onto the target.
	/// </summary>
	IEnumerator closePopup() {
		Background.GetComponent<Collider2D>().enabled = false;
		float startTime = Time.time;
		float animationTime = 1f;
		Vector3 toPosition = new Vector3(gameObject.transform.localPosition.x, -15, gameObject.transform.localPosition.z);
		Background.GetComponent<AlphaScript>().Animate(1, 0, 0.2f);

		while (Time.time < startTime + animationTime) {
			gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, toPosition, (Time.time - startTime) / animationTime);
			yield return null;
		}

		gameObject.transform.localPosition = toPosition;
		yield return null;
	}

	/// <summary>
	/// Mirrors closePopup: it re-enables the background collider, fades the background in, and
	/// slides the popup to local y 0.
	/// </summary>
	IEnumerator showPopup()	{
		Background.GetComponent<Collider2D>().enabled = true;
		float startTime = Time.time;
		float animationTime = 1f;
		Vector3 toPosition = new Vector3(gameObject.transform.localPosition.x, 0, gameObject.transform.localPosition.z);
		Background.GetComponent<AlphaScript>().Animate(0, 1, 0.2f);

		while (Time.time < startTime + animationTime)
		{
			gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, toPosition, (Time.time - startTime) / animationTime);
			yield return null;
		}

		gameObject.transform.localPosition = toPosition;
		yield return null;
	}

	public void HideLoading() {
		// The target moves the overlay to local y -10 and keeps its current depth.
		var ToPosition = new Vector3(0, -10, LoadingContainer.gameObject.transform.localPosition.z);
		StartCoroutine(HideLoadingAnimation(ToPosition));
	}

	/// <summary>
	/// Moves the overlay and shrinks it to zero scale over 0.58 s, waits the same length of time,
	/// then deactivates it so ShowLoading can activate it again.
	/// </summary>
	public IEnumerator HideLoadingAnimation(Vector3 ToPosition)
	{		
		var animTime = 0.58f;
		LeanTween.move(LoadingContainer.gameObject, ToPosition, animTime).setEase(LeanTweenType.easeInOutCubic);
		LeanTween.scale(LoadingContainer.gameObject, Vector3.zero, animTime).setEase(LeanTweenType.easeOutCubic);

		yield return Yielders.Get(animTime);
		LoadingContainer.SetActive(false);
	}

	public void ShowLoading() {		
		LoadingContainer.SetActive(true);
		// Places the overlay at world x and y 0 and keeps its depth.
		LoadingContainer.gameObject.transform.position = new Vector3(0f, 0f, LoadingContainer.gameObject.transform.position.z);
	}
}
