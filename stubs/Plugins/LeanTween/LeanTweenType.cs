// Stand-in for LeanTween: the ease curves the game uses (Penner's formulas).
using System;

/// <summary>
/// Holds only these curves, so its member numbers differ from LeanTween's enum, which starts with
/// notUsed and has many more curves; numeric values that are stored or cast do not carry over.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeInQuad,
	easeOutCubic,
	easeInOutCubic,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInExpo,
	easeOutExpo,
	easeInOutExpo,
	easeOutBounce,
	easeInOutBack
}

static class LeanEase
{
	// Maps time ratio t (0..1) to progress (0 at t=0, 1 at t=1).
	public static float Apply(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad:
				return t * t;
			case LeanTweenType.easeOutCubic:
				t -= 1f;
				return t * t * t + 1f;
			case LeanTweenType.easeInOutCubic:
				if (t < 0.5f)
				{
					return 4f * t * t * t;
				}
				t = 2f * t - 2f;
				return 0.5f * t * t * t + 1f;
			case LeanTweenType.easeInSine:
				return 1f - MathF.Cos(t * MathF.PI / 2f);
			case LeanTweenType.easeOutSine:
				return MathF.Sin(t * MathF.PI / 2f);
			case LeanTweenType.easeInOutSine:
				return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
			case LeanTweenType.easeInExpo:
				return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
			case LeanTweenType.easeOutExpo:
				return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
			case LeanTweenType.easeInOutExpo:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return t < 0.5f ? 0.5f * MathF.Pow(2f, 20f * t - 10f) : 1f - 0.5f * MathF.Pow(2f, -20f * t + 10f);
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f)
				{
					return 7.5625f * t * t;
				}
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			case LeanTweenType.easeInOutBack:
				const float s = 1.70158f * 1.525f;
				if (t < 0.5f)
				{
					float a = 2f * t;
					return 0.5f * a * a * ((s + 1f) * a - s);
				}
				float b = 2f * t - 2f;
				return 0.5f * (b * b * ((s + 1f) * b + s) + 2f);
			default:
				return t;
		}
	}
}
