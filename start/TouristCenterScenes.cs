using UnityEngine;

// The tourist centre, wired as the editor would.
public static class TouristCenterScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("TouristCenter", TouristCenter);
	}

	// Root "TouristCenter" of the city the player is in (TouristCenterController), the camera rig beside it: the currency
	// piece of the city's HUD, the store, weather store and newspaper buttons, the way on to the city, and Rome's tutorial
	// (the controller shows it) pointing at the newspaper.
	public static void TouristCenter()
	{
		var root = Scenes.GameRoot("TouristCenter");
		var center = root.AddComponent<TouristCenterController>();
		center.cityId = (int)Player.currentCityId;
		center.cityName = Player.currentCitySceneName;
		center.countryCode = CityScenes.CountryCodes[center.cityId];
		// The city managers that a currency refresh starts (PinPointManager.Init) look for these.
		Scenes.Child(Scenes.Child(root, "SceneContainer"), "PinPoints");
		var menu = Scenes.Child(root, "Menu", new Vector3(0, 0, -2));
		CityScenes.Currency(menu, CityScenes.Image(Scenes.Child(menu, "Backpack", new Vector3(-2.2f, -2, 0))));
		CityScenes.Button(root, "StoreButton", new Vector3(-1.5f, 2, -1)).AddComponent<OpenPopupButton>().SceneToOpen = "StorePopup";
		CityScenes.Button(root, "WeatherStoreButton", new Vector3(1.5f, 2, -1)).AddComponent<OpenPopupButton>().SceneToOpen = "TouristCenterStorePopup";
		var newspaper = CityScenes.Button(root, "NewspaperButton", new Vector3(0, 0, -1));
		newspaper.AddComponent<OpenJobNewsPopup>();
		center.NewsPaperButton = newspaper.GetComponent<BoxCollider2D>();
		if (center.cityId == 6)
		{
			var tutorial = SleepScenes.Part("ROME_TOURIST_CENTER_1", null, null);
			tutorial.HighlightedObjects = new[] { newspaper };
			tutorial.HighlightBlocksOther = true;
			center.Tutorial = SleepScenes.Tutorial(root, SleepScenes.Item("ROME_TOURIST_CENTER", null, 0, 0, tutorial)).gameObject;
		}
		CityScenes.Button(root, "CityButton", new Vector3(0, -3.5f, -1)).AddComponent<SendMessageOpenScene>().sceneToOpen = Player.currentCitySceneName;
		root.SetActive(true);
	}
}
