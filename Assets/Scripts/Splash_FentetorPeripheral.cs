using UnityEngine;

public class Splash_FentetorPeripheral : MonoBehaviour {
	
	static string LEVEL = "Splash_Peripheral";
	
	// Use this for initialization
	void Start() {
		Cursor.visible = false;
		// The fade and the scene load run with normal time scaling.
		Time.timeScale = 1;

		// When the fade to black finishes, the callback loads the next scene.
		CameraFade.StartAlphaFade( Color.black, false, 3f, 3f, () => Application.LoadLevel(LEVEL) );
	}
	
	// Update is called once per frame
	void Update () {
	
		// Space or the Select button skips the fade.
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Select"))
			Application.LoadLevel(LEVEL);
	
	}


}
