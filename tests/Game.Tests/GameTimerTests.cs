using TMPro;
using UnityEngine;
using Xunit;

public class GameTimerTests : GameTest
{
	[Fact]
	public void TimedGameEndsWhenItsTimeRunsOut()
	{
		Scenes.Register();
		ParameterPassing.ClearResults();
		ParameterPassing.PutParameter("job_id", "3");
		ParameterPassing.PutParameter("user_job_id", "77");
		ParameterPassing.PutParameter("salary_per_item", "5");

		// The hunter scene's controller with its timer and cash counter.
		var timer = new GameObject("GameTimer").AddComponent<GameTimerScript>();
		var counter = new GameObject("CashCounter").AddComponent<CashCounterScript>();
		counter.GameTimer = timer;
		counter.cashText = Scenes.Child(counter.gameObject, "Cash").AddComponent<TextMeshPro>();
		counter.ProgressBar = Scenes.Child(counter.gameObject, "Progress").AddComponent<GameProgressBarScript>();
		counter.Diploma = Scenes.Child(counter.gameObject, "Diploma").AddComponent<SpriteRenderer>();
		var hunter = new GameObject("HunterController").AddComponent<HunterController>();
		hunter.Timer = timer;
		hunter.CashCounter = counter;
		hunter.MaxTime = 5;

		EngineLoop.Run(1f);
		Assert.True(hunter.IsPlaying);
		hunter.Hit(1.5f);
		EngineLoop.Run(3.5f);
		Assert.True(hunter.IsPlaying);
		Assert.Null(ParameterPassing.GetResultBundle());

		EngineLoop.Run(1f);
		Assert.False(hunter.IsPlaying);
		Assert.Equal("8", ParameterPassing.GetResultBundle()["earned_cash"]);
		Assert.Equal("77", ParameterPassing.GetResultBundle()["user_job_id"]);
	}
}
