/// <summary>
/// Holds one job's data: its ids, level, texts, salary figures and energy cost, plus flags for its
/// own applied, played and success state and the names and results of the three jobs in its chain.
/// </summary>
public class Job {
	public long UserJobId { get; set; }
	public long JobId { get; set; }
	public long JobChainId { get; set; }
	public int JobLevel { get; set; }
	public int SearchPreassure { get; set; }
	public string AchievementKey { get; set; }
	public string JobName { get; set; }
	public string DescriptionShort { get; set; }
	public string DescriptionBoss { get; set; }
	public string Description { get; set; }
	public string SceneName { get; set; }
	public string LocalName { get; set; }
	public int MaxSalary { get; set; }
	public int SalaryPerItem { get; set; }
	public int MinSuccessSalary { get; set; }
	public int Energy { get; set; }

	public bool Applied { get; set; }
	public bool Played { get; set; }
	public bool Success { get; set; }
	public bool JobPlayedBefore { get; set; }
	public bool DiplomaSuccess { get; set; }

	public bool JobChainJob1Success { get; set; }

	public bool JobChainJob2Success { get; set; }

	public bool JobChainJob3Success { get; set; }

	public bool JobChainJob1Played { get; set; }

	public bool JobChainJob2Played { get; set; }

	public bool JobChainJob3Played { get; set; }

	public string JobChainJob1Name { get; set; }

	public string JobChainJob2Name { get; set; }

	public string JobChainJob3Name { get; set; }

	public string getName() {
		// Falls back to JobName when LocalName is null or "", so a job without a local name still
		// shows its base name.
		return string.IsNullOrEmpty(LocalName) ? JobName : LocalName;
	}
}
