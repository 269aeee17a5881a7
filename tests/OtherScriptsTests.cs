/*
 * Builds small scenes by hand, each with Engine.RegisterScene and Scenes.Make, holding one of
 * these scripts with its fields wired. The tests then drive these scenes with the same command
 * runner as the scene tests. Each test begins with Game.Reset or Game.Start, and the registered
 * builder runs when Game.Load loads that name. The boss test also requires Engine.Errors to stay
 * at zero while the player is moved off the track.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The scripts that no host scene holds, each added to a scene as a scene would hold it.
public class OtherScriptsTests
{
	[Fact]
	public void PauseTogglesOnEscapeAndItsOnGuiButtonUnpauses()
	{
		Game.Reset();
		// The scene is registered after Reset, which sets up a fresh game, and is built only when
		// Load asks for it.
		Engine.RegisterScene("Paused", () => Scenes.Make("Pause").AddComponent<Pause>());
		// Escape sets timeScale to 0, and the OnGUI label and button appear among the texts a
		// frame later.
		Assert.Contains("timeScale=0 ", Game.Load("Paused", "frames 1", "key Escape", "frames 1"));
		Assert.Contains("texts=[Game is paused! | Click me to unpause]", Game.Run("frames 1"));
		// Clicking the button by its label restores timeScale 1 and clears the texts. After that,
		// Escape toggles the pause both ways.
		Assert.Contains("timeScale=1 ", Game.Run("click Click me to unpause", "frames 1"));
		Assert.Contains("texts=[]", Game.Run("frames 1"));
		Assert.Contains("timeScale=0 ", Game.Run("key Escape", "frames 1"));
		Assert.Contains("timeScale=1 ", Game.Run("key Escape", "frames 1"));
	}

	[Fact]
	public void PauseMenuBehaviorShowsItsPanelsConfirmsAndLoads()
	{
		Game.Reset();
		Engine.RegisterScene("NguiPause", () =>
		{
			// The builder wires the hierarchy that PauseMenuBehavior reads through its public
			// fields. The panel sits under the menu, the button and confirmation groups under the
			// panel, and ResumeButton and YesConformation under their groups.
			PauseMenuBehavior menu = Scenes.Make("PauseMenu").AddComponent<PauseMenuBehavior>();
			menu.PauseMenuPanel = Scenes.Make("PauseMenuPanel", menu.transform);
			menu.PauseMenuButtons = Scenes.Make("PauseMenuButtons", menu.PauseMenuPanel.transform);
			menu.ResumeButton = Scenes.Make("ResumeButton", menu.PauseMenuButtons.transform);
			menu.ConformationButtons = Scenes.Make("ConformationButtons", menu.PauseMenuPanel.transform);
			menu.YesConformation = Scenes.Make("YesConformation", menu.ConformationButtons.transform);
		});
		Game.Load("NguiPause", "frames 1");
		Assert.Null(Game.Find("PauseMenuPanel"));
		// The panel starts hidden. Joystick button 7 opens it, pauses the game and gives
		// UICamera's selection to ResumeButton.
		Assert.Contains("timeScale=0 ", Game.Run("key joystick button 7", "frames 1"));
		Assert.NotNull(Game.Find("ResumeButton"));
		Assert.True(UICamera.selectedObject == Game.Find("ResumeButton"));
		// Button_Restart hides the button group and selects YesConformation. Conformation_No
		// brings the buttons back and leaves restart false.
		Game.Run("call PauseMenuBehavior Button_Restart");
		Assert.Null(Game.Find("ResumeButton"));
		Assert.True(UICamera.selectedObject == Game.Find("YesConformation"));
		Game.Run("call PauseMenuBehavior Conformation_No");
		Assert.False(Game.Get<PauseMenuBehavior>("PauseMenu").restart);
		Assert.NotNull(Game.Find("ResumeButton"));
		Assert.Contains("timeScale=1 ", Game.Run("call PauseMenuBehavior Button_Resume", "frames 1"));
		Assert.Null(Game.Find("PauseMenuPanel"));
		// A restart left unanswered by unpausing is not taken for a later quit.
		Game.Run("key Escape", "frames 1", "call PauseMenuBehavior Button_Restart", "key Escape", "frames 1");
		// QuitToMain, once confirmed, reaches MainMenu after 101 frames, even though a restart was
		// left unanswered before.
		Game.Run("key Escape", "frames 1", "call PauseMenuBehavior Button_QuitToMain", "call PauseMenuBehavior Conformation_Yes");
		Assert.Contains("level=MainMenu ", Game.Run("frames 101"));
		// Loading again and confirming Restart reaches Prototype after the same 101 frames.
		Game.Load("NguiPause", "key Escape", "frames 1", "call PauseMenuBehavior Button_Restart", "call PauseMenuBehavior Conformation_Yes");
		Assert.Contains("level=Prototype ", Game.Run("frames 101"));
	}

	[Fact]
	public void TrackGenerator1LaysTrackWithRandomObstaclesThatDoNotOverlap()
	{
		Game.Reset();
		Engine.RegisterScene("Track1", () =>
		{
			GameObject player = Scenes.Player();
			// The track sizes are set by hand, and an ObstacleGenerator on the same object draws
			// from Scenes.Obstacles.
			TrackGenerator1 track = Scenes.Make("TrackGenerator1").AddComponent<TrackGenerator1>();
			track.Player = player;
			track.TrackWarmUpLength = 100;
			track.TrackWidth = 12;
			track.TrackLength = 100;
			track.TrackDestructionDistance = 150;
			track.SmoothCount = 10;
			ObstacleGenerator obstacles = track.gameObject.AddComponent<ObstacleGenerator>();
			obstacles.Obstacles = Scenes.Obstacles(Scenes.Particles());
		});
		Game.Load("Track1", "frames 150");
		// The player's z is read after 150 frames. Every obstacle must lie less than 250 units
		// behind it, and no two obstacles' bounding boxes may intersect.
		float z = Game.Player.transform.position.z;
		Assert.True(Game.Named("TrackPiece") > 3);
		Assert.True(Game.Named("TrackLight") > 0);
		ObstacleInfo[] obstacles = Game.All<ObstacleInfo>();
		Assert.True(obstacles.Length > 5);
		foreach (ObstacleInfo a in obstacles)
		{
			Assert.True(a.transform.position.z > z - 250);
			Assert.DoesNotContain(obstacles, b => b != a && a.GetBoundingBox().Intersects(b.GetBoundingBox()));
		}
	}

	[Fact]
	public void BossesFollowTheTrackToThePlayer()
	{
		// The player stands on the warm-up straight while the bosses come.
		Game.Start("Prototype", "frames 1");
		Transform player = Game.Player.transform;
		// A kinematic body keeps the player still on the warm-up straight, so the distances to the
		// bosses stay fixed.
		Game.Player.GetComponent<Rigidbody>().isKinematic = true;
		// A BossControllerSM added during play trails the player by 40 to 80 units after 101
		// frames. It is still arriving 145 frames later and hovers exactly 15 units above the
		// player 10 frames after that.
		BossControllerSM hovering = Scenes.Make("BossSM").AddComponent<BossControllerSM>();
		Game.Run("frames 101");
		Assert.InRange(player.position.z - hovering.transform.position.z, 40, 80);
		Assert.Contains("BossSM=Arrive", Game.Run("frames 145"));
		Assert.Contains("BossSM=Hover", Game.Run("frames 10"));
		Assert.Equal(player.position + Vector3.up * 15, hovering.transform.position);

		GameObject cube = Scenes.Make("Boss");
		cube.AddComponent<Rigidbody>();
		// BossController has its Rigidbody, player and camera set before its first frame. A frame
		// later it is over 50 units behind the player.
		BossController boss = cube.AddComponent<BossController>();
		boss.player = Game.Player;
		boss.camInfo = Camera.main.gameObject;
		Game.Run("frames 1");
		Assert.True(player.position.z - cube.transform.position.z > 50);
		// Off every track piece for a frame, while the boss comes and while it attacks.
		OffTrack(player);
		Game.Run("frames 100");
		// After 100 frames the boss has reached or passed the player's z.
		Assert.True(cube.transform.position.z >= player.position.z);
		OffTrack(player);
		Assert.Equal(0, Engine.Errors);

		// The hovering boss starts where it is when the player is off the track.
		player.position += Vector3.right * 500;
		BossControllerSM arriving = Scenes.Make("BossSM2").AddComponent<BossControllerSM>();
		Game.Run("frames 102");
		// Even with the player 500 units off the track, the arriving boss ends 15 units above the
		// player after 102 frames.
		Assert.Equal(player.position + Vector3.up * 15, arriving.transform.position);
		Assert.Equal(0, Engine.Errors);
	}

	/// <summary>
	/// Moves the player 500 units sideways for one frame and then back. The scripts run a frame
	/// with the player away from every track piece, while its z is unchanged.
	/// </summary>
	static void OffTrack(Transform player)
	{
		player.position += Vector3.right * 500;
		Game.Run("frames 1");
		player.position -= Vector3.right * 500;
	}
}
