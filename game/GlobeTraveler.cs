using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MiniJSON;
using System.Linq;
using UnityEngine.Serialization;

/// <summary>
/// Scene driver for one trip: hides the other cities, draws and animates the route, then reports
/// the trip and loads the arrival scene for ToLocationId.
/// </summary>
public class GlobeTraveler : MonoBehaviour
{
	public GameObject BackButton;
	public GlobeScript Globe; //link from the editor
	public GlobeRotator GlobeRotatorX; //link from the editor
	public GlobeRotator GlobeRotatorY; //link from the editor
	public GlobeZoomer GlobeZoomer; //link from the editor
	public GlobeTravelerTypes TravelType; //the trip type: fly, train, boat or bus
	public long UserTicketId; //The user ticket id
	public long FromLocationId; //The origin id location
	public long ToLocationId; //The destination id location

    public TransportationNetwork Network; //The travel network graphic
    public GameObject PathTemplate; //The template for path objects
    public GameObject PathsContainer; //The path objects container

    [Header("User trips")]
    public GameObject TripPathDefaultFlightTemplate; //The template for the path when user traveling by flight
    public GameObject TripPathDefaultTrainTemplate; //The template for the path when user traveling by train
    public GameObject TripPathDefaultBoatTemplate; //The template for the path when user traveling by boat
    public GameObject TripPathDefaultBusTemplate; //The template for the path when user traveling by bus
    public GameObject TripPathFlightTemplate; //The template for the path when user travels by flight
    public GameObject TripPathTrainTemplate; //The template for the path when user travels by train
    public GameObject TripPathBoatTemplate; //The template for the path when user travels by boat
    public GameObject TripPathBusTemplate; //The template for the path when user travels by bus
    public GameObject TripPathsContainer; //The path objects container

    [Header("Vehicles")]
    public GameObject PlaneObject; //The plane object that moves
    public GameObject TrainObject; //The train object that moves
    public GameObject BoatObject; //The boat object that moves
    public GameObject BusObject; //The bus object that moves

    private Vector3[] pathArray; //The path waypoints
    public GlobeLocationScript toGls; //The desination location

	public AudioSource Music; //The ambient music source

	private bool endedTransportation; //Checks if the transportation has been ended

	int travelTime = 30; //Travel time for fly type check

	/// <summary>
	/// Globe input and the back button are disabled for the whole trip, so the player cannot
	/// rotate, zoom or leave while the vehicle moves.
	/// </summary>
	void Start()
	{
        GlobeZoomer.enabled = false;
        GlobeRotatorX.enabled = false;
        GlobeRotatorY.enabled = false;
        BackButton.SetActive(false);
        AudioHandler.Instance.StopMainThemeSound();
        StartCoroutine(drawPath(FromLocationId, ToLocationId)); //Schedules the path draw
		// Only the origin and destination pins stay visible; every other location on the globe is
		// deactivated.
		foreach (var gls in Globe.GlobeLocations.Where(x => x.LocationId != FromLocationId && x.LocationId != ToLocationId).ToList())
		{
			gls.gameObject.SetActive(false);
		}

		Music.Play();
	}

    /// <summary>
    /// Draws the trip path between two locations
    /// </summary>
    /// <param name="travelType">The travel type</param>
    /// <param name="fromLocation">The location where the traveler travels from</param>
    /// <param name="toLocation">The location to where the traveler travels to</param>
    public void DrawTravelPath(GlobeTravelerTypes travelType, long fromLocation, long toLocation)
    {
        GlobeLocationScript fromGls = Globe.GlobeLocations.FirstOrDefault(x => x.Location != null && x.Location.Id == fromLocation); //Finds the origin GlobeLocationScript in the inspector
        GlobeLocationScript toGls = Globe.GlobeLocations.FirstOrDefault(x => x.Location != null && x.Location.Id == toLocation); //Finds the destination GlobeLocationScript in the inspector

        // Only logs; execution continues, so a missing id still throws on the position lookup just
        // below.
        if (fromGls == null || toGls == null)
        {
            Debug.LogError($"Could not find locations for ids {fromLocation} or {toLocation}");
        }

        Vector3 fromPosition = fromGls.transform.position - Vector3.zero;
        Vector3 toPosition = toGls.transform.position - Vector3.zero;

        float angleFromCenter = Vector3.Angle(fromPosition, toPosition);
        // Arc length on the sphere: circumference times the fraction of a full turn. Radius 5 and
        // 36 degrees give 2*PI*5*0.1, about 3.14.
        float distance = 2 * Mathf.PI * fromPosition.magnitude * (angleFromCenter / 360.0f);

        // Four markers per unit of arc, so 3.14 units gives 13 markers; a zero-length trip gives 0
        // and draws nothing.
        int points = (int)Mathf.Round(distance * 4);
        float anglePerPoint = angleFromCenter / points;
        float heightDiff = 0;
        GameObject defaultPathTemplate = null;
        GameObject newPathTemplate = null;

        if (travelType == GlobeTravelerTypes.Flight)
        {
            defaultPathTemplate = TripPathDefaultFlightTemplate;
            newPathTemplate = TripPathFlightTemplate;
        }
        else if (travelType == GlobeTravelerTypes.Train)
        {
            defaultPathTemplate = TripPathDefaultTrainTemplate;
            newPathTemplate = TripPathTrainTemplate;
        }
        else if (travelType == GlobeTravelerTypes.Boat)
        {
            defaultPathTemplate = TripPathDefaultBoatTemplate;
            newPathTemplate = TripPathBoatTemplate;
        }
        else if (travelType == GlobeTravelerTypes.Bus)
        {
            defaultPathTemplate = TripPathDefaultBusTemplate;
            newPathTemplate = TripPathBusTemplate;
        }

        for (var i = 0; i < points; i++)
        {
            var currentTemplate = defaultPathTemplate;
            // Every fifth marker (indices 4, 9, 14...) uses the alternate template, giving a
            // repeating dash pattern.
            if ((i + 1) % 5 == 0)
            {
                currentTemplate = newPathTemplate;
            }

            GameObject path = Instantiate(currentTemplate);
            path.transform.parent = TripPathsContainer.transform;
            // Re-applied after parenting so the container's scale does not change the marker size.
            path.transform.localScale = currentTemplate.transform.localScale;

            float lerpFactor = i / (float)points;
            // Sine of the progress peaks at 1 halfway and is 0 at both ends, so any height offset
            // bulges in the middle of the route.
            float currentFactor = Mathf.Sin(lerpFactor * Mathf.PI);

            Vector3 factor = new Vector3(
                1 + (heightDiff * currentFactor),
                1 + (heightDiff * currentFactor),
                1 + (heightDiff * currentFactor)
            );

            var fromWithHeight = fromPosition;
            fromWithHeight.Scale(factor);

            var toWithHeight = toPosition;
            toWithHeight.Scale(factor);

            path.transform.position = Vector3.Slerp(
                fromWithHeight,
                toWithHeight,
                (float)i / points
            );
            // The first LookAt points the marker toward the destination; the second keeps that
            // heading as up while facing the globe centre; the -90 degree turn then lays it flat
            // on the surface.
            path.transform.LookAt(toGls.transform);
            path.transform.LookAt(Globe.transform.position, path.transform.forward);
            path.transform.Rotate(90 * -1, 0, 0, Space.Self);
            path.SetActive(true);
        }
    }

    /// <summary>
    /// This is used to animate the path for the traveler
    /// </summary>
    /// <param name="fromLocation">The location where the traveler travels from</param>
    /// <param name="toLocation">The location to where the traveler travels to</param>
    public IEnumerator drawPath(long fromLocation, long toLocation)
    {        
        GlobeLocationScript fromGls = Globe.GlobeLocations.FirstOrDefault(x => x.Location != null && x.Location.Id == fromLocation); //Finds the origin GlobeLocationScript in the inspector
        // Stored in the field because endTransportation later reads the destination pin and
        // location from it.
        toGls = Globe.GlobeLocations.FirstOrDefault(x => x.Location != null && x.Location.Id == toLocation); //Finds the destination GlobeLocationScript in the inspector

        if (fromGls == null || toGls == null)
        {
            Debug.LogError($"Could not find locations for ids {fromLocation} or {toLocation}");
        }

        Vector3 fromPosition = fromGls.transform.position - Vector3.zero;
        Vector3 toPosition = toGls.transform.position - Vector3.zero;

        float angleFromCenter = Vector3.Angle(fromPosition, toPosition);
        float distance = 2 * Mathf.PI * fromPosition.magnitude * (angleFromCenter / 360.0f);

        int points = (int)Mathf.Round(distance * 4);
        float anglePerPoint = angleFromCenter / points;
        float heightDiff = 0;
        GameObject transportationObject = null;

        if (TravelType == GlobeTravelerTypes.Flight)
        {
            transportationObject = PlaneObject;
            // Only flights lift off the surface: the path rises up to 10 percent above the globe
            // radius at the midpoint.
            heightDiff = 0.1f;
        }
        else if (TravelType == GlobeTravelerTypes.Train)
        {
            transportationObject = TrainObject;
        }
        else if (TravelType == GlobeTravelerTypes.Boat)
        {
            transportationObject = BoatObject;
        }
        else if (TravelType == GlobeTravelerTypes.Bus)
        {
            transportationObject = BusObject;
        }

        IList <Vector3> pathArray = new List<Vector3>();
        IList<GameObject> pathPoints = new List<GameObject>();

        if (TravelType == GlobeTravelerTypes.Flight)
        {
            for (var i = 0; i < points; i++)
            {
                GameObject path = Instantiate(PathTemplate);
                path.transform.parent = PathsContainer.transform;
                path.transform.localScale = PathTemplate.transform.localScale;

                float lerpFactor = i / (float)points;
                float currentFactor = Mathf.Sin(lerpFactor * Mathf.PI);

                Vector3 factor = new Vector3(
                    1 + (heightDiff * currentFactor),
                    1 + (heightDiff * currentFactor),
                    1 + (heightDiff * currentFactor)
                );

                var fromWithHeight = fromPosition;
                fromWithHeight.Scale(factor);

                var toWithHeight = toPosition;
                toWithHeight.Scale(factor);

                path.transform.position = Vector3.Slerp(
                    fromWithHeight,
                    toWithHeight,
                    (float)i / points
                );

                path.transform.LookAt(Vector3.zero);                
                // Local positions are collected because the vehicle is later tweened with
                // moveLocal.
                pathArray.Add(path.transform.localPosition);
                pathPoints.Add(path);
            }
            // The exact destination is appended as the last waypoint, since the loop stops one
            // step short of progress 1.
            pathArray.Add(toGls.transform.localPosition);
            transportationObject.GetComponent<GlobeVehicleLookAt>().LookAt = toGls.transform;
        }
        else
        {
            Network.GenerateShortestPath(fromLocation, toLocation, TravelType);
            // Ground routes follow the network's shortest path and build markers between each pair
            // of consecutive points.
            GameObject prevTp = Network.SelectedPath[0];
            for (int i = 1; i < Network.SelectedPath.Length; i++)
            {
                var tp = Network.SelectedPath[i];
                GameObject nextTp;
                // nextTp falls back to the current point on the final segment.
                if (Network.SelectedPath.Length >= i + 2)
                {
                    nextTp = Network.SelectedPath[i + 1];
                }
                else
                {
                    nextTp = tp;
                }                

                var tpScript = tp.GetComponent<TransportationPoint>();

                // Marker count per segment comes from the difference in the points' cumulative
                // distance, four per unit; a segment under 0.125 rounds to 0 and draws no markers.
                points = (int)Mathf.Round((tpScript.distance - prevTp.GetComponent<TransportationPoint>().distance) * 4);
                anglePerPoint = angleFromCenter / points;

                for (var j = 0; j < points; j++)
                {
                    GameObject path = Instantiate(PathTemplate);
                    path.transform.parent = PathsContainer.transform;
                    path.transform.localScale = PathTemplate.transform.localScale;

                    float lerpFactor = j / (float)points;
                    float currentFactor = Mathf.Sin(lerpFactor * Mathf.PI);

                    Vector3 factor = new Vector3(
                        1 + (heightDiff * currentFactor),
                        1 + (heightDiff * currentFactor),
                        1 + (heightDiff * currentFactor)
                    );

                    var fromWithHeight = fromPosition;
                    fromWithHeight.Scale(factor);

                    var toWithHeight = toPosition;
                    toWithHeight.Scale(factor);

                    // Ground markers follow the straight slerp between network points, so the
                    // height factor computed above has no effect here.
                    path.transform.position = Vector3.Slerp(
                        prevTp.transform.position,
                        tp.transform.position,
                        (float)j / points
                    );                    
                    path.transform.LookAt(Vector3.zero);
                    pathArray.Add(path.transform.localPosition);
                    pathPoints.Add(path);
                }

                prevTp = tp;
            }
        }

        Vector3 prevPosition = Vector3.zero;
        IList<Vector3> pathArrayNew = new List<Vector3>();
        // Each segment is written as i, i+1, i, i+1: LeanTween's moveLocal with an array reads
        // groups of four as a bezier curve (start, control, control, end), so each segment becomes
        // a straight bezier. N waypoints give 4*(N-1) entries.
        for (var i = 0; i < pathArray.Count - 1; i++)
        {
            Vector3 direction = Vector3.zero;
            Vector3 rotation = Vector3.zero;
            var next = pathArray[i + 1];
            direction += (prevPosition - next).normalized;
            rotation -= (prevPosition - next).normalized;
            pathArrayNew.Add(pathArray[i]);
            pathArrayNew.Add(pathArray[i + 1]);
            pathArrayNew.Add(pathArray[i]);
            pathArrayNew.Add(pathArray[i + 1]);
            prevPosition = pathArray[i];
        }

        var patharr = pathArrayNew.ToArray();
        
        transportationObject.SetActive(true);
        // Needs at least one waypoint; an empty path throws here.
        transportationObject.transform.localPosition = pathArray[0];
        
        if (TravelType == GlobeTravelerTypes.Flight)
        {
            transportationObject.GetComponent<GlobeVehicleLookAt>().StartFlightObjectAnimation(travelTime);
            LeanTween.moveLocal(transportationObject, patharr, travelTime)
                .setEase(LeanTweenType.easeInOutSine)
                .setOnComplete(() => StartCoroutine(endTransportation()));
        }
        else
        {
            transportationObject.GetComponent<GlobeVehicleLookAt>().AnimatePath(Network.SelectedPath, () => StartCoroutine(endTransportation()));
        }

		yield return Yielders.Get(1);
        fromGls.Pinpoint.MakeRed();

        //Schedules the end of the transportation
        StartCoroutine(autoEndTransportation()); //Auto terminates the travel process after one minute
    }

    private IEnumerator animatePerspectiveCamera()
    {
        GameObject pc = CameraHandler.Instance(gameObject).PerspectiveCamera;
        Vector3 originalPos = pc.transform.localPosition;
        Vector3 originalRot = pc.transform.localRotation.eulerAngles;

        // Camera swings out for the first half of travelTime, then returns to its saved pose for
        // the second half. Integer division: 30 gives 15 seconds each.
        LeanTween.moveLocal(pc, new Vector3(-10.7f, -13.8f, -22.9f), travelTime / 2).setEase(LeanTweenType.easeInOutSine);
        LeanTween.rotateLocal(pc, new Vector3(-38f, 41.2f, -54f), travelTime / 2).setEase(LeanTweenType.easeInOutSine);
        yield return Yielders.Get(travelTime / 2);        
        LeanTween.moveLocal(pc, originalPos, travelTime / 2).setEase(LeanTweenType.easeInOutSine);
        LeanTween.rotateLocal(pc, originalRot, travelTime / 2).setEase(LeanTweenType.easeInOutSine);
    }

    /// <summary>
    /// Function that ends the transportation one minute after the travel process has started
    /// </summary>
    /// <returns></returns>
    private IEnumerator autoEndTransportation()
    {
        yield return Yielders.Get(60);
        StartCoroutine(endTransportation());
    }

    /// <summary>
    /// Front the expedition Api and send useful travel process informations
    /// </summary>
    /// <returns></returns>
    private IEnumerator endTransportation()
    {
        // Guard against the several callers (tween finish, path callback, 60-second timer); only
        // the first call reports the trip and loads the scene.
        if (endedTransportation)
        {
            yield break;
        }

        endedTransportation = true;
        toGls.Pinpoint.ShowMe(1);

        yield return Yielders.Get(1);

        // A locked destination gets the unlock effect and a longer 6-second pause before
        // continuing.
        if (toGls.Location.Locked)
        {
            toGls.Pinpoint.Unlock();

            //Schedule the continue after 6 secs
            yield return Yielders.Get(6);
        }
        else
        {
            toGls.Pinpoint.MakeGreen();

            //Schedule the continue after 2 secs
            yield return Yielders.Get(2);
        }

        var dict = new Dictionary<string, string>();
        // Request fields: ut is the ticket id, c the destination city, t the numeric travel type.
        dict.Add("ut", UserTicketId + string.Empty);
        dict.Add("c", ToLocationId + string.Empty); //ToLocationId = CityID!!
        dict.Add("t", (int)TravelType + string.Empty);

        WwwManager.DoPost(WwwManager.API_URL + "travel.php", dict, (string results) =>
        {
            // A null result leaves the player on this scene; endedTransportation is cleared and the
            // back button shown, so a later call can retry the post or the player can leave.
            if (results != null)
            {
                Passport.ForceCityId = 0;

                ParameterPassing.PutResult("refresh_achievements", "1");

                var ex = (IDictionary)Json.Deserialize(results);
                // The response must contain data.scene_name; the arrival scene loaded is
                // "ArrivingTo" followed by that name.
                var data = (IDictionary)ex["data"];

				ParameterPassing.PutParameter("transportation_type", (int) TravelType + string.Empty);

				var sceneName = data["scene_name"] + string.Empty;

                Player.currentCitySceneName = sceneName;
                Player.currentCityId = ToLocationId;

                /// Delete All progresss
                CityController.LocationQuestions = null;
                CityController.LocationQuestions = null;
                EncountersManager.NextEncounter = null;

                Player.timeStatus = DayTime.Day;
                if (TravelTicketsManager.Instance != null)
                {
                    TravelTicketsManager.Instance.ActiveTravelWay = null;
                }
                if (WeatherScript.Instance != null)
                {
                    WeatherScript.Instance.ResetWeatherItem();
                }                
                PlayerPrefs.SetInt("MENU_POSTCARD", 1);
                AudioHandler.Instance.StopMainThemeSound();
                SceneLoadingScript.Load("ArrivingTo" + sceneName);
            }
            else
            {
                endedTransportation = false;
                BackButton.SetActive(true);
            }
        }, false);
    }
}
