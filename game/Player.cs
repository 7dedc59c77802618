/*
 * Static, game-wide player state: language, time of day, weather, current city and UI flags.
 * setLanguage sets the short and long language names, picks asset bundle variants by screen width
 * with the language variant last, and switches the localization language if it exists.
 * WeatherEnergyFactor returns 1 while the player holds the item for the current weather, and the
 * stored factor otherwise.
 */
using UnityEngine;
using I2.Loc;
using AssetBundles;

public static class Player {
	
	public static string language = "en";
	public static string languageLong = "English";
	
	public static DayTime timeStatus = DayTime.NONE;

	public static WeatherTypes weather = WeatherTypes.Sun;
	private static float weatherEnergyFactor = 1f;

	//Getting and setting energy factor
	public static float WeatherEnergyFactor{
		get{
			
			// Example: with Rain weather and HasRainItem, the factor is 1 even if the stored value
			// is 1.5.
			if((weather == WeatherTypes.Sun && HasSunItem) || (weather == WeatherTypes.Rain && HasRainItem) || (weather == WeatherTypes.Snow && HasSnowItem)){
				return 1f;
			}
			return weatherEnergyFactor;
		}
		set{
			weatherEnergyFactor = value;
		}
	}
	
	public static long currentCityId;

	public static string currentCitySceneName;
	public static string currentCityName;
	
	public static string Name;
	
	//Weather items
	public static bool HasSunItem = false;
	public static bool HasRainItem = false;
	public static bool HasSnowItem = false;

    public static bool hasJustBoughtTicket = false;
    public static bool hasShownEnergyLowPopUp = true;
    public static bool hasShownEnergyPopUpOnce = false;
	
	public static void changeLanguage(){
		// Any language other than "sv" switches to "sv"; only "sv" switches to "en".
		if(language == "sv"){
			setLanguage("en");
		}else{
			setLanguage("sv");
		}
		
	}
	
	public static void setLanguage(string lang){
		// Any code other than "sv" gets the long name "English", and that long name is what the
		// localization check uses. Example: "de" gives "English" and the variant "loc_de".
		if(lang == "sv") {
			languageLong = "Swedish";
		} else {
			languageLong = "English";
		}
		
		language = lang;
		
		//set resolution
		if (Screen.width <= 1100) {
			AssetBundleManager.ActiveVariants = new string[]{"sd", "hd", "loc_"+language};
		} else {
			AssetBundleManager.ActiveVariants = new string[]{"hd", "sd", "loc_"+language};
		}
		
		if (LocalizationManager.HasLanguage(languageLong)) {
			LocalizationManager.CurrentLanguage = languageLong;
			// LOCALE_ID is reset only when the localization manager has the language.
			WwwManager.LOCALE_ID = null;
		}
	}

    public static bool isDebug = false;

    public static GameObject lastGameObjectClicked;

	public static bool hasItem(string idOrName){
		return false;
	}

	public static int getCurrentWeatherChange () {
		return 0;
	}

    public static bool isLoadingNewSceneASync = false;
}
