using UnityEngine;

/// <summary>
/// Easing curves on 0..1: each gives 0 at 0 and 1 at 1.
/// </summary>
public static class Ease
{
	public static float EaseIn(float t)
	{
		return t * t;
	}

	public static float EaseOut(float t)
	{
		return t * (2f - t);
	}

	public static float EaseInCubic(float t)
	{
		return t * t * t;
	}

	public static float EaseOutCubic(float t)
	{
		t -= 1f;
		return t * t * t + 1f;
	}
}
