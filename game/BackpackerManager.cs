/*
 * Keeps one persistent manager object that holds the static backpack lists, reports daily activity
 * to the server and stores the notification preference in PlayerPrefs. Init creates the object
 * only while Instance is unset, and Awake keeps it alive across scene loads. LogActivity posts to
 * activity.php when one of two PlayerPrefs flags is set and no popup is listed. It saves the day's
 * date only after a successful reply, so a failed or skipped post is tried again on a later call.
 * When the reply carries code 1, it waits for any loading interstitial ad and then shows the daily
 * rewards popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using ArabicSupport;
using MiniJSON;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class BackpackerManager : MonoBehaviour {


	public static BackpackerManager Instance;
	public static void Init()
	{
		if(Instance != null){
			return;
		}

		var backpackerManagerGameObject = new GameObject ();
		backpackerManagerGameObject.name = "BackpackerManager";
		var backpackerManager = backpackerManagerGameObject.AddComponent<BackpackerManager>();

		Instance = backpackerManager;
	}

	public static IList<Bag> Backpacks;
	public static IList<BackpackLevel> BackpackLevels;

	void Awake()
	{	
		DontDestroyOnLoad (gameObject);
	}


	public void Start () {
		
	}

	/// <summary>
	/// Returns null when no bag has the id. Backpacks must be assigned before this is called, or
	/// FirstOrDefault throws.
	/// </summary>
	public Bag GetBackpack(long id)
	{
		return Backpacks.FirstOrDefault(bp => bp.Id == id);
	}

	private long cityId = 0;


	public void LogActivity()
	{
		if(PlayerPrefs.GetInt("ALLOW_DAILY_REWARDS", 0) == 1 || PlayerPrefs.GetInt("BLOCK_INTRO_TUTORIAL", 0) == 1) {
			// Returns without saving the date while any popup is listed, so the next call tries
			// again.
			if(PopupsManager.Instance != null && PopupsManager.Instance.Popups.Count > 0) {
				return;
			}

			var now = DateTime.Now.Date;
			// Month and day are not zero-padded, so month 3 and day 5 end in "-3-5". The string is
			// only compared with earlier strings built the same way.
			var dateString = now.Year + "-" + now.Month + "-" + now.Day;
			if(PlayerPrefs.GetString("LastActivityReported", string.Empty).Equals(dateString) == false) {
				//POST a request
				var parameters = new Dictionary<string, string>();
				WwwManager.DoPost(WwwManager.API_URL + "activity.php", parameters, (string results) => {
					if(results != null) {
						var resultsDict = (IDictionary)Json.Deserialize(results);
						// The cast needs "success" to be a JSON boolean; any other type throws
						// inside the callback.
						bool isSuccess = resultsDict.Contains("success") && (bool)resultsDict["success"];
						if(isSuccess) {
							PlayerPrefs.SetString("LastActivityReported", dateString);
							var daysCode = -1;
							// A missing "code" key reads as null and concatenates to "". TryParse
							// then fails, so no popup is shown.
							if(int.TryParse(resultsDict["code"] + string.Empty, out daysCode) && daysCode == 1) {
								var userConsecutiveDays = -1;
								if(int.TryParse(resultsDict["user_consecutive_days"] + string.Empty, out userConsecutiveDays)) {
									this.StartCoroutine(showDailyPopup(userConsecutiveDays));
								}
							}
						}
					}
				}, false);
			}
		}
	}

	private IEnumerator showDailyPopup(int days) {
		// Polls every 0.1 s until no interstitial ad is loading.
		while(BpInterstitialAd.AdLoading) {
			yield return Yielders.Get(0.1f);
		}
		DailyRewardsPopup.Show(days);
	}
		
	/// <summary>
	/// On first read this stores and returns 1, so later reads see the same default.
	/// </summary>
	public static int GetNotificationSetting()
	{
		if(PlayerPrefs.HasKey ("NotificationSetting")) {
			PlayerPrefs.GetInt ("NotificationSetting");
		} else {
			PlayerPrefs.SetInt ("NotificationSetting", (1));
		}

		return PlayerPrefs.GetInt ("NotificationSetting");
	}
	public static void SetNotificationSetting (int onOff)
	{
		// ACCEPTED_PUSH is written with the same value, keeping the two keys equal.
		PlayerPrefs.SetInt ("NotificationSetting", (onOff));
		PlayerPrefs.SetInt ("ACCEPTED_PUSH", (onOff));
	}
}
