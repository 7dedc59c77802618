using TMPro;
using UnityEngine;
using Xunit;

public class TextMeshProAnimatorTests : GameTest
{
	[Fact]
	public void CountsTheTextUpToTheNewValue()
	{
		var coins = new GameObject("CoinsText");
		var text = coins.AddComponent<TextMeshPro>();
		text.text = "10";

		var animator = TextMeshProAnimator.Init(coins, 50, 1f, " coins");
		EngineLoop.Run(0.5f);
		int shown = int.Parse(text.text.Replace(" coins", ""));
		Assert.InRange(shown, 11, 49);

		EngineLoop.Run(0.7f);
		Assert.Equal("50 coins", text.text);
		Assert.True(animator == null);
	}
}
