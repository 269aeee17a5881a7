// Stand-in for the CameraFade script: StartAlphaFade waits the delay, fades over the duration (in
// scaled time) and then calls the callback once. One fade runs at a time: a new one replaces it.
// Nothing is drawn; the fade's alpha is only held.
using System;
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	static CameraFade instance;
	public float alpha;

	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFadeFinish)
	{
		if (instance == null) instance = new GameObject("CameraFade").AddComponent<CameraFade>();
		instance.StopAllCoroutines();
		instance.StartCoroutine(instance.Fade(isFadeIn, duration, delay, onFadeFinish));
	}

	IEnumerator Fade(bool isFadeIn, float duration, float delay, Action onFadeFinish)
	{
		for (float t = 0; t < delay; t += Time.deltaTime)
			yield return null;
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			alpha = isFadeIn ? 1 - t / duration : t / duration;
			yield return null;
		}
		alpha = isFadeIn ? 0 : 1;
		if (onFadeFinish != null) onFadeFinish();
	}
}
