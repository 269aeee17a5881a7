using UnityEngine;

public class MainMenuBehavior : MonoBehaviour
{

	//defind panels for MainMenu and Conformation menu
	public GameObject MainMenuPanel;
	public GameObject ConformationPanel;

	void Start ()
	{
		//Desactive conformation panel
		ConformationPanel.SetActive (false);
	}
	//function for StartButton
	public void StartButton ()
	{
		// The game scene fades over 2 s; the menu scenes use 0.5 s.
		CameraFade.StartAlphaFade (Color.black, false, 2f, 0, () => {
			Application.LoadLevel ("ProtoType");
		});
	}
	//fucntion for OptionButton
	public void OptionsButton ()
	{
		CameraFade.StartAlphaFade (Color.black, false, 0.5f, 0, () => {
			Application.LoadLevel ("Options");
		});
	}
	//function for CreditsButton
	public void CreditsButton ()
	{
		CameraFade.StartAlphaFade (Color.black, false, 0.5f, 0, () => {
			Application.LoadLevel ("Credits");
		});
	}
	//function for HowToPLay section
	public void HowToPlayButton ()
	{
		CameraFade.StartAlphaFade (Color.black, false, 0.5f, 0, () => {
			Application.LoadLevel ("HowToPlay");
		});
	}
	//function for QuitGame, change active status to MainMenuPanel and ConformationPanel
	public void QuitGameButton ()
	{
		MainMenuPanel.SetActive (false);
		ConformationPanel.SetActive (true);
	}
	//function for YesConformation
	public void YesConformation ()
	{
		// Application.Quit is ignored in the editor.
		Application.Quit ();
	}
	//function fro NoConformation
	public void NoConformation ()
	{
		ConformationPanel.SetActive (false);
		MainMenuPanel.SetActive (true);
	}

	public void ReturnMainMenu ()
	{
		CameraFade.StartAlphaFade (Color.black, false, 0.5f, 0, () => {
			Application.LoadLevel ("MainMenu");
		});
	}

	public void Music_ON ()
	{
		// AudioListener.pause pauses all audio, not only music.
		AudioListener.pause = false;
	}

	public void Music_OFF ()
	{
		AudioListener.pause = true;
	}

	public void SFX_ON ()
	{
		
	}

	public void SFX_OFF ()
	{
		
	}
}
