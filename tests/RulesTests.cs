/*
 * Checks the rules of play by calling the game's classes directly rather than through input. These
 * cover Voxelize's shells and slot bookkeeping, BlockCollision's rounding, TrackReader's parsing
 * of the track files and track orientation. They also cover the obstacle edge and overlap checks
 * and the score that switches the track set. Ball loads Prototype for one frame and returns the
 * player's Voxelize, while the box tests build bare objects after Game.Reset.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The rules that play rests on, through the game's own classes.
public class RulesTests
{
	static Voxelize Ball()
	{
		Game.Start("Prototype", "frames 1");
		return Game.Player.GetComponent<Voxelize>();
	}

	[Fact]
	public void EightyStartingBlocksFillTheInnerShellsAndSetTheCollisionRadius()
	{
		Voxelize ball = Ball();
		Assert.Equal(80, ball.blockDictionary.Count);
		// Shells are keyed by a float. Shells above 0 and below 2.5 start with no open slots, and
		// larger ones start with all their slots open.
		foreach (var shell in ball.OpenPositions.Where(s => s.Key > 0))
			Assert.Equal(shell.Key < 2.5f ? 0 : ball.VoxelPositions[shell.Key].Count, shell.Value);
		// The collider radius is the square root of 8, about 2.83, to 4 decimals.
		Assert.Equal(Mathf.Sqrt(8), Game.Player.GetComponent<SphereCollider>().radius, 4);
		Assert.Equal(40, Game.Player.GetComponent<PlayerHealth>().healthMin);
	}

	[Fact]
	public void ReleasedSlotsAreRefilledInnermostFirstAndNotAfterExploding()
	{
		Voxelize ball = Ball();
		Vector3 inner = Vector3.forward, middle = new Vector3(1, 1, 0);
		// Releasing the middle slot once and the inner slot twice removes only two blocks. The
		// repeated release changes nothing, so 78 blocks remain and shell 1 has one open slot.
		ball.ReleaseVoxelPosition(middle);
		ball.ReleaseVoxelPosition(inner);
		ball.ReleaseVoxelPosition(inner);
		Assert.Equal(78, ball.blockDictionary.Count);
		Assert.Equal(1, ball.OpenPositions[1f]);
		// Free slots come innermost first, and the argument picks the nth, with 1 as the default:
		// inner, then middle, then a slot of squared length 8.
		Assert.Equal(inner, ball.GetNextScaledVoxelPosition());
		Assert.Equal(inner, ball.GetNextScaledVoxelPosition(1));
		Assert.Equal(middle, ball.GetNextScaledVoxelPosition(2));
		Assert.Equal(8f, ball.GetNextScaledVoxelPosition(3).sqrMagnitude, 4);

		// AddBlock fills the innermost free slot and places the block at that local position, so
		// two adds restore 80.
		GameObject block = ball.AddBlock();
		Assert.Equal(inner, block.GetComponent<BlockCollision>().VoxelSpacePosition);
		Assert.Equal(inner, block.transform.localPosition);
		Assert.Equal(middle, ball.AddBlock().GetComponent<BlockCollision>().VoxelSpacePosition);
		Assert.Equal(80, ball.blockDictionary.Count);

		// After Explode, AddBlock returns null and a release no longer removes a block.
		ball.Explode();
		Assert.Null(ball.AddBlock());
		ball.ReleaseVoxelPosition(inner);
		Assert.Equal(80, ball.blockDictionary.Count);
	}

	[Fact]
	public void RoundingGoesToTheNearestMultipleOnEitherSide()
	{
		// Each value goes to the nearer multiple of 5 on either side: 7 to 5, -7 to -5 and -8 to
		// -10.
		Assert.Equal(5f, BlockCollision.RoundToFloatMultiple(7, 5));
		Assert.Equal(-5f, BlockCollision.RoundToFloatMultiple(-7, 5));
		Assert.Equal(-10f, BlockCollision.RoundToFloatMultiple(-8, 5));
	}

	[Fact]
	public void TrackFilesAreReadIntoSetsOfObstaclesAndCollectables()
	{
		TrackReader reader = new TrackReader();
		// The files write a dot for the decimal point, whatever the machine's culture.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German culture writes decimals with a comma, so a parse that followed the culture would
		// misread values such as 0.3. The culture is restored in finally so later tests keep the
		// original one.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { reader.LoadTracks(); }
		finally { CultureInfo.CurrentCulture = culture; }
		// Each set is an ArrayList of TrackInfo, keyed by set name, and each TrackInfo holds
		// ArrayLists of Obstacle and Collectable.
		Assert.Equal(new[] { "D1", "D2" }, reader.Tracks.Keys.OrderBy(k => k));
		TrackInfo gentle = reader.Tracks["D1"].Cast<TrackInfo>().Single(t => t.name == "Gentle");
		Assert.Equal(new Vector3(24, 1, 100), gentle.scale);
		Obstacle crate = (Obstacle)gentle.obstacleList[0];
		Assert.Equal("Crate", crate.name);
		Assert.Equal(new Vector3(0.3f, 2, 0.5f), crate.pos);
		Assert.Equal(new Vector3(4, 4, 4), crate.scale);
		Assert.True(crate.rot == Quaternion.identity);
		Assert.Equal(new[] { "BlockPickup", "Coin" }, gentle.collectableList.Cast<Collectable>().Select(c => c.name));
		foreach (ArrayList set in reader.Tracks.Values)
			foreach (TrackInfo track in set)
			{
				// Every name in a file must be one that Scenes can build. Every D2 track must
				// carry more obstacles than any D1 track.
				Assert.All(track.obstacleList.Cast<Obstacle>(), o => Assert.Contains(o.name, Scenes.ObstacleNames));
				Assert.All(track.collectableList.Cast<Collectable>(), c => Assert.Contains(c.name, Scenes.CollectableNames));
			}
		Assert.True(reader.Tracks["D2"].Cast<TrackInfo>().Min(t => t.obstacleList.Count) > reader.Tracks["D1"].Cast<TrackInfo>().Max(t => t.obstacleList.Count));
	}

	[Fact]
	public void TrackOrientationsRightIsAtRightAnglesToForward()
	{
		Game.Start("Prototype", "frames 20");
		foreach (TrackPieceInfo piece in Game.All<TrackPieceInfo>().Where(p => p.GetComponent<Trail>() != null))
		{
			// The weights 0.25, 0.5 and 0.25 give the midpoint of a quadratic Bezier on p0, p1 and
			// p2. Right must equal up crossed with forward exactly.
			TrackOrientation o = piece.GetOrientation(0.25f * piece.p0 + 0.5f * piece.p1 + 0.25f * piece.p2);
			Assert.True(Vector3.Cross(Vector3.up, o.forward) == o.right, o.forward + " " + o.right);
		}
		Assert.Equal(0, Engine.Errors);
	}

	/// <summary>
	/// The box has a MeshRenderer but no MeshFilter, so its bounds come from the renderer's unit
	/// cube, scaled to the given width in x. Box(2, 0, 4) spans x 0 to 4.
	/// </summary>
	static ObstacleInfo Box(float x, float z, float width)
	{
		GameObject g = Scenes.Make("Box", null, x, 0, z);
		g.AddComponent<MeshRenderer>();
		g.transform.localScale = new Vector3(width, 1, 1);
		return g.AddComponent<ObstacleInfo>();
	}

	[Fact]
	public void ObstaclesStayBetweenTheTrackPiecesEdges()
	{
		Game.Reset();
		TrackPiece piece = new TrackPiece { position = new Vector3(10, 0, 0), right = Vector3.right * 2, width = 20 };
		// The expected edges lie 8 units either side of x 10, which is half the width, 10, less
		// half of 4.
		Assert.Equal(new Vector3(2, 0, 0), piece.GetMin(4));
		Assert.Equal(new Vector3(18, 0, 0), piece.GetMax(4));
		// A width-4 box centred exactly on an edge counts as on the track, but one 0.1 further out
		// does not.
		Assert.True(piece.ObstacleOnTrack(Box(2, 0, 4)));
		Assert.True(piece.ObstacleOnTrack(Box(18, 5, 4)));
		Assert.False(piece.ObstacleOnTrack(Box(1.9f, 10, 4)));
		Assert.False(piece.ObstacleOnTrack(Box(18.1f, 15, 4)));
	}

	[Fact]
	public void PlacementIsInvalidWhereBoxesTouchUnlessSnapped()
	{
		Game.Reset();
		// a spans x -1 to 1 and b spans 1 to 3, so they touch at 1, while far spans 9 to 11.
		// Snapping b to a makes a valid, but b, with no snap of its own, stays invalid.
		ObstacleInfo a = Box(0, 0, 2), b = Box(2, 0, 2), far = Box(10, 0, 2);
		Assert.False(a.ValidPlacement());
		Assert.True(far.ValidPlacement());
		a.AddSnappedObstacle(b);
		Assert.True(a.ValidPlacement());
		Assert.False(b.ValidPlacement());
	}

	[Fact]
	public void TheTrackSetStepsToD2At2500Points()
	{
		Game.Start("Prototype", "frames 1");
		DisplayScore score = Game.Player.GetComponent<DisplayScore>();
		TrackGenerator generator = Game.Get<TrackGenerator>("TrackGenerator");
		score.AddScore(2498);
		// The set is read by reflection. After 2498 points it is still D1, and one more switches
		// it to D2. A further 2499 points keep D2, with difficultymod at 1.
		Assert.Equal("D1", Game.Field(generator, "trackSet"));
		score.AddScore(1);
		Assert.Equal("D2", Game.Field(generator, "trackSet"));
		score.AddScore(2499);
		Assert.Equal("D2", Game.Field(generator, "trackSet"));
		Assert.Equal(1f, (float)Game.Field(score, "difficultymod"));
	}
}
