/*
 * Runs the globe scene in one of two modes picked by the static MONITOR flag. Player mode shows
 * stars, locks, friends and the user's trip paths. Monitor mode shows user counters, cycles
 * through locations and polls the server every 30 seconds. Travel() stores parameters and loads
 * the scene, and Awake reads them back. Start runs slowLoad, which may connect to Facebook before
 * calling loadGlobe. The server's response to loadGlobe then drives renderPositions,
 * renderFriends, loadTrip and the follow-up coroutines, while Update turns taps into zoom resets
 * or Clicked messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

public class GlobeScript : MonoBehaviour
{
    /// <summary>
    /// Read by Awake, Start, loadGlobe, renderPositions and Update to choose between player and
    /// monitor mode. Being static, it keeps its value across scene loads.
    /// </summary>
    public static bool MONITOR = false;
    
    /// <summary>
    /// Monitor-mode counters, written by loadGlobe on the first response and by refreshMonitor on
    /// each later poll.
    /// </summary>
    public TMPro.TextMeshPro PlayersNowText;
    public TMPro.TextMeshPro PlayersTodayText;
    public TMPro.TextMeshPro PlayersActiveTodayText;
    /// <summary>
    /// Played by refreshMonitor when the server's last purchase id changes from a previously seen
    /// nonzero value.
    /// </summary>
    public AudioSource NewPurchase;
    public GlobeLocationPopupScript Popup;
    public GlobeZoomer Zoomer;
    public GameObject PositionTemplate;
    public GameObject PathTemplate;
    public GameObject PathsContainer;
    public GameObject BackButton;
    public GameObject GlobeUI;
    public GameObject GlobeMonitorUI;
    /// <summary>
    /// Scene locations matched by LocationId against server ids. A server id with no entry here is
    /// logged and gets no pinpoint.
    /// </summary>
    public GlobeLocationScript[] GlobeLocations;
    public float GlobeSize;
    /// <summary>
    /// Set after the first successful globe response is rendered, before the travel or
    /// show-location step starts. It stays false if the response is null.
    /// </summary>
    public bool Loaded = false;
    public IList<GlobeLocationPinpointScript> globeLocationPinpoints;
    public GlobeTraveler Traveler;
    public GlobeCityListScript CityList;
    /// <summary>
    /// Both cameras are fetched from CameraHandler in Start and fetched again in Update while still
    /// null.
    /// </summary>
    public Camera orthographicCamera;
    public Camera perspectiveCamera;

    /// <summary>
    /// Friend ids from Facebook. When set, loadGlobe sends them joined by commas as the f
    /// parameter.
    /// </summary>
    private string[] friends;
    /// <summary>
    /// World point under the pointer at press time. Update compares it with the release point to
    /// tell a tap from a drag.
    /// </summary>
    private Vector3 startPosition = new Vector3();
    /// <summary>
    /// Time of the last press, overwritten on every press in Update.
    /// </summary>
    private float doubleTapTime = Mathf.NegativeInfinity;
    /// <summary>
    /// Set by Awake when travel parameters were found. It makes loadGlobe activate the Traveler
    /// instead of opening the player's city.
    /// </summary>
    private bool shouldTravel = false;
    /// <summary>
    /// Location the server reports as current. renderPositions gives that pinpoint the active
    /// button look.
    /// </summary>
    private long currentLocationId;
    /// <summary>
    /// Last purchase id seen in monitor mode. Zero means none seen yet, so the first poll cannot
    /// play the purchase sound.
    /// </summary>
    public long lastPurchaseId;

    //Travel from my current location to the specified location
    public static bool Travelling = false;

    /// <summary>
    /// The values go in as strings and Awake parses them back. travelType is stored as its int
    /// value and cast back to GlobeTravelerTypes there.
    /// </summary>
    public static void Travel(long userTicketId, long fromLocationId, long toLocationId, int travelType)
    {
        ParameterPassing.PutParameter("user_ticket_id", userTicketId + string.Empty);
        ParameterPassing.PutParameter("from_location_id", fromLocationId + string.Empty);
        ParameterPassing.PutParameter("to_location_id", toLocationId + string.Empty);
        ParameterPassing.PutParameter("transportation_type", travelType + string.Empty);

        GlobeScript.Travelling = true;

        //Load the globe!
        SceneLoadingScript.Load("GlobeScene", false);
    }

    /// <summary>
    /// In player mode, the key user_ticket_id is taken as the sign that Travel() was called. When
    /// it is present, the trip fields are copied into Traveler and the visit is marked as a travel
    /// visit.
    /// </summary>
    private void Awake()
    {
        if (!MONITOR)
        {
            GlobeMonitorUI.SetActive(false);
            GlobeUI.SetActive(true);

            var parameters = ParameterPassing.GetParameterBundle();
            if (parameters != null)
            {
                if (parameters.ContainsKey("user_ticket_id"))
                {
                    ParameterPassing.ClearParameters();

                    // TryParse leaves 0 in a field when the text isn't numeric, but the int.Parse
                    // for transportation_type throws on such text.
                    long.TryParse(parameters["user_ticket_id"], out Traveler.UserTicketId);
                    long.TryParse(parameters["from_location_id"], out Traveler.FromLocationId);
                    long.TryParse(parameters["to_location_id"], out Traveler.ToLocationId);
                    Traveler.TravelType = (GlobeTravelerTypes)int.Parse(parameters["transportation_type"]);
                 
                    shouldTravel = true;

                    var facebookParameters = new Dictionary<string, object>();
                    facebookParameters["location"] = parameters["to_location_id"];
                    // Logs a traveled app event carrying the destination location id.
                    FB.LogAppEvent("traveled", 1, facebookParameters);

                    BackButton.SetActive(false);

                }
            }

            // Only a plain visit starts the main theme. A travel visit logs a different view name.
            if (!shouldTravel)
            {
                GoogleAnalyticsManager.Instance.LogView("Globe");

                AudioHandler.Instance.PlayMainThemeSound(0.6F, 0);
            }
            else
                GoogleAnalyticsManager.Instance.LogView("Globe - Travel");
        }
        else
        {
            // Monitor mode swaps in the monitor UI and skips parameter handling entirely.
            GlobeUI.SetActive(false);
            GlobeMonitorUI.SetActive(true);
        }
    }

    /// <summary>
    /// In monitor mode the screen goes fullscreen and the page function SetFullscreen is called
    /// with 1. In player mode the app is activated with Facebook.
    /// </summary>
    void Start()
    {
        if (!MONITOR)
            FacebookMethods.ActivateApp();
        else
        {
            Screen.fullScreen = true;
            Application.ExternalCall("SetFullscreen", 1);
        }

        // slowLoad runs up to its first yield here, so the camera lookups below finish before it
        // resumes.
        StartCoroutine(slowLoad());

        perspectiveCamera = CameraHandler.Instance(gameObject).PerspectiveCamera.GetComponent<Camera>();
        orthographicCamera = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
    }

    /// <summary>
    /// Picks how to reach loadGlobe. In monitor mode, or when the FBConnected pref is 0, it calls
    /// loadGlobe directly. Otherwise it connects to Facebook and fetches friends first. A failed
    /// connect still ends in loadGlobe.
    /// </summary>
    IEnumerator slowLoad()
    {
        // wait so all components are properly initialized
        yield return Yielders.Get(1);

        if(MONITOR)
        {
            loadGlobe();
        }
        else if (PlayerPrefs.GetInt("FBConnected", 0) == 0)
        {
            loadGlobe();
        }
        else
        {
            Backpacker.ConnectToFacebook(delegate (bool success)
            {
                if (success)
                {
                    Backpacker.GetFacebookFriends(delegate (string[] friends)
                    {
                        // A non-null list is kept so that loadGlobe can send it to the server.
                        if (friends != null)
                            this.friends = friends;
                        else
                            Destroy(this.gameObject);

                        loadGlobe();
                    });
                }
                else
                    loadGlobe();

            }, FbConnectType.Unknown);
        }
    }

    /// <summary>
    /// Posts to the monitor or the player endpoint and renders the response. The response needs
    /// data.locations and data.current_location_id, plus data.friends in player mode or the
    /// counters in monitor mode. long.Parse throws on an empty or non-numeric counter. On a null
    /// response nothing is rendered, but loadTrip still runs in player mode.
    /// </summary>
    void loadGlobe()
    {
        var parameters = new Dictionary<string, string>();

        // Friends are sent only in player mode, and only after a successful Facebook fetch.
        if (!MONITOR && friends != null)
            parameters.Add("f", string.Join(",", friends));

        //Fetch data from server
        WwwManager.DoPost(WwwManager.API_URL + (GlobeScript.MONITOR ? "get_globe_monitor.php" : "get_globe.php"), parameters, delegate(string results)
        {
            if (results != null)
            {
                //Parse the result
                var o = (IDictionary)MiniJSON.Json.Deserialize(results);
                var data = (IDictionary)o["data"];
                var positionsObject = (IList)data["locations"];

                // Parsed before renderPositions, which marks the current location with it.
                long.TryParse(data["current_location_id"] + string.Empty, out currentLocationId);

                //Render all locations
                renderPositions(positionsObject);
                    
                if(!GlobeScript.MONITOR)
                {                   
                    var friendsObject = (IList)data["friends"];

                    renderFriends(friendsObject);
                    // CityList receives the same raw location list that renderPositions used.
                    CityList.SetCities(positionsObject);
                }
                else
                {
                    // Seeding lastPurchaseId here means the first refreshMonitor poll plays the
                    // sound only on a real change.
                    var usersNow = long.Parse(data["users_now"] + string.Empty);
                    var usersToday = long.Parse(data["new_users_today"] + string.Empty);
                    var activeUsersToday = long.Parse(data["active_users_today"] + string.Empty);
                    lastPurchaseId = long.Parse(data["last_purchase_id"] + string.Empty);
                  
                    this.PlayersNowText.text = "Just nu: " + usersNow;
                    this.PlayersTodayText.text = "Nya idag: " + usersToday;
                    this.PlayersActiveTodayText.text = "Aktiva idag: " + activeUsersToday;
                    
                    // Starts the endless location slideshow used on the monitor screen.
                    StartCoroutine(animatePositions());
                }

                Loaded = true;

                if(!GlobeScript.MONITOR)
                {
                    // When both globe, locations and trips are loaded, go to proper location or do travel
                    if (shouldTravel)
                        Traveler.gameObject.SetActive(true);
                    else
                        StartCoroutine(slowShowLocation());
                }
                else
                    StartCoroutine(refreshMonitor());
            }

            // Sits inside the callback, so the trip request goes out only after the globe response
            // has been handled.
            if (!GlobeScript.MONITOR)
                loadTrip();

        }, false);
    }

    /// <summary>
    /// After 3 s, shows each location that has a pinpoint for 6 s, closes it, then waits 2 s. When
    /// all locations are done, it starts a fresh run. With N pinpoints, one round after the first
    /// takes 8N seconds, so 5 pinpoints take 40 s, with 3 s more before each round.
    /// </summary>
    IEnumerator animatePositions()
    {
        yield return new WaitForSeconds(3);

        foreach (var gls in GlobeLocations)
        {
            // A location the server didn't send has no pinpoint and is skipped without any wait.
            if (gls.Pinpoint == null)
                continue;
          
            // show
            gls.Pinpoint.ShowMe(1, true, true);

            // wait 6 seconds
            yield return new WaitForSeconds(6);
            
            // close
            gls.Pinpoint.Popup.Close();
            gls.Pinpoint.Unclick();
            
            // wait 2 seconds
            yield return new WaitForSeconds(2);
        }

        // Starts a new copy of the coroutine before this one ends, so the cycle repeats for as
        // long as the object lives.
        StartCoroutine(animatePositions());

        yield break;
    }

    /// <summary>
    /// Half a second after loading in player mode, opens the pinpoint of Player.currentCityId. It
    /// passes false for ShowMe's last two arguments, where the button and the monitor slideshow
    /// pass true.
    /// </summary>
    IEnumerator slowShowLocation()
    {
        // wait for a fraction
        yield return Yielders.Get(0.5f);

        var gls = GlobeLocations.FirstOrDefault(x => x.LocationId == Player.currentCityId);

        if (gls != null && gls.Pinpoint != null)
        {
            gls.Pinpoint.ShowMe(1, false, false);
        }

        yield break;
    }

    /// <summary>
    /// Fetches the user's tickets and asks Traveler to draw one path per ticket from its travel
    /// type and its from and to ids. Nothing is drawn on a null response. Each ticket needs numeric
    /// travel_type_id, from_location_id and to_location_id, or the parse throws and stops the loop.
    /// </summary>
    void loadTrip()
    {
        WwwManager.DoPost(WwwManager.API_URL + "get_user_trip.php", null, delegate(string results)
        {
            if(results != null)
            {
                var o = (IDictionary)MiniJSON.Json.Deserialize(results);
                var data = (IDictionary)o["data"];
                var tickets = (IList)data["tickets"];

                for (int i = 0; i < tickets.Count; i++)
                {
                    var ticket = (IDictionary)tickets[i];
                    var travelType = (GlobeTravelerTypes)int.Parse(ticket["travel_type_id"] + string.Empty);
                    Traveler.DrawTravelPath(travelType, long.Parse(ticket["from_location_id"] + string.Empty), long.Parse(ticket["to_location_id"] + string.Empty));
                }
            }

        }, false);
    }

    /// <summary>
    /// Counts the true arguments. For example, (true, false, true, false) gives 2, which
    /// renderPositions uses as the stars earned.
    /// </summary>
    int countTrue(params bool[] args)
    { 
        return args.Count( t=> t); 
    }

    /// <summary>
    /// For each server location, builds a GlobeLocation model and finds the scene location with the
    /// same id. It then parents a fresh copy of PositionTemplate to it and links the location and
    /// the pinpoint both ways. Player mode also sets the button look, the lock and the star
    /// renderers. Monitor mode only enables the active button and hides the lock.
    /// </summary>
    void renderPositions(IList positionsObject)
    {
        for(var i=0; i<positionsObject.Count; i++)
        {            
            var positionObject = (IDictionary)positionsObject[i];

            // player mode
            if (!GlobeScript.MONITOR)
            {
                var id = long.Parse(positionObject["id"] + string.Empty);
                var name = positionObject["name"] + string.Empty;
                var requiredStars = int.Parse(positionObject["stars_required"] + string.Empty);
                var unlockPrice = int.Parse(positionObject["unlock_price"] + string.Empty);
                // The flags unlocked, visited and coming_soon are true only for 1. Any other
                // number reads as false.
                var unlocked = int.Parse(positionObject["unlocked"] + string.Empty) == 1;
                var visited = int.Parse(positionObject["visited"] + string.Empty) == 1;
                var comingSoon = int.Parse(positionObject["coming_soon"] + string.Empty) == 1;
                var star1Claimed = false;
                var star2Claimed = false;
                var star3Claimed = false;
                var star4Claimed = false;

                // Star flags are read only for visited locations, so an unvisited one counts zero
                // stars whatever the server sends.
                if (visited)
                {
                  
                    star1Claimed = int.Parse( positionObject["star1_claimed"] + string.Empty) == 1;
                    star2Claimed = int.Parse( positionObject["star2_claimed"] + string.Empty) == 1;
                    star3Claimed = int.Parse( positionObject["star3_claimed"] + string.Empty) == 1;
                    star4Claimed = int.Parse(positionObject["star4_claimed"] + string.Empty) == 1;
                }

                int starsEarned = countTrue(star1Claimed, star2Claimed, star3Claimed, star4Claimed);

                var globeLocation = new GlobeLocation
                {
                    Id = id,
                    Name = name,
                    RequiredStars = requiredStars,
                    UnlockPrice = unlockPrice,
                    ComingSoon = comingSoon,
                };

                // Locked only when the location is neither unlocked on the server nor affordable
                // with the player's stars. With RequiredStars 10, a player holding 12 stars sees
                // it open. A player holding 8 stars sees it locked unless unlocked is 1.
                globeLocation.Locked = false;
            
                //If not unlocked or not enough stars
                if (!unlocked && requiredStars > CurrencyManager.Stars)
                {
                    globeLocation.Locked = true;
                }

                GlobeLocationScript globeLocationScript = GlobeLocations.FirstOrDefault(x => x.LocationId == id);

                if (globeLocationScript != null)
                {
                    //Create pinpoint
                    GameObject pinpointObject = Instantiate(PositionTemplate);
                    // Setting transform.parent keeps the world transform, so the local position,
                    // rotation and scale are reset afterwards. The pinpoint is centred on the
                    // location, turned 180° about Y and given the template's local scale.
                    pinpointObject.SetActive(true);
                    pinpointObject.transform.parent = globeLocationScript.transform;
                    pinpointObject.transform.localPosition = Vector3.zero;
                    pinpointObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
                    pinpointObject.transform.localScale = PositionTemplate.transform.localScale;

                    //Set id to the location script
                    globeLocationScript.SetPosition(globeLocation);
                    // The location and the pinpoint reference each other. renderFriends and the
                    // show-location paths reach pinpoints through this link.
                    globeLocationScript.Pinpoint = pinpointObject.GetComponent<GlobeLocationPinpointScript>();
                    globeLocationScript.Pinpoint.Location = globeLocationScript;

                    //Visual effects
                    if (currentLocationId == id)
                    {
                        // The current location takes precedence over visited. Each branch enables
                        // one of the three button renderers and disables the other two.
                        globeLocationScript.Pinpoint.ButtonActive.GetComponent<Renderer>().enabled = true;
                        globeLocationScript.Pinpoint.ButtonInactive.GetComponent<Renderer>().enabled = false;
                        globeLocationScript.Pinpoint.ButtonVisited.GetComponent<Renderer>().enabled = false;
                    }
                    else if (visited)
                    {
                        globeLocationScript.Pinpoint.ButtonVisited.GetComponent<Renderer>().enabled = true;
                        globeLocationScript.Pinpoint.ButtonActive.GetComponent<Renderer>().enabled = false;
                        globeLocationScript.Pinpoint.ButtonInactive.GetComponent<Renderer>().enabled = false;
                    }
                    else
                    {    
                        globeLocationScript.Pinpoint.ButtonActive.GetComponent<Renderer>().enabled = false;
                        globeLocationScript.Pinpoint.ButtonVisited.GetComponent<Renderer>().enabled = false;
                        globeLocationScript.Pinpoint.ButtonInactive.GetComponent<Renderer>().enabled = true;
                    }

                    //Locked - strings and unlock buttons
                    if(!comingSoon)
                    {
                        // The lock is hidden only for locations that aren't coming soon and are
                        // unlocked or affordable. In every other case it keeps the template's
                        // state.
                        if (unlocked || CurrencyManager.Stars >= requiredStars)
                        {
                            globeLocationScript.Pinpoint.Lock.SetActive(false);
                        }
                    }

                    //Stars
                    switch(starsEarned)
                    {
                        // Each case enables the earned renderers for the first starsEarned stars
                        // and the not-earned renderers for the rest. Only four stars show
                        // StarCompleted. Renderers a case doesn't name keep the template's state.
                        case 0:                            
                            globeLocationScript.Pinpoint.StarCompleted.SetActive(false);

                            globeLocationScript.Pinpoint.Star1NotEarned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star2NotEarned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star3NotEarned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star4NotEarned.GetComponent<Renderer>().enabled = true;
                            break;
                        case 1:
                            globeLocationScript.Pinpoint.StarCompleted.SetActive(false);

                            globeLocationScript.Pinpoint.Star1Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star2NotEarned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star3NotEarned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star4NotEarned.GetComponent<Renderer>().enabled = true;
                            break;
                        case 2:
                            globeLocationScript.Pinpoint.StarCompleted.SetActive(false);

                            globeLocationScript.Pinpoint.Star1Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star2Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star3NotEarned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star4NotEarned.GetComponent<Renderer>().enabled = true;
                            break;
                        case 3:
                            globeLocationScript.Pinpoint.StarCompleted.SetActive(false);

                            globeLocationScript.Pinpoint.Star1Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star2Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star3Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star4NotEarned.GetComponent<Renderer>().enabled = true;
                            break;
                        case 4:
                            globeLocationScript.Pinpoint.StarCompleted.SetActive(true);

                            globeLocationScript.Pinpoint.Star1Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star2Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star3Earned.GetComponent<Renderer>().enabled = true;
                            globeLocationScript.Pinpoint.Star4Earned.GetComponent<Renderer>().enabled = true;
                            break;
                    }
                }
                else Debug.LogError("Add location for ID:" + id);
            }
            else // monitor mode
            {
                // Monitor entries need only id, name and current_users. No star or lock logic
                // applies.
                var id = long.Parse(positionObject["id"] + string.Empty);
                var name = positionObject["name"] + string.Empty;
                var currentUsers = long.Parse(positionObject["current_users"] + string.Empty);
                
                var globeLocation = new GlobeLocation
                {
                    Id = id,
                    Name = name,
                    CurrentUsers = currentUsers
                };

                globeLocation.Locked = false;

                GlobeLocationScript globeLocationScript = GlobeLocations.FirstOrDefault(x => x.LocationId == id);

                if(globeLocationScript != null)
                {
                    //Create pinpoint
                    GameObject pinpointObject = Instantiate(PositionTemplate);
                    pinpointObject.SetActive(true);
                    pinpointObject.transform.parent = globeLocationScript.transform;
                    pinpointObject.transform.localPosition = Vector3.zero;
                    pinpointObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
                    pinpointObject.transform.localScale = PositionTemplate.transform.localScale;

                    //Set id to the location script
                    globeLocationScript.SetPosition(globeLocation);
                    globeLocationScript.Pinpoint = pinpointObject.GetComponent<GlobeLocationPinpointScript>();
                    globeLocationScript.Pinpoint.Location = globeLocationScript;

                    // Every monitor pinpoint uses the active look with no lock.
                    globeLocationScript.Pinpoint.ButtonActive.GetComponent<Renderer>().enabled = true;
                    globeLocationScript.Pinpoint.Lock.SetActive(false);
                }
                else Debug.LogError("Add location for ID:" + id);
            }
        }
    }

    /// <summary>
    /// Adds each friend to the pinpoint of that friend's location. The lookup goes through the
    /// Location model that renderPositions sets, so this must run after renderPositions. A location
    /// id that wasn't rendered is logged.
    /// </summary>
    void renderFriends(IList friendsObject)
    {
        for(var i=0; i<friendsObject.Count; i++)
        {
            IDictionary friendObject = (IDictionary)friendsObject[i];

            long id = long.Parse(friendObject["id"] + string.Empty);
            long locationId = long.Parse(friendObject["location_id"] + string.Empty);
            string facebookId = friendObject["facebook_id"] + string.Empty;
            string name = friendObject["name"] + string.Empty;

            var friendScript = new GlobeLocationFriend
            {
                Id = id,
                FacebookId = facebookId,
                LocationId = locationId,
                Name = name
            };

            // The null check skips scene locations that the server didn't send, since those never
            // received a model.
            GlobeLocationScript gScript = GlobeLocations.FirstOrDefault(x => x.Location != null && x.Location.Id == locationId);
            if (gScript != null)
            {
                //Add instance of this character to the node
                gScript.Pinpoint.AddFriend(friendScript);
            }
            else Debug.LogError("No GlobeLocationScript found for location id " + friendScript.LocationId + "!");
        }
    }

    /// <summary>
    /// Re-fetches the cameras while they are null. In player mode, input is handled only when no
    /// travel, zoom animation, location popup or managed popup is active.
    /// </summary>
    void Update()
    {
        if(orthographicCamera == null)
            orthographicCamera = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();

        if(perspectiveCamera == null)
            perspectiveCamera = CameraHandler.Instance(gameObject).PerspectiveCamera.GetComponent<Camera>();
        
        if (!MONITOR)
        {
            if (!Traveler.gameObject.activeInHierarchy && !this.Zoomer.IsAnimating && !GlobeLocationPopupScript.IsShowing && !this.Popup.gameObject.activeInHierarchy)
            {
                // A missing PopupsManager counts as having no popups.
                if (!PopupsManager.Instance || PopupsManager.Instance.Popups.Count == 0) // Check if a popup is being shown
                {
                    bool doubleTap = false;

                    if (Input.GetMouseButtonDown(0))
                    {
                        startPosition = orthographicCamera.ScreenToWorldPoint(Input.mousePosition);

                        // Two presses within 0.3 s count as a double tap; the initial negative infinity
                        // prevents a false first match.
                        if (Time.time < doubleTapTime + 0.3f)
                            doubleTap = true;

                        doubleTapTime = Time.time;
                    }

                    // On the second press of a double tap, closes the popup and returns to the
                    // default zoom.
                    if (doubleTap)
                    {
                        Popup.Close();
                        Zoomer.DefaultZoom();
                    }
                    else if (Input.GetMouseButtonUp(0))
                    {
                        var endPosition = orthographicCamera.ScreenToWorldPoint(Input.mousePosition);
                        var deltaDistance = (endPosition - startPosition).magnitude;

                        // The tap threshold scales with zoom. At CurrentZoom 5 the pointer may
                        // move up to 1 world unit between press and release, and any larger move
                        // counts as a drag.
                        if (deltaDistance < 0.2 * Zoomer.CurrentZoom)
                        {
                            // Click anywhere on screen
                            Ray click = perspectiveCamera.ScreenPointToRay(Input.mousePosition);
                            Vector2 mousePos = new Vector2(click.origin.x, click.origin.y);

                            RaycastHit hit;
                            if (Physics.Raycast(click, out hit))
                            {
                                if (hit.distance < 45) // Max distance for clicking locations
                                {
                                    // Any hit object with a Clicked method responds, such as
                                    // GlobeShowLocationButton and GlobeShowTripButton. Objects
                                    // without one are ignored.
                                    hit.transform.SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
                                }
                                else print("Object to far away");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every 30 s, polls the monitor endpoint, updates the counters and stores each location's
    /// current_users on its Location model. The next cycle starts as soon as the request is sent,
    /// without waiting for the answer.
    /// </summary>
    IEnumerator refreshMonitor()
    {
        // wait 30 seconds
        yield return Yielders.Get(30);

        WwwManager.DoPost(WwwManager.API_URL + "get_globe_monitor.php", null, delegate (string results)
        {
            if (results != null)
            {
                //Parse the result
                var o = (IDictionary)MiniJSON.Json.Deserialize(results);
                var data = (IDictionary)o["data"];
                var positionsObject = (IList)data["locations"];
                var usersNow = long.Parse(data["users_now"] + string.Empty);
                var usersToday = long.Parse(data["new_users_today"] + string.Empty);
                var activeUsersToday = long.Parse(data["active_users_today"] + string.Empty);
                var lastPurchase = long.Parse(data["last_purchase_id"] + string.Empty);

                // If the stored id is 120 and the server sends 121, the sound plays. If the stored
                // id is 0, the new value is only recorded.
                if (this.lastPurchaseId != 0L && this.lastPurchaseId != lastPurchase)
                    this.NewPurchase.Play();

                this.lastPurchaseId = lastPurchase;
                this.PlayersNowText.text = "Just nu: " + usersNow;
                this.PlayersTodayText.text = "Nya idag: " + usersToday;
                this.PlayersActiveTodayText.text = "Aktiva idag: " + activeUsersToday;

                for (var i = 0; i < positionsObject.Count; i++)
                {
                    IDictionary positionObject = (IDictionary)positionsObject[i];

                    // monitor mode
                    var id = long.Parse(positionObject["id"] + string.Empty);
                    var currentUsers = long.Parse(positionObject["current_users"] + string.Empty);

                    GlobeLocationScript globeLocationScript = GlobeLocations.FirstOrDefault(x => x.LocationId == id);

                    if (globeLocationScript != null)
                    {
                        // Only the Location model's count changes here. No pinpoint is recreated.
                        globeLocationScript.Location.CurrentUsers = currentUsers;
                        Debug.Log("Updated currentusers for " + globeLocationScript.Location.Name);
                    }
                    else Debug.LogError("Add location for ID:" + id);
                }
            }

        }, false);

        // recall
        StartCoroutine(refreshMonitor());
    }
}
