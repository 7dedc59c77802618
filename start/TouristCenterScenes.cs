using UnityEngine;

// The tourist centre, wired as the editor would.
public static class TouristCenterScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("TouristCenter", TouristCenter);
	}

	// Root "TouristCenter" of the city the player is in (TouristCenterController), the camera rig beside it: the store,
	// weather store and newspaper buttons, and the way on to the city.
	public static void TouristCenter()
	{
		var root = Scenes.GameRoot("TouristCenter");
		var center = root.AddComponent<TouristCenterController>();
		center.cityId = (int)Player.currentCityId;
		center.cityName = Player.currentCitySceneName;
		CityScenes.Button(root, "StoreButton", new Vector3(-1.5f, 2, -1)).AddComponent<OpenPopupButton>().SceneToOpen = "StorePopup";
		CityScenes.Button(root, "WeatherStoreButton", new Vector3(1.5f, 2, -1)).AddComponent<OpenPopupButton>().SceneToOpen = "TouristCenterStorePopup";
		var newspaper = CityScenes.Button(root, "NewspaperButton", new Vector3(0, 0, -1));
		newspaper.AddComponent<OpenJobNewsPopup>();
		center.NewsPaperButton = newspaper.GetComponent<BoxCollider2D>();
		CityScenes.Button(root, "CityButton", new Vector3(0, -3.5f, -1)).AddComponent<SendMessageOpenScene>().sceneToOpen = Player.currentCitySceneName;
		root.SetActive(true);
	}
}
