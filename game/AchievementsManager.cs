/*
 * Keeps one persistent manager that fetches the achievement list and the user's stat values from
 * the server, then derives each achievement's progress from those stats. Start loads the list
 * first and only then the stats, because Achievement.Progress reads stats through the static
 * Instance. RefreshAchievementStats recounts achievements that reached 100 but are not completed,
 * and records in PlayerPrefs which ones have had their banner shown. CheckUnseenAchievementBanner
 * then shows at most one banner for a newly reached achievement per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public class AchievementsManager : MonoBehaviour {
	/// <summary>
	/// Shared instance read by Achievement.Progress; it stays null until Init or Awake sets it.
	/// </summary>
	private static AchievementsManager instance = null;

	/// <summary>
	/// Stat values keyed by stats field name, taken from the stats response's data; null until the
	/// first successful load.
	/// </summary>
	private IDictionary userAchievementStats;

	public IList<Achievement> Achievements;
	/// <summary>
	/// Number of achievements whose progress is 100 but that are not yet marked completed.
	/// </summary>
	public int UnclaimedCount;

	public static AchievementsManager Instance {
		get {
			return instance;
		}
		set {
			instance = value;
		}
	}

	/// <summary>
	/// Creates the manager object when none exists; with an existing instance it only reloads the
	/// stats when refreshIfInstanceExists is true, and never reloads the list.
	/// </summary>
	public static void Init(bool refreshIfInstanceExists = false) {
		if (AchievementsManager.Instance != null) {
			if (refreshIfInstanceExists) {
				AchievementsManager.Instance.RefreshAchievementStats();
			}

			return;
		}

		// Instantiate the achievement manager to load everything up.
		GameObject achievementObj = new GameObject();
		achievementObj.name = "AchievementsManager";
		AchievementsManager achievementManager = achievementObj.AddComponent<AchievementsManager>();
		Instance = achievementManager;
	}

	/// <summary>
	/// A second manager destroys its own object so only the first one survives scene loads.
	/// </summary>
	private void Awake() {
		if (instance != null && instance != this) {
			Destroy (gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}

	private void Start() {
		loadAchievements(delegate {
			RefreshAchievementStats();
		});
	}

	/// <summary>
	/// Server call for getting the logged in user's achievements stats.
	/// </summary>
	private void loadUserAchievementStats(Action callback = null) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		WwwManager.DoPost(WwwManager.API_URL + "get_user_achievement_stats.php", parameters, delegate(string results) {
			var resultData = (IDictionary)Facebook.MiniJSON.Json.Deserialize(results);
			// A response without a true success flag leaves the previous stats in place, but the
			// callback still runs.
			bool success = resultData.Contains("success") && (bool)resultData["success"];
			
			if (success) {
				this.userAchievementStats = (IDictionary)resultData["data"];
			}
			
			if (callback != null) {
				callback();
			}
		});
	}

	// Public methods.

	/// <summary>
	/// Refreshes the achievement list, as well as the user's progress for each achievement.
	/// </summary>
	public void RefreshAchievementStats() {
		loadUserAchievementStats (delegate() {
			// Achievements is null before the list request starts and empty until it answers, so
			// counting then yields nothing, though banners are still checked.
			if (this.Achievements != null) {
				this.UnclaimedCount = 0;

				foreach (Achievement achievement in this.Achievements) {
					if (!achievement.Completed && achievement.Progress == 100) {
						this.UnclaimedCount++;
					}

					// Completed achievements are marked as shown so a banner only appears for ones
					// newly reaching 100.
					if (achievement.Completed) {
						PlayerPrefs.SetInt ("AchievementsBannerShown_" + achievement.Id, 1);
					}
				}
			}

			CheckUnseenAchievementBanner ();
		});
	}

	/// <summary>
	/// Checks the unseen achievement banner.
	/// </summary>
	public void CheckUnseenAchievementBanner() {
		// Does nothing while a banner is on screen; a later call shows the next unseen one.
		if (ReceivedAchievementScript.ShowingBanner) {
			return;
		}

		if (this.Achievements != null) {
			foreach (Achievement achievement in this.Achievements) {
				bool hasShownBanner = PlayerPrefs.GetInt ("AchievementsBannerShown_" + achievement.Id, 0) == 1;

				if (!hasShownBanner && achievement.Progress == 100) {
					PlayerPrefs.SetInt ("AchievementsBannerShown_" + achievement.Id, 1);
					ReceivedAchievementScript.Show (achievement.Name);
					// Stops after one banner so they appear one at a time.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the unclaimed achievement count.
	/// </summary>
	public void RefreshAchievementCount() {
		if (this.Achievements != null) {
			this.UnclaimedCount = 0;

			foreach (Achievement achievement in this.Achievements) {
				if (!achievement.Completed && achievement.Progress == 100) {
					this.UnclaimedCount++;
				}
			}
		}
	}

	/// <summary>
	/// Server call for loading the achievement list.
	/// </summary>
	private void loadAchievements(Action callback = null) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		// Cleared before the request, so the list stays empty until the response arrives and is
		// not filled at all on failure.
		this.Achievements = new List<Achievement> ();
		this.UnclaimedCount = 0;

		WwwManager.DoPost(WwwManager.API_URL + "get_achievements.php", parameters, delegate(string results) {
			var resultData = (IDictionary)Facebook.MiniJSON.Json.Deserialize(results);
			bool success = resultData.Contains("success") && (bool)resultData["success"];
			
			if (success) {
				var dataArray = (IList)resultData["data"];
				
				for (int i = 0; i < dataArray.Count; i++) {
					var achievementData = (IDictionary)dataArray[i];
					Achievement achievement = new Achievement();
					
					// Each value is turned into a string first; a missing or unparsable number
					// leaves the field at 0.
					long.TryParse("" + achievementData["id"], out achievement.Id);
					int.TryParse("" + achievementData["sort_order"], out achievement.SortOrder);
					achievement.AchievementType = "" + achievementData["achievement_type"];
					int.TryParse("" + achievementData["achievement_value"], out achievement.AchievementValue);
					achievement.StatsField = "" + achievementData["stats_field"];
					achievement.GamecenterAchievementId = "" + achievementData["gc_achievement_id"];
					achievement.GooglePlayGamesAchievementId = "" + achievementData["gpg_achievement_id"];
					int.TryParse("" + achievementData["tickets_gained"], out achievement.TicketsGained);
					int.TryParse("" + achievementData["coins_gained"], out achievement.CoinsGained);
					achievement.Name = "" + achievementData["name"];
					achievement.Description = "" + achievementData["description"];
					// Any non-null completed value, whatever it holds, marks the achievement
					// completed.
					achievement.Completed = (achievementData["completed"] != null);
					
					this.Achievements.Add(achievement);
				}
			}
			
			if (callback != null)
				callback();
		});
	}

	/// <summary>
	/// Checks for an existing "stat" value, and returns its corresponding value.
	/// </summary>
	/// <param name="key">Key.</param>
	public int GetUserAchievementStat(string key) {
		// Returns 0 when stats are not loaded, the key is absent or the value is not an integer.
		int value = 0;
		
		if (this.userAchievementStats != null && this.userAchievementStats.Contains (key)) {
			int.TryParse ("" + userAchievementStats [key], out value);
		}
		
		return value;
	}

	/// <summary>
	/// Sets the value of a user's achievement "stat".
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetUserAchievementStat(string key, int value) {
		// Only keys already present are changed, stored as strings like the server values; no
		// request is made here.
		if (this.userAchievementStats != null && this.userAchievementStats.Contains (key)) {
			this.userAchievementStats [key] = value + string.Empty;
		}
	}
}

/// <summary>
/// Plain data for one achievement as read from the list response.
/// </summary>
public class Achievement {
	public long Id;
	public int SortOrder;
	public string AchievementType;
	public int AchievementValue;
	public string StatsField;
	public string GamecenterAchievementId;
	public string GooglePlayGamesAchievementId;
	public int TicketsGained;
	public int CoinsGained;
	public string Name;
	public string Description;
	public bool Completed;

	public float Progress {
		get {
			// Completed achievements report 100 without consulting the stats.
			if (this.Completed) {
				return 100.0f;
			}

			float currentProgress = AchievementsManager.Instance.GetUserAchievementStat (this.StatsField);

			// A stat above the target caps progress at 100; otherwise it is the percentage of the
			// target, e.g. stat 30 of value 120 gives 25.
			if (currentProgress > this.AchievementValue) {
				return 100.0f;
			} else {
				return (float)AchievementsManager.Instance.GetUserAchievementStat (this.StatsField) / (float)this.AchievementValue * 100;
			}
		}
	}

	public override string ToString ()
	{
		return string.Format ("[Achievement: Id={0}, SortOrder={1}, AchievementType={2}, AchievementValue={3}, StatsField={4}, GamecenterAchievementId={5}, GooglePlayGamesAchievementId={6}, TicketsGained={7}, CoinsGained={8}, Name={9}, Description={10}, Completed={11}, Progress={12}]", this.Id, this.SortOrder, this.AchievementType, this.AchievementValue, this.StatsField, this.GamecenterAchievementId, this.GooglePlayGamesAchievementId, this.TicketsGained, this.CoinsGained, this.Name, this.Description, this.Completed, this.Progress);
	}
}
