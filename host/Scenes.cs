// The engine's part of the game: builds, in code, every scene the scripts load by name, with the
// objects, tags, layers, components, inspector values and prefabs that the scripts look up.
// Missing art is a blank placeholder: a plain Material, an AudioClip with a name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		public static readonly string[] ObstacleNames = { "Crate", "Pillar", "Barrier" };
		public static readonly string[] CollectableNames = { "BlockPickup", "Coin" };

		/// <summary>A fresh engine and game state with every scene registered.</summary>
		public static void Reset()
		{
			Engine.Reset(typeof(MenuLogic).Assembly);
			Engine.RegisterScene("Splash", () => Splash<Splash_FentetorPeripheral>());
			Engine.RegisterScene("Splash_Peripheral", () => Splash<Splash_PeripheralMainMenu>());
			Engine.RegisterScene("MainMenu2", MainMenu2);
			Engine.RegisterScene("Prototype", Prototype);
			Engine.RegisterScene("MainMenu", () => MenuScene(true));
			Engine.RegisterScene("Options", () => MenuScene(false));
			Engine.RegisterScene("Credits", () => MenuScene(false));
			Engine.RegisterScene("HowToPlay", () => MainCamera().gameObject.AddComponent<HowToPlayMM>());
		}

		public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject g = new GameObject(name);
			if (parent != null) g.transform.parent = parent;
			g.transform.localPosition = new Vector3(x, y, z);
			return g;
		}

		static Camera MainCamera()
		{
			GameObject g = Make("Main Camera", null, 0, 0, -100);
			g.tag = "MainCamera";
			return g.AddComponent<Camera>();
		}

		static void Splash<T>() where T : MonoBehaviour
		{
			MainCamera().gameObject.AddComponent<T>();
		}

		// A menu object that the scripts hide or show; buttons and cursors also get a BoxCollider.
		static GameObject Shown(string name, Transform parent, float x, float y, bool button = true)
		{
			GameObject g = Make(name, parent, x, y);
			g.AddComponent<MeshRenderer>();
			if (button) g.AddComponent<BoxCollider>().size = new Vector3(4, 1, 0.2f);
			return g;
		}

		static GameObject Screen(string name, float x, float z, float yaw)
		{
			GameObject g = Shown(name, null, x, 0, false);
			g.transform.position = new Vector3(x, 0, z);
			g.transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up);
			return g;
		}

		static GameObject Confirmation()
		{
			GameObject g = Make("Confirmation");
			g.AddComponent<Confirmation>();
			g.AddComponent<AudioSource>();
			g.AddComponent<MeshRenderer>();
			Shown("Yes", g.transform, 0, 1);
			Shown("No", g.transform, 0, -1);
			Shown("ConfirmCursor", g.transform, -4, -1);
			Shown("Question", g.transform, 0, 3, false);
			Make("ConfirmCam", g.transform, 0, 0, -10).AddComponent<Camera>();
			return Engine.Prefab(g);
		}

		static void MainMenu2()
		{
			MainCamera();
			GameObject main = Make("Main");
			main.layer = 14;
			main.AddComponent<MenuLogic>().confirmation = Confirmation();
			main.AddComponent<MeshRenderer>();
			main.AddComponent<AudioSource>().clip = new AudioClip("click");
			Shown("Start", main.transform, 0, 3);
			Shown("HowToPlay", main.transform, 0, 1);
			Shown("Options", main.transform, 0, -1);
			Shown("Quit", main.transform, 0, -3);
			Shown("Cursor", main.transform, -4, 3);
			Screen("HowToPlayScreen", 300, 0, 90);
			GameObject options = Screen("OptionsScreen", -300, 0, -90);
			Shown("Credits", options.transform, 0, 2);
			Shown("Return", options.transform, 0, 0);
			Shown("AudioToggle", options.transform, 0, -2).AddComponent<TextMesh>().text = "Audio: On";
			Shown("Cursor", options.transform, -4, -2);
			Screen("CreditsScreen", 0, 300, 180);
			Make("MainMenuMusic").AddComponent<GamePlayMusic>().musicClip = new AudioClip("MainMenuMusic");
			Make("setdt").AddComponent<setdt>();
		}

		static Material[] Materials()
		{
			return new[] { new Material { name = "Red" }, new Material { name = "Blue" } };
		}

		public static ParticleSystem Particles()
		{
			GameObject g = Make("Debris");
			g.AddComponent<MeshRenderer>();
			ParticleSystem ps = g.AddComponent<ParticleSystem>();
			Engine.Prefab(g);
			return ps;
		}

		static GameObject Obstacle(string name, ParticleSystem debris)
		{
			GameObject g = Make(name);
			g.tag = "Obstacle";
			ObstacleInfo info = g.AddComponent<ObstacleInfo>();
			info.health = 3;
			info.damagePS = debris;
			info.explosionSound = new AudioClip("explosion");
			g.AddComponent<BoxCollider>();
			g.AddComponent<MeshRenderer>();
			g.AddComponent<RandomMaterial>().materials = new List<Material>(Materials());
			return Engine.Prefab(g);
		}

		public static GameObject[] Obstacles(ParticleSystem debris)
		{
			return Array.ConvertAll(ObstacleNames, n => Obstacle(n, debris));
		}

		static void Collectables()
		{
			GameObject block = Make("BlockPickup");
			block.AddComponent<BlockCollectable>();
			block.AddComponent<BoxCollider>();
			block.AddComponent<MeshRenderer>();
			Engine.AddResource("Collectables/BlockPickup", Engine.Prefab(block));
			GameObject coin = Make("Coin");
			coin.AddComponent<CoinCollectable>();
			coin.AddComponent<SphereCollider>();
			coin.AddComponent<MeshRenderer>();
			Engine.AddResource("Collectables/Coin", Engine.Prefab(coin));
			GameObject lightning = Make("Lightning Emmiter");
			lightning.AddComponent<LightningBolt>();
			Engine.AddResource("Effects/Lightning Emmiter", Engine.Prefab(lightning));
		}

		static GameObject PauseMenu()
		{
			GameObject countDown = Make("CountDown");
			countDown.AddComponent<TextMesh>();
			countDown.AddComponent<MeshRenderer>();
			GameObject g = Make("PauseMenu");
			PauseMenu menu = g.AddComponent<PauseMenu>();
			menu.confirmation = Confirmation();
			menu.resumeCountDown = Engine.Prefab(countDown);
			g.AddComponent<MeshRenderer>();
			g.AddComponent<AudioSource>().clip = new AudioClip("click");
			Shown("Resume", g.transform, 0, 2);
			Shown("Restart", g.transform, 0, 0);
			Shown("Quit", g.transform, 0, -2);
			Shown("Cursor", g.transform, -4, 2);
			Make("PauseCam", g.transform, 0, 0, -10).AddComponent<Camera>();
			return Engine.Prefab(g);
		}

		public static GameObject Player()
		{
			ParticleSystem debris = Particles();
			GameObject block = Make("Block");
			block.tag = "Block";
			block.AddComponent<BoxCollider>();
			block.AddComponent<MeshRenderer>();
			BlockCollision collision = block.AddComponent<BlockCollision>();
			collision.damagePS = debris;
			collision.breakSound = new AudioClip("break");
			block.AddComponent<FriendBlock>().recollectionRate = 0.3f;
			Engine.Prefab(block);

			GameObject realRotation = Make("RealRotation", null, 0, 4, 0);
			realRotation.AddComponent<Rigidbody>();
			realRotation.AddComponent<SphereCollider>();

			GameObject player = Make("Player", null, 0, 4, 0);
			player.tag = "Player";
			player.AddComponent<SphereCollider>();
			player.AddComponent<Rigidbody>();
			Voxelize voxelize = player.AddComponent<Voxelize>();
			voxelize.baseObject = block;
			voxelize.explosionSound = new AudioClip("explosion");
			PlayerMovement movement = player.AddComponent<PlayerMovement>();
			movement.VelocityCap = 100;
			movement.RealRotation = realRotation;
			player.AddComponent<PlayerHealth>();
			player.AddComponent<UpdateScore>().updateInterval = 0.5f;
			GameObject scoreText = Make("ScoreText");
			player.AddComponent<DisplayScore>().scoreText = scoreText.AddComponent<GUIText>();
			GameObject magnet = Make("Magnet", player.transform);
			magnet.tag = "Magnet";
			magnet.AddComponent<SphereCollider>();
			magnet.AddComponent<Magnet>().magnetRange = 10;
			return player;
		}

		static void Prototype()
		{
			GameObject player = Player();
			Collectables();
			GameObject camera = MainCamera().gameObject;
			camera.AddComponent<CameraFollow>().target = player;
			PauseGame pause = camera.AddComponent<PauseGame>();
			pause.pauseMenu = PauseMenu();
			pause.player = player;
			GameObject music = Make("GameMusic", camera.transform);
			music.AddComponent<GameMusic>();
			music.AddComponent<GamePlayMusic>().musicClip = new AudioClip("GameMusic");

			GameObject marker = Make("HighScore");
			marker.AddComponent<TextMesh>().text = "High Score";
			marker.AddComponent<BoxCollider>();
			marker.AddComponent<MeshRenderer>();
			ObstacleInfo info = marker.AddComponent<ObstacleInfo>();
			info.health = 1;
			info.damagePS = Particles();
			marker.AddComponent<NewHighScore>();

			GameObject track = Make("TrackGenerator", null, 0, 0, -100);
			TrackGenerator generator = track.AddComponent<TrackGenerator>();
			generator.Player = player;
			generator.TrackWarmUpLength = 200;
			generator.TrackWidth = 24;
			generator.TrackLength = 100;
			generator.TrackDestructionDistance = 150;
			generator.SmoothCount = 100;
			generator.TrackMaterial = new Material { name = "Track" };
			generator.TrackMaterial2 = new Material { name = "TrackBackup" };
			generator.WallMaterial = new Material { name = "Wall" };
			generator.Obstacles = Obstacles(info.damagePS);
			generator.highScore = Engine.Prefab(marker);

			GameObject floor = Make("Floor", null, 0, -1.4f, 0);
			floor.AddComponent<MeshRenderer>();
			floor.AddComponent<FloorFollow>().ObjectToFollow = player;
			Make("Overhead").AddComponent<FollowPlayer>();
		}

		// The NGUI menu scenes: MainMenu also has the confirmation panel's ConformationAction.
		static void MenuScene(bool confirmation)
		{
			MainCamera();
			GameObject root = Make("UI Root");
			MainMenuBehavior menu = root.AddComponent<MainMenuBehavior>();
			menu.MainMenuPanel = Make("MainMenuPanel", root.transform);
			menu.ConformationPanel = Make("Conformation", root.transform);
			if (confirmation) Make("ConformationAction").AddComponent<ConformationAction>();
		}
	}
}
