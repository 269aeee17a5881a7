/*
 * Toggles a pause overlay with joystick button 7 or Escape: pausing stops the game clock, shows
 * the panel and selects Resume, and unpausing reverses both. Restart and quit first swap in Yes/No
 * buttons, and the restart flag tells the Yes handler which scene to load after a 2 s fade.
 */
using UnityEngine;

public class PauseMenuBehavior : MonoBehaviour {

	public GameObject PauseMenuPanel;
	public GameObject ConformationButtons;
	public GameObject PauseMenuButtons;
	public GameObject ResumeButton;
	public GameObject YesConformation;

	public bool paused;
	public bool restart;

	void Start ()
	{
		ConformationButtons.SetActive(false);
		PauseMenuButtons.SetActive(false);
		PauseMenuPanel.SetActive(false);
	}

	void Update ()
	{
		if (Input.GetKeyDown("joystick button 7") || Input.GetKeyDown(KeyCode.Escape))
		{
			paused = togglePause();
		}
	}

	/// <summary>
	/// Decides from Time.timeScale rather than from the paused field, so a clock stopped elsewhere
	/// counts as paused. It returns the new paused value.
	/// </summary>
	bool togglePause()
	{
		if (Time.timeScale == 0f)
		{
			Time.timeScale = 1.0f;
			ConformationButtons.SetActive(false);
			PauseMenuPanel.SetActive(false);
			PauseMenuButtons.SetActive(false);
			return false;
		}
		else
		{
			Time.timeScale = 0f;
			PauseMenuPanel.SetActive(true);
			PauseMenuButtons.SetActive(true);
			UICamera.selectedObject = ResumeButton;
			return true;
		}
	}

	public void Button_Resume()
	{
		paused = togglePause();
	}
	/// <summary>
	/// restart tells Conformation_Yes which action is being confirmed; quit clears it.
	/// </summary>
	public void Button_Restart()
	{
		restart = true;
		PauseMenuButtons.SetActive(false);
		ConformationButtons.SetActive(true);
		UICamera.selectedObject = YesConformation;
	}
	public void Button_QuitToMain()
	{
		restart = false;
		PauseMenuButtons.SetActive(false);
		ConformationButtons.SetActive(true);
		UICamera.selectedObject = YesConformation;
	}
	/// <summary>
	/// Both branches unpause first, setting timeScale back to 1 and hiding the panels, before the
	/// fade that loads the scene.
	/// </summary>
	public void Conformation_Yes()
	{
		if (restart)
		{
			restart = false;
			paused = togglePause();
			CameraFade.StartAlphaFade(Color.black, false, 2f, 0f, () =>
				{
					Application.LoadLevel("ProtoType");
				});
		}
		else
		{
			paused = togglePause();
			CameraFade.StartAlphaFade(Color.black, false, 2f, 0f, () =>
				{
					Application.LoadLevel("MainMenu");
				});
		}
	}
	public void Conformation_No()
	{
		restart = false;
		ConformationButtons.SetActive(false);
		PauseMenuButtons.SetActive(true);
		UICamera.selectedObject = ResumeButton;
	}


}
