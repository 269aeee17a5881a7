// Stand-in for the NGUI plug-in: only NGUITools.SetActive and UICamera.selectedObject, which the
// game's NGUI menu scripts call. Nothing is drawn; the host calls the buttons' methods itself.
using UnityEngine;

public static class NGUITools
{
	// Sets the object active or not; a null object is ignored.
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}

public class UICamera : MonoBehaviour
{
	// The object that has keyboard and controller focus.
	public static GameObject selectedObject;
}
