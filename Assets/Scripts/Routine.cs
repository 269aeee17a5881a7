using UnityEngine;
using System.Collections;

/// <summary>
/// Animation coroutines for StartCoroutine. Time advances by Time.fixedDeltaTime a frame, so they
/// also run while the game is paused, and each ends exactly on its goal.
/// </summary>
public static class Routine
{
	public static IEnumerator MoveObject(Transform transform, Vector3 to, float duration, System.Func<float, float> ease)
	{
		return MoveObject(transform, transform.position, to, duration, ease);
	}

	public static IEnumerator MoveObject(Transform transform, Vector3 from, Vector3 to, float duration, System.Func<float, float> ease)
	{
		for (float time = 0f; time < duration; time += Time.fixedDeltaTime)
		{
			transform.position = Vector3.LerpUnclamped(from, to, ease(time / duration));
			yield return null;
		}
		transform.position = to;
	}

	/// <summary>
	/// Moves toward target.position + offset, following the target while it moves.
	/// </summary>
	public static IEnumerator MoveObject(Transform transform, Transform target, Vector3 offset, float duration, System.Func<float, float> ease)
	{
		Vector3 from = transform.position;
		for (float time = 0f; time < duration; time += Time.fixedDeltaTime)
		{
			transform.position = Vector3.LerpUnclamped(from, target.position + offset, ease(time / duration));
			yield return null;
		}
		transform.position = target.position + offset;
	}

	public static IEnumerator MoveObject(Transform transform, Transform target, Vector3 offset, float duration, float delay, System.Func<float, float> ease)
	{
		for (float time = 0f; time < delay; time += Time.fixedDeltaTime)
		{
			yield return null;
		}
		IEnumerator move = MoveObject(transform, target, offset, duration, ease);
		while (move.MoveNext())
		{
			yield return move.Current;
		}
	}

	public static IEnumerator ScaleObject(Transform transform, Vector3 scale, float duration, System.Func<float, float> ease)
	{
		Vector3 from = transform.localScale;
		for (float time = 0f; time < duration; time += Time.fixedDeltaTime)
		{
			transform.localScale = Vector3.LerpUnclamped(from, scale, ease(time / duration));
			yield return null;
		}
		transform.localScale = scale;
	}

	public static IEnumerator RotateObject(Transform transform, Quaternion rotation, float duration)
	{
		return RotateObject(transform, rotation, duration, t => t);
	}

	/// <summary>
	/// Turns the object to face along forward.
	/// </summary>
	public static IEnumerator LookAtObject(Transform transform, Vector3 forward, float duration, System.Func<float, float> ease)
	{
		return RotateObject(transform, Quaternion.LookRotation(forward), duration, ease);
	}

	private static IEnumerator RotateObject(Transform transform, Quaternion rotation, float duration, System.Func<float, float> ease)
	{
		Quaternion from = transform.rotation;
		for (float time = 0f; time < duration; time += Time.fixedDeltaTime)
		{
			transform.rotation = Quaternion.Slerp(from, rotation, ease(time / duration));
			yield return null;
		}
		transform.rotation = rotation;
	}

	/// <summary>
	/// Keeps the follower at target.position + offset every frame until it is stopped.
	/// </summary>
	public static IEnumerator FollowObject(Transform follower, Transform target, Vector3 offset)
	{
		while (true)
		{
			follower.position = target.position + offset;
			yield return null;
		}
	}
}
