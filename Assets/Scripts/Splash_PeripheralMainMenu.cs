using UnityEngine;

public class Splash_PeripheralMainMenu : MonoBehaviour {
	
	static string LEVEL = "MainMenu2";
	
	// Use this for initialization
	void Start() {

		// When the fade to black finishes, the callback loads the main menu.
		CameraFade.StartAlphaFade( Color.black, false, 3f, 3f, () => Application.LoadLevel(LEVEL) );
	}
	
	// Update is called once per frame
	void Update () {
	
		// Space or the Select button skips straight to the menu.
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Select"))
			Application.LoadLevel(LEVEL);
	
	}
	
	
}
