// Stand-in for UnityEngine.ParticleSystem, Light and TrailRenderer: plain holders; a played particle system is alive for duration + startLifetime.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		double playedAt;
		bool playing;
		internal bool emissionEnabled = true;
		internal MinMaxCurve emissionRate = 10f;

		public float duration { get; set; } = 1f;
		public float startLifetime { get; set; } = 1f;
		public float startSize { get; set; } = 1f;
		public float playbackSpeed { get; set; } = 1f;
		public bool isPlaying => IsAlive();
		public EmissionModule emission => new EmissionModule(this);

		public bool enableEmission
		{
			get { return emissionEnabled; }
			set { emissionEnabled = value; }
		}

		public void Play() => Play(true);

		public void Play(bool withChildren)
		{
			playing = true;
			playedAt = Time.timeValue;
			if (withChildren)
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
					if (child != this)
						child.Play(false);
		}

		public void Stop() => Stop(true);

		public void Stop(bool withChildren)
		{
			playing = false;
			if (withChildren)
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
					if (child != this)
						child.Stop(false);
		}

		/// <summary>
		/// Looping and playbackSpeed are ignored, and Stop ends the system at once; in Unity a
		/// looping system stays alive until stopped, and the particles of a stopped one live out
		/// their lifetime.
		/// </summary>
		public bool IsAlive() => playing && Time.timeValue - playedAt < duration + startLifetime;

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}

			public MinMaxCurve rate
			{
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public float constant { get; set; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public class TrailRenderer : Component
	{
		public float time { get; set; } = 5f;
	}
}
