/*
 * Plays the Prototype scene with its real track, ball, collectables, obstacles, score and pause
 * menu. Positions, counts and status-line states are checked after set numbers of frames.
 * BallWithoutTrack and Obstacle deactivate the TrackGenerator object, so the ball meets only what
 * Ahead or Instantiate places. Counts build on the ball's 80 starting blocks: the number lost is
 * 80 minus Game.Blocks, and a full ball reports blocks=80.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	// The ball alone, with no track to run into.
	static TrackGenerator BallWithoutTrack()
	{
		Game.Start("Prototype");
		TrackGenerator generator = Game.Get<TrackGenerator>("TrackGenerator");
		// The generator is returned even though it is deactivated, so Obstacle can still
		// instantiate its first prefab.
		generator.gameObject.SetActive(false);
		Game.Run("frames 1");
		return generator;
	}

	static GameObject Ahead(string resource, Vector3 offset)
	{
		// Places a Resources prefab at an offset from the ball's current position, with no
		// rotation.
		return (GameObject)Object.Instantiate(Resources.Load(resource), Game.Player.transform.position + offset, Quaternion.identity);
	}

	[Fact]
	public void BallRollsSteersAndIsFollowedByCameraFloorOverheadAndTrail()
	{
		Assert.Contains("blocks=80", Game.Start("Prototype", "frames 1"));
		Game.Run("frames 49");
		Transform player = Game.Player.transform;
		// 49 frames after the first, the ball has rolled 90 to 120 units along z.
		Assert.InRange(player.position.z, 90, 120);
		// HorizontalT pushes right, past 5 units a second in x. Horizontal at -1 then reverses the
		// ball, and it moves less than 20 units further right over the 30 frames.
		Game.Run("axis HorizontalT 1", "frames 10", "axis HorizontalT 0", "frames 10");
		Assert.True(Game.Player.GetComponent<Rigidbody>().velocity.x > 5);
		float x = player.position.x;
		Game.Run("axis Horizontal -1", "frames 30");
		Assert.True(Game.Player.GetComponent<Rigidbody>().velocity.x < -5);
		Assert.True(player.position.x < x + 20);

		Transform camera = Camera.main.transform;
		// The camera stays within 45 units and faces along the velocity. The floor holds y -1.4
		// within 5 units of the ball's z, and the overhead object holds y 50.
		Assert.True(Vector3.Distance(camera.position, player.position) < 45);
		Assert.True(Vector3.Dot(camera.forward, Game.Player.GetComponent<Rigidbody>().velocity) > 0);
		Assert.Equal(-1.4f, Game.Find("Floor").transform.position.y);
		Assert.True(Mathf.Abs(Game.Find("Floor").transform.position.z - player.position.z) < 5);
		Assert.Equal(50f, Game.Find("Overhead").transform.position.y);

		// Reading material gives that renderer its own instance, and later reads return the same
		// one. Once the Trail script has read it, the test sees the vectors it set: the player
		// position and entry 14 of PlayerMovement's positions.
		Material trail = GameObject.FindGameObjectsWithTag("Floor").First(g => g.GetComponent<Trail>() != null).GetComponent<MeshRenderer>().material;
		Vector3 sent = trail.GetVector("_PlayerPosition");
		Assert.True(Vector3.Distance(sent, player.position) < 5);
		Assert.Equal(Game.Player.GetComponent<PlayerMovement>().positions[14], (Vector3)trail.GetVector("positionList14"));
	}

	[Fact]
	public void TrackIsLaidAheadAndDestroyedBehindAndD2FollowsAt2500Points()
	{
		// The warm-up floor runs straight along z: its tessellated UVs go 0..1 across and along it.
		Game.Start("Prototype", "frames 1");
		Mesh floor = Game.Find("TrackPiece: 0").GetComponent<MeshFilter>().mesh;
		Vector3[] corners = floor.vertices;
		Vector2[] uvs = floor.uv;
		Assert.Equal(corners.Length, uvs.Length);
		for (int i = 0; i < corners.Length; i++)
		{
			// Each UV is its vertex's position scaled into the mesh bounds, to 4 decimals. A
			// vertex a quarter of the way across from min.x needs u 0.25.
			Assert.Equal((corners[i].x - floor.bounds.min.x) / floor.bounds.size.x, uvs[i].x, 4);
			Assert.Equal((corners[i].z - floor.bounds.min.z) / floor.bounds.size.z, uvs[i].y, 4);
		}
		Game.Run("frames 199");
		float z = Game.Player.transform.position.z;
		// After 200 frames the floor reaches more than 1500 units past the ball, every kind of
		// piece exists, and the first piece is gone. Obstacles outnumber half of the objects whose
		// names start with Track.
		Assert.True(GameObject.FindGameObjectsWithTag("Floor").Max(g => g.GetComponent<Renderer>().bounds.max.z) > z + 1500);
		foreach (string piece in new[] { "TrackPiece:", "TrackPieceBackup:", "TrackLeftWall", "TrackRightWallInverse", "TrackLight", "BlockPickup(Clone)", "Coin(Clone)" })
			Assert.True(Game.Named(piece) > 0, piece);
		Assert.True(Game.Tagged("Obstacle") > Game.Named("Track") / 2);
		Assert.Equal(0, Game.Named("TrackPiece: 0"));
		foreach (TrackDestructor d in Game.All<TrackDestructor>())
		{
			// Each TrackDestructor's trackStartPosition is read by reflection and must be at most
			// 155 units behind the ball.
			Vector3 start = (Vector3)Game.Field(d, "trackStartPosition");
			Assert.True(z - start.z <= 155);
			// What is placed on a segment counts from that segment's start (floor meshes sit at the origin).
			Assert.True(d.GetComponent<MeshFilter>() != null || start.z <= d.transform.position.z, d.name);
		}
		Assert.Equal(0, Game.Named("Barrier"));

		// No Barrier exists until 2500 points are added, and one shows up within 100 frames after
		// that.
		Game.Player.GetComponent<DisplayScore>().AddScore(2500);
		Game.Run("frames 100");
		Assert.True(Game.Named("Barrier") > 0);
	}

	[Fact]
	public void BlockCollectablesAndCoinsFlyIntoFreeSlotsAndBecomeBlocks()
	{
		BallWithoutTrack();
		// A BlockPickup 60 units ahead rises above the ball and is Collecting by 30 frames. By 50
		// frames it is the 81st block, and its object compares equal to null.
		GameObject block = Ahead("Collectables/BlockPickup", new Vector3(0, 0, 60));
		Game.Run("frames 15");
		Assert.True(block.transform.position.y > Game.Player.transform.position.y);
		Assert.Contains("BlockPickup(Clone)=Collecting", Game.Run("frames 15"));
		Assert.Contains("blocks=81", Game.Run("frames 20"));
		Assert.True(block == null);

		// A coin 9 units to the side draws a single LightningBolt aimed at it. It becomes the 82nd
		// block within 80 frames, and the bolt goes with it.
		GameObject coin = Ahead("Collectables/Coin", new Vector3(9, 0, 40));
		Assert.Contains("Coin(Clone)=Collecting", Game.Run("frames 15"));
		Assert.True(Game.All<LightningBolt>().Single().target == coin.transform);
		Assert.Contains("blocks=82", Game.Run("frames 80"));
		Assert.True(coin == null);
		Assert.Empty(Game.All<LightningBolt>());
	}

	static GameObject Obstacle(float recollectionRate)
	{
		// Every FriendBlock gets its recollectionRate before the crate appears. The crate is the
		// generator's first obstacle prefab, placed 30 ahead and stretched to 4 by 4.
		TrackGenerator generator = BallWithoutTrack();
		foreach (FriendBlock friend in Game.Player.GetComponentsInChildren<FriendBlock>()) friend.recollectionRate = recollectionRate;
		GameObject crate = (GameObject)Object.Instantiate(generator.Obstacles[0], Game.Player.transform.position + new Vector3(0, 0, 30), Quaternion.identity);
		crate.transform.localScale = new Vector3(4, 4, 1);
		return crate;
	}

	[Fact]
	public void ObstaclesBreakTouchingBlocksFreeTheirSlotsAndExplode()
	{
		GameObject crate = Obstacle(0);
		Voxelize voxels = Game.Player.GetComponent<Voxelize>();
		// Open slots are counted before impact, so after breaking they must have grown by exactly
		// the number of blocks lost. The Block tag count must still match the dictionary, and the
		// crate must be replaced by Debris.
		int open = voxels.OpenPositions.Values.Sum();
		Game.Run("frames 20");
		Assert.True(Game.Blocks < 80);
		Assert.Equal(Game.Blocks, Game.Tagged("Block"));
		Assert.Equal(open + 80 - Game.Blocks, voxels.OpenPositions.Values.Sum());
		Assert.True(crate == null);
		Assert.True(Game.Named("Debris(Clone)") > 0);
	}

	[Fact]
	public void FriendBlocksKnockedOffComeBackToTheBall()
	{
		Obstacle(1);
		// With rate 1, each broken block gets a FriendRecollection with its collider off. All of
		// them return within 20 frames, leaving none.
		Game.Run("frames 15");
		int broken = 80 - Game.Blocks;
		Assert.True(broken > 0);
		Assert.Equal(broken, Game.All<FriendRecollection>().Length);
		Assert.All(Game.All<FriendRecollection>(), friend => Assert.False(friend.GetComponent<Collider>().enabled));
		Assert.Contains("blocks=80", Game.Run("frames 20"));
		Assert.Empty(Game.All<FriendRecollection>());
	}

	[Fact]
	public void ScoreShowsAndTheMarkerAtTheLastBestBreaksOnContact()
	{
		Game.Reset();
		// The static highScore and hPosition are set between Reset and Load. The marker then sits
		// 0 to 25 units past its z of 100.
		DisplayScore.highScore = 300;
		DisplayScore.hPosition = new Vector3(0, 4, 100);
		Game.Load("Prototype", "frames 2");
		GameObject marker = Game.Find("HighScore(Clone)");
		Assert.InRange(marker.transform.position.z, 100, 125);
		Assert.Contains("HighScore: 300 | High Score]", Game.Run("frames 40"));
		// The marker is gone after the ball reaches it. After 150 more frames the high score has
		// passed 300 and equals the current score.
		Game.Run("frames 15");
		Assert.True(marker == null);
		Game.Run("frames 150");
		Assert.True(DisplayScore.highScore > 300);
		Assert.Equal(DisplayScore.scoreValue, DisplayScore.highScore);
	}

	[Fact]
	public void TooFewBlocksExplodeTheBallAndTheLevelReloads()
	{
		Game.Start("Prototype", "frames 2");
		int min = Game.Player.GetComponent<PlayerHealth>().healthMin;
		// healthMin, which is 40, leaves 40 blocks to break. That drops the ball to its minimum,
		// and within two frames it explodes and slows time to 0.03.
		foreach (GameObject block in Game.Player.GetComponent<Voxelize>().blockDictionary.Values.Take(80 - min).ToList())
			block.GetComponent<BlockCollision>().Break();
		Assert.Contains("timeScale=0.03", Game.Run("frames 2"));
		Assert.True(Game.Player.GetComponent<Voxelize>().exploded);
		Vector3 camera = Camera.main.transform.position;
		Assert.Contains("tags=[Floor", Game.Run("frames 20"));
		// The camera moves within 20 frames. Continue reloads a full ball, time runs at 1 a frame
		// later, and no DeathCamera remains.
		Assert.NotEqual(camera, Camera.main.transform.position);
		Assert.Contains("blocks=80", Game.Run("button Continue", "frames 2"));
		Assert.Contains("timeScale=1 ", Game.Run("frames 1"));
		Assert.Null(Camera.main.GetComponent<DeathCamera>());
	}

	[Fact]
	public void PauseMenuResumesWithCountdownAndConfirmsRestartAndQuit()
	{
		// Escape opens the pause menu, which grows from scale zero to one over 20 frames while the
		// ball holds its z.
		Game.Start("Prototype", "frames 10", "key Escape", "frames 2");
		float z = Game.Player.transform.position.z;
		Assert.Equal(Vector3.zero, Game.Find("PauseMenu").transform.localScale);
		Assert.Contains("PauseMenu=Resume", Game.Run("frames 20"));
		Assert.Equal(Vector3.one, Game.Find("PauseMenu").transform.localScale);
		Assert.Equal(z, Game.Player.transform.position.z);
		// Continue starts a countdown: Ready?!, then Set... after 95 frames and Go! 10 later. Time
		// is back at 1 and the menu gone within 60 more frames.
		Assert.Contains("Ready?!", Game.Run("button Continue", "frames 2"));
		Assert.Contains("Set...", Game.Run("frames 95"));
		Assert.Contains("Go!", Game.Run("frames 10"));
		Assert.Contains("timeScale=1 ", Game.Run("frames 60"));
		Assert.Null(Game.Find("PauseMenu"));

		// Next selects Restart, and Continue asks for confirmation with No selected. Answering No
		// returns to Restart, and then Yes removes the menu. Prototype reloads within 155 frames
		// with the ball under 30 along z.
		Game.Run("key Escape", "frames 20", "button Next", "frames 1");
		Assert.Contains("PauseMenu=Confirm Confirm=No", Game.Run("button Continue", "frames 20"));
		Assert.Contains("PauseMenu=Restart", Game.Run("button Continue", "frames 1"));
		Game.Run("button Continue", "frames 20", "button Next", "frames 1", "button Continue", "frames 1");
		Assert.Null(Game.Find("PauseMenu"));
		Assert.Contains("level=Prototype ", Game.Run("frames 155"));
		Assert.True(Game.Player.transform.position.z < 30);

		// Previous from the first entry reaches the quit option. Once confirmed, the level is
		// still Prototype after 140 frames and MainMenu2 within 20 more, with no GameMusic left.
		Game.Run("key Escape", "frames 20", "button Previous", "frames 1", "button Continue", "frames 20", "button Next", "frames 1");
		Assert.Contains("level=Prototype ", Game.Run("button Continue", "frames 140"));
		Assert.Contains("level=MainMenu2 ", Game.Run("frames 20"));
		Assert.Null(Game.Find("GameMusic"));
	}
}
