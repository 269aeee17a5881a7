using UnityEngine;

public class HowToPlayMM : MonoBehaviour
{

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			// Space fades to black over 0.5 s, and the passed callback loads MainMenu.
			CameraFade.StartAlphaFade (Color.black, false, 0.5f, 0, () => {
				Application.LoadLevel ("MainMenu");
			});
		}
	}
}
