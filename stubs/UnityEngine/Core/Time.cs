// Stand-in for UnityEngine.Time: game time advanced by the engine loop in fixed 1/60 s frames scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Frame = 1f / 60f;
		internal static double timeValue, unscaledValue;

		public static float time => (float)timeValue;
		public static float deltaTime { get; private set; }
		/// <summary>
		/// In this stub, fixedDeltaTime cannot be set and is the frame step scaled by timeScale. In
		/// Unity it is settable, is 0.02 by default, and does not follow timeScale.
		/// </summary>
		public static float fixedDeltaTime => Frame * timeScale;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float unscaledTime => (float)unscaledValue;
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup => (float)unscaledValue;

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Frame * timeScale;
			unscaledDeltaTime = Frame;
			timeValue += deltaTime;
			unscaledValue += Frame;
		}

		internal static void ResetTime()
		{
			timeValue = unscaledValue = 0;
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
