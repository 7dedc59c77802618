using UnityEngine;
using Xunit;

public class FireworksTests : GameTest
{
	[Fact]
	public void RocketRisesExplodesAndDestroysItsParent()
	{
		// As the prefab holds it: the rocket and the explosion side by side under one parent.
		var parent = new GameObject("Fireworks");
		var rocket = new GameObject("Rocket");
		rocket.transform.SetParent(parent.transform, false);
		var explosion = new GameObject("Explosion");
		explosion.transform.SetParent(parent.transform, false);
		var fireworks = rocket.AddComponent<Fireworks>();
		fireworks.particleArray = new[] { rocket.AddComponent<ParticleSystem>(), explosion.AddComponent<ParticleSystem>() };
		fireworks.point_light = rocket.AddComponent<Light>();
		fireworks.trail_renderer = rocket.AddComponent<TrailRenderer>();

		EngineLoop.Run(0.5f);
		Assert.True(rocket.transform.localPosition.y > 0);
		Assert.False(explosion.GetComponent<ParticleSystem>().isPlaying);

		Assert.True(EngineLoop.RunUntil(() => explosion.GetComponent<ParticleSystem>().isPlaying, 2f));
		Assert.Equal(rocket.transform.position, explosion.transform.position);
		Assert.False(fireworks.state);

		Assert.True(EngineLoop.RunUntil(() => parent == null, 10f));
	}
}
