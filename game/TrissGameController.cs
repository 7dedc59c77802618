/*
 * Runs a scratch-card lottery. After a one-second pause it fetches a result from the server, adds
 * the winning reward three times and each losing reward twice, shuffles them and deals them onto
 * the squares one by one. While loading, the question marks flash and the close button is
 * disabled; once the squares are set or the load fails, the flashing ends and the button returns.
 * With ScratchEnabled set, holding the mouse scratches covers under the pointer. When every square
 * reports finished, or AutoScratch is called, done is set and the win animation plays, ending with
 * a click on the close button. The flags ScratchEnabled, loadFailed and done coordinate these
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrissGameController : MonoBehaviour 
{
	public GameObject Content;
	public TrissSquare[] TrissSquares;
	public GameObject QuestionMarks;
	public ParticleSystem ScratchParticleSystem;
	public Sprite CoinsSprite, TicketsSprite;
	public TrissCloseButton CloseButton;
	public bool done;

	/// <summary>
	/// Filled by putIntoObjectList and shuffled before SetUpSquares reads it by index.
	/// </summary>
	private IList<TrissObject> TrissObjects = new List<TrissObject>();

	private bool mouseIsDown;
	private bool loadFailed;
	public bool ScratchEnabled;
	private ParticleSystem.EmissionModule psemit;

    void Start () 
	{
		StartCoroutine(flashAllQuestionMarks());
		ScratchParticleSystem.Stop();
		psemit = ScratchParticleSystem.emission;
		psemit.enabled = false;
		StartCoroutine(loadItems());
	}
	
	/// <summary>
	/// The close button stays disabled until the question-mark flashing ends, which waits for
	/// ScratchEnabled or a failed load.
	/// </summary>
	IEnumerator loadItems ()
	{
		CloseButton.Disable();
		WaitForSeconds w = Yielders.Get(1f);
		yield return w;

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		WwwManager.DoPost(WwwManager.API_URL + "get_lottery_ticket.php", parameters,
			(string results) =>
			{
				// Marked failed first, so every early exit below also ends the flashing loop. It
				// is cleared only after the list is fully built.
				loadFailed = true;
				if (results != null)
				{
					IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(results);

					bool bSuccess = dic.Contains("success") && (bool)dic["success"];
					if (bSuccess)
					{
						int tempCode = -1;
						// Only a success flag together with code 0 builds the board. The win type
						// then picks which result key ParameterPassing receives.
						if (int.TryParse(dic["code"] + string.Empty, out tempCode) && tempCode == 0)
						{
							IDictionary data = (IDictionary)dic["data"];
							IList losses = (IList)data["losses"];
							IDictionary win = (IDictionary)data["win"];


							if (win["type"].Equals("ITEM"))
							{
								ParameterPassing.PutResult("only_show_item", win["id"] + string.Empty);
							}
							else if (win["type"].Equals("TICKETS"))
							{
								ParameterPassing.PutResult("only_show_tickets", win["amount"] + string.Empty);
							}
							else if (win["type"].Equals("COINS"))
							{
								ParameterPassing.PutResult("only_show_cash", win["amount"] + string.Empty);
							}

							// The win appears three times. With two losses, the list holds 3 + 2×2
							// = 7 objects.
							putIntoObjectList(win, true);
							putIntoObjectList(win, true);
							putIntoObjectList(win, true);


							for (int i = 0; i < losses.Count; i++)
							{
								IDictionary lost = (IDictionary)losses[i];
								putIntoObjectList(lost);
								putIntoObjectList(lost);
							}

							shuffleItems(TrissObjects);
							loadFailed = false;
							StartCoroutine(SetUpSquares (TrissObjects));
						}
					}
				}
			}, false);
		yield return null;
	}

	public IEnumerator SetUpSquares (IList<TrissObject> trissObjects)
	{
		int square = 0;
		// Each square takes the object at its own index, so the list needs at least
		// TrissSquares.Length entries. Squares appear 0.1 seconds apart, and scratching is enabled
		// only after the last one.
		while(square < TrissSquares.Length)
		{
			TrissSquares[square].SetUpTrissObject(trissObjects[square]);
			square++;
            WaitForSeconds w = Yielders.Get(0.1f);
            yield return w;
        }
		ScratchEnabled = true;

	}

	void Update()
	{
		// mouseIsDown keeps the held state between frames. Releasing the button also stops the
		// scratch particles emitting.
		if (Input.GetMouseButtonDown(0))
		{
			mouseIsDown = true;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mouseIsDown = false;

			psemit.enabled = false;
		}

		if (mouseIsDown && ScratchEnabled)
		{

			Ray ray = CameraHandler.Instance(gameObject).GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			Vector2 rayOrigin = new Vector2 (ray.origin.x, ray.origin.y);
			// A circle cast with a zero direction acts as an overlap test of radius 0.2 around the
			// pointer's world position.
			RaycastHit2D[] hits = Physics2D.CircleCastAll ( rayOrigin, 0.2f ,  new Vector2 (0,0));

			bool hitAScratchItem = false;
			if (hits.Length > 0)
			{
				for(int i = 0; i < hits.Length; i++)
				{
					if (hits[i].transform.gameObject.tag == "ScratchItem")
					{
						// Each hit cover is removed and completion is rechecked at once; the done
						// flag keeps a second win animation from starting.
						hits[i].transform.gameObject.GetComponent<TrissScratchItem>().RemoveScratchItem();
						CheckIfAllSquaresAreReady ();
						hitAScratchItem = true;
					}
				}

				if(hitAScratchItem)
				{
					// The particles follow the pointer but keep their own z. Emission switches on
					// at the first hit and stays on until the button is released.
					ScratchParticleSystem.transform.position = new Vector3(rayOrigin.x, rayOrigin.y, ScratchParticleSystem.transform.position.z);

					if (!psemit.enabled)
					{
						if(!ScratchParticleSystem.isPlaying)
						{
							ScratchParticleSystem.Play();
						}
						psemit.enabled = true;
					}
				}
			}
		}
	}
	void CheckIfAllSquaresAreReady ()
	{
		if(done)
		{
			return;
		}
		// With no squares the flag stays false, so the game cannot complete through this check.
		bool allFinnished = false;
		for (int i = 0; i < TrissSquares.Length; i++)
		{
			if(!TrissSquares[i].Finnished)
			{
				allFinnished = false;
				break;
			}
			else
			{
				allFinnished = true;
			}
		}
		
		if(allFinnished)
		{
			done = true;
			StartCoroutine(startWinAnimation());
		}
	}

	#region Animations
	IEnumerator flashAllQuestionMarks ()
	{

	    WaitForSeconds w = Yielders.Get(1f);

	    yield return w;

		QuestionMarks.GetComponent<AlphaScript>().Animate(1, 0, 0.2f);

	    w = Yielders.Get(0.4f);

	    yield return w;

		QuestionMarks.GetComponent<AlphaScript>().Animate(0, 1, 0.2f);

	    w = Yielders.Get(0.4f);

	    yield return w;

		QuestionMarks.GetComponent<AlphaScript>().Animate(1, 0, 0.2f);

	    w = Yielders.Get(0.4f);

	    yield return w;

		QuestionMarks.GetComponent<AlphaScript>().Animate(0, 1, 0.2f);

	    w = Yielders.Get(0.4f);

	    yield return w;

		QuestionMarks.GetComponent<AlphaScript>().Animate(1, 0, 0.2f);

		// Keeps flashing until the squares are set or loading fails, then ends hidden before
		// enabling the close button.
		while (!ScratchEnabled && !loadFailed)
		{
		    w = Yielders.Get(0.4f);

		    yield return w;

			QuestionMarks.GetComponent<AlphaScript>().Animate(0, 1, 0.2f);

		    w = Yielders.Get(0.4f);

		    yield return w;

			QuestionMarks.GetComponent<AlphaScript>().Animate(1, 0, 0.2f);
		}

		StartCoroutine(CloseButton.Enable());
	}

    #endregion



    private void putIntoObjectList(IDictionary trissObject, bool isWinningSquare = false)
	{
		TrissObject newTrisObject = new TrissObject ();

		// An unknown type leaves the default Type and an Amount of 0. A non-numeric amount makes
		// int.Parse throw.
		string trissObjectType = trissObject ["type"] + string.Empty;
		if (trissObjectType == "COINS")
		{
			newTrisObject.Type = TrissObjectTypes.COINS;
			newTrisObject.ImageSprite = CoinsSprite;
			newTrisObject.Amount = int.Parse(trissObject ["amount"] + string.Empty);
		}
		else if (trissObjectType == "TICKETS")
		{
			newTrisObject.Type = TrissObjectTypes.TICKETS;
			newTrisObject.ImageSprite = TicketsSprite;
			newTrisObject.Amount = int.Parse(trissObject ["amount"] + string.Empty);
		}
		else if (trissObjectType == "ITEM")
		{
			newTrisObject.Type = TrissObjectTypes.ITEM;
			string imageUrl = trissObject ["image_url"] + string.Empty;
			newTrisObject.ImageUrl = imageUrl;
			// An item always counts as one, whatever the server sent.
			newTrisObject.Amount = 1;
		}

		if(isWinningSquare)
		{
			newTrisObject.IsWinningSqure = true;
		}

		TrissObjects.Add (newTrisObject);
	}

	public void AutoScratch ()
	{

		for(int i = 0; i < TrissSquares.Length; i++)
		{
			// Applies the same z shift that ShowWinSquare gives each scratch layer, without
			// waiting for the player to scratch.
			Vector3 pos = TrissSquares[i].ScratchItemsContainer.transform.position;
			pos.z = pos.z + 1;
			TrissSquares[i].ScratchItemsContainer.transform.position = pos;
		}
		done = true;
		StartCoroutine(startWinAnimation());
	}

	IEnumerator startWinAnimation ()
	{
		// Reveals the winning squares 0.4 seconds apart. The first two hide after their first
		// animation, while later ones keep the full animation. The sound plays 2 seconds later,
		// and after 4 more seconds Clicked finds done set and closes the popup.
		int currentWinSquare = 0;
		CloseButton.Disable();
		for (int i = 0; i < TrissSquares.Length; i++)
		{
			if (TrissSquares [i].IsWinningSqure)
			{
				currentWinSquare++;
				bool hideAfterFirstAnimation = currentWinSquare < 3;
				TrissSquares [i].ShowWinSquare (hideAfterFirstAnimation);
			    WaitForSeconds w = Yielders.Get(0.4f);
			    yield return w;
            }
		}

	    WaitForSeconds wait = Yielders.Get(2f);
	    yield return wait;

		AudioHandler.Instance.PlayAllCorrectSound();

        wait = Yielders.Get(4f);
        yield return wait;

		CloseButton.Clicked();
	}

	private void shuffleItems (IList<TrissObject> items)
	{
		for (int t = 0; t < items.Count; t++)
		{
			TrissObject tmp = items[t];
			// Random.Range with int arguments excludes the upper bound, so r runs from t to
			// Count-1. Each slot therefore swaps with itself or a later slot, which is a
			// Fisher-Yates shuffle.
			int r = UnityEngine.Random.Range (t, items.Count);
			items[t] = items[r];
			items[r] = tmp;
		}
	}
}
