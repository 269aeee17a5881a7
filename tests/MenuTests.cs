/*
 * Runs the menu scenes end to end through Game's helpers. Each test starts from a reset world and
 * feeds key, button, axis, call and frames commands to the host's runner. It then checks the last
 * frame= status line or the positions and components it looks up in the scene. Game.Run returns
 * only the final status line, so each assertion sees the state after the last command of that
 * call. Frame counts give fades, slides and camera moves time to finish, and a shorter count can
 * catch a state that is still changing.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SplashScenesFadeToTheNextSceneAndSpaceOrSelectSkips()
	{
		// After 290 frames the level is still Splash and 20 more reach Splash_Peripheral, so the
		// fade ends between those counts. The trailing space in the expected text stops Splash
		// from matching Splash_Peripheral.
		Assert.Contains("level=Splash ", Game.Start("Splash", "frames 290"));
		Assert.Contains("level=Splash_Peripheral ", Game.Run("frames 20"));
		Assert.Contains("level=MainMenu2 ", Game.Run("key Space", "frames 1"));
		// Start resets the world, so Select on the first frame skips straight to Splash_Peripheral
		// without waiting for the fade.
		Assert.Contains("level=Splash_Peripheral ", Game.Start("Splash", "button Select", "frames 1"));
	}

	[Fact]
	public void MainMenuMovesTheSelectionSlidesTheButtonAndGlidesTheCursor()
	{
		// Two frames let the menu settle before HowToPlay's resting position is read.
		Game.Start("MainMenu2", "frames 2");
		Vector3 rest = Game.Find("HowToPlay").transform.position;
		Assert.Contains("states=[Main=HowToPlay]", Game.Run("button Next", "frames 40"));
		// The checks are exact equality, so the 6-unit slide and the cursor's move to 2 left of
		// rest must both finish within the 40 frames.
		Assert.Equal(rest + Vector3.right * 6, Game.Find("HowToPlay").transform.position);
		Assert.Equal(rest - Vector3.right * 2, Game.Find("Main/Cursor").transform.position);
		Assert.True(Game.Get<AudioSource>("Main").isPlaying);
		// A held axis moves one step; the button left behind slides back.
		Assert.Contains("states=[Main=Options]", Game.Run("axis Next 1", "frames 40"));
		Assert.Equal(rest, Game.Find("HowToPlay").transform.position);
		// The list runs Start, HowToPlay, Options, Quit and wraps. A push to -1 after the axis
		// returns to 0 steps back from Options to HowToPlay, and Previous then reaches Start. From
		// Start, Previous wraps to Quit.
		Assert.Contains("states=[Main=Start]", Game.Run("axis Next 0", "frames 1", "axis Next -1", "frames 1", "axis Next 0", "button Previous", "frames 1"));
		Assert.Contains("states=[Main=Quit]", Game.Run("button Previous", "frames 1"));
		// A released key eases the axis back to zero: still one step.
		Assert.Contains("states=[Main=Start]", Game.Run("axis Next 1", "frames 1", "axis Next 0.5 0", "frames 2", "axis Next 0", "frames 1"));
	}

	[Fact]
	public void HowToPlayScreenOpensAndReturnsOnContinueOrCancel()
	{
		Game.Start("MainMenu2", "frames 2", "button Next", "frames 2");
		// Continue on HowToPlay opens its screen, and the 110 frames cover the camera's move
		// there.
		Assert.Contains("states=[Main=HowToPlayScreen]", Game.Run("button Continue", "frames 110"));
		Transform screen = Game.Find("HowToPlayScreen").transform;
		// The camera stops 100 units back along the screen's forward axis. After Cancel it returns
		// to (0, 0, -100), so both moves are complete within 110 frames.
		Assert.Equal(screen.position - screen.forward * 100, Camera.main.transform.position);
		Assert.Contains("states=[Main=HowToPlay]", Game.Run("button Cancel", "frames 110"));
		Assert.Equal(new Vector3(0, 0, -100), Camera.main.transform.position);
		// A second Continue, only two frames after the first, leaves the state back at HowToPlay.
		Assert.Contains("states=[Main=HowToPlay]", Game.Run("button Continue", "frames 2", "button Continue", "frames 2"));
	}

	[Fact]
	public void OptionsShowCreditsToggleAudioAndCancelReturnsToOptions()
	{
		// Two Next presses go from Start to Options, and Continue enters the options list at
		// AudioToggle.
		Game.Start("MainMenu2", "frames 2", "button Next", "frames 1", "button Next", "frames 1");
		Assert.Contains("states=[Main=AudioToggle]", Game.Run("button Continue", "frames 2"));
		// Continue on AudioToggle sets the listener volume to 0 without pausing. The text reads
		// Audio: Off a frame later, and a second Continue restores On with volume 1.
		Assert.Contains("volume=0 pause=False", Game.Run("button Continue", "frames 1"));
		Assert.Contains("texts=[Audio: Off]", Game.Run("frames 1"));
		Assert.Contains("texts=[Audio: On]", Game.Run("button Continue", "frames 1"));
		Assert.Equal(1f, AudioListener.volume);
		// The options list runs AudioToggle, Credits, Return. Cancel on CreditsScreen goes back to
		// Credits. Cancel on Return goes up to Options in the main list, where Next reaches Quit.
		Assert.Contains("states=[Main=CreditsScreen]", Game.Run("button Next", "frames 1", "button Continue", "frames 1"));
		Assert.Contains("states=[Main=Credits]", Game.Run("button Cancel", "frames 1"));
		Assert.Contains("states=[Main=Return]", Game.Run("button Next", "frames 1"));
		Assert.Contains("states=[Main=Options]", Game.Run("button Cancel", "frames 1"));
		Assert.Contains("states=[Main=Quit]", Game.Run("button Next", "frames 1"));
	}

	[Fact]
	public void QuitAsksForConfirmationNoReturnsAndYesQuits()
	{
		Game.Start("MainMenu2", "frames 2", "button Previous", "frames 1");
		// Continue on Quit opens a confirmation with No selected and hides the Quit button's
		// renderer.
		Assert.Contains("states=[Main=Confirm Confirm=No]", Game.Run("button Continue", "frames 20"));
		Assert.False(Game.Get<MeshRenderer>("Quit").enabled);
		// Continue on No closes the dialog: neither Confirm nor ConfirmCam can be found, and Quit
		// is drawn again.
		Assert.Contains("states=[Main=Quit]", Game.Run("button Continue", "frames 2"));
		Assert.Null(Game.Find("Confirm"));
		Assert.Null(Game.Find("ConfirmCam"));
		Assert.True(Game.Get<MeshRenderer>("Quit").enabled);
		// Reopening the dialog and pressing Next selects Yes, and Continue there sets quit in the
		// status line.
		Game.Run("button Continue", "frames 20", "button Next", "frames 1");
		Assert.Contains("quit=True", Game.Run("button Continue", "frames 1"));
	}

	[Fact]
	public void StartFadesAndLoadsTheGame()
	{
		// Continue on Start begins a fade. The level is still MainMenu2 after 140 frames and
		// Prototype within 20 more, and its ball starts with 80 blocks.
		Assert.Contains("level=MainMenu2 ", Game.Start("MainMenu2", "frames 2", "button Continue", "frames 140"));
		Assert.Contains("level=Prototype ", Game.Run("frames 20"));
		Assert.Equal(80, Game.Blocks);
	}

	[Fact]
	public void MenuAndGameMusicPlayOnceAndSurviveLoads()
	{
		Game.Start("MainMenu2", "frames 2");
		GameObject menuMusic = Game.Find("MainMenuMusic");
		Assert.True(menuMusic.GetComponent<AudioSource>().isPlaying);
		// Reloading MainMenu2 keeps the same music object instead of adding a second, as both the
		// count of one and the identity check show.
		Game.Load("MainMenu2", "frames 2");
		Assert.Equal(1, Game.Named("MainMenuMusic"));
		Assert.True(Game.Find("MainMenuMusic") == menuMusic);

		// Entering Prototype removes the menu music and starts GameMusic, which also survives a
		// reload as one object.
		Game.Run("button Continue", "frames 160");
		Assert.Null(Game.Find("MainMenuMusic"));
		GameObject gameMusic = Game.Find("GameMusic");
		Assert.True(gameMusic.GetComponent<AudioSource>().isPlaying);
		Game.Load("Prototype", "frames 2");
		Assert.Equal(1, Game.Named("GameMusic"));
		Assert.True(Game.Find("GameMusic") == gameMusic);
	}

	[Fact]
	public void NguiMenuButtonsLoadScenesConfirmQuitAndSwitchMusic()
	{
		// This menu is driven by calling MainMenuBehavior's methods by name with the call command
		// rather than with button input.
		Game.Start("MainMenu", "frames 2");
		Assert.Null(Game.Find("Conformation"));
		// QuitGameButton swaps MainMenuPanel for the Conformation panel, and NoConformation swaps
		// them back.
		Game.Run("call MainMenuBehavior QuitGameButton", "frames 1");
		Assert.NotNull(Game.Find("Conformation"));
		Assert.Null(Game.Find("MainMenuPanel"));
		Game.Run("call MainMenuBehavior NoConformation", "frames 1");
		Assert.NotNull(Game.Find("MainMenuPanel"));
		// Each scene change completes within 30 frames. Music_OFF and Music_ON show up as the
		// listener's pause flag.
		Assert.Contains("level=Options ", Game.Run("call MainMenuBehavior OptionsButton", "frames 30"));
		Assert.Contains("pause=True", Game.Run("call MainMenuBehavior Music_OFF", "frames 1"));
		Assert.Contains("pause=False", Game.Run("call MainMenuBehavior Music_ON", "frames 1"));
		Assert.Contains("level=MainMenu ", Game.Run("call MainMenuBehavior ReturnMainMenu", "frames 30"));
		Assert.Contains("level=Credits ", Game.Run("call MainMenuBehavior CreditsButton", "frames 30"));
		Assert.Contains("level=HowToPlay ", Game.Run("call MainMenuBehavior ReturnMainMenu", "frames 30", "call MainMenuBehavior HowToPlayButton", "frames 30"));
		// Space leaves the HowToPlay scene for MainMenu.
		Assert.Contains("level=MainMenu ", Game.Run("key Space", "frames 30"));
		Assert.Contains("level=Prototype ", Game.Run("call MainMenuBehavior StartButton", "frames 110"));
		// A fresh Start confirms the quit with YesConformation, called right after QuitGameButton
		// with no frame between them.
		Assert.Contains("quit=True", Game.Start("MainMenu", "frames 1", "call MainMenuBehavior QuitGameButton", "call MainMenuBehavior YesConformation", "frames 1"));
	}
}
