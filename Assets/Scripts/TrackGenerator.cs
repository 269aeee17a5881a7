/*
 * Builds an endless track ahead of the player out of quadratic Bezier segments, turning each
 * segment into floor, backup-floor and wall meshes plus placed obstacles and collectables. Start
 * loads the track sets and lays a straight warm-up segment with no objects. After that, Update
 * starts a new segment whenever the player is within 2000 units of the generator, whose transform
 * GenerateTrack moves to the end of each segment it builds. GenerateTrack walks the curve in
 * SmoothCount steps, carrying the last edge (last0, last1) and heading between segments so they
 * join without gaps. It then hands the vertex arrays to GenerateMesh and the chosen TrackInfo to
 * PlaceObjects. Meshes, lights and placed objects each get a TrackDestructor holding their
 * segment's start position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrackGenerator : MonoBehaviour
{
	public int SeedValue;
	public float TrackWarmUpLength;
	public float TrackWidth;
	public float TrackLength;
	public float TrackDestructionDistance;
	public int SmoothCount;
	public GameObject Player;
	public Material TrackMaterial;
	public Material TrackMaterial2;
	public Material WallMaterial;
	/// <summary>
	/// tris and inverseTris cover SmoothCount quads of six unindexed vertices, and inverseTris has
	/// the reversed winding; moarTris indexes the eightfold vertex list of a tessellated floor. All
	/// three are filled once by InitializeTris.
	/// </summary>
	private int[] tris;
	private int[] moarTris;
	private int[] inverseTris;
	/// <summary>
	/// last0 and last1 are the left and right front corners of the most recent quad and persist
	/// across segments. Both start at Vector3.zero, which GenerateTrack reads as having no previous
	/// edge yet.
	/// </summary>
	private Vector3 last0;
	private Vector3 last1;
	public float curveFactor = 20f;
	/// <summary>
	/// curveMin and curveMax bound the world x coordinate of the next segment's end point; they are
	/// not offsets from the current end.
	/// </summary>
	public float curveMin = -20f;
	public float curveMax = 20f;
	/// <summary>
	/// Unit travel direction of the last curve step. Update puts the next segment's middle control
	/// point along it, so the heading carries across the join.
	/// </summary>
	private Vector3 LastPathForwardVector;
	public static bool showHighScoreLine;
	public bool noWall;
	public float targetTrackWidth;
	/// <summary>
	/// Track length laid since the last light, summed from piece depths and kept across segments.
	/// </summary>
	private float lightFlag;
	private string trackSet = "D1";
	public TrackReader trackReader;
	/// <summary>
	/// Static, so it is shared by all instances and is not reset by Start; it numbers the segment
	/// objects.
	/// </summary>
	private static int trackCount;
	public GameObject[] Obstacles;
	public GameObject highScore;

	/// <summary>
	/// Switches the track set used by later segments, falling back to the key "D" plus the number
	/// of loaded sets (3 sets gives "D3"). It uses the trackReader of the scene object named
	/// "TrackGenerator", which Start replaces with a freshly loaded reader.
	/// </summary>
	public static void SetTracks(string dirName) {
		TrackGenerator tg = GameObject.Find ("TrackGenerator").GetComponent<TrackGenerator> ();
		if (tg.trackReader.Tracks.ContainsKey (dirName)) {
			tg.trackSet = dirName;
		} else {
			tg.trackSet = "D" + tg.trackReader.Tracks.Count;
		}
			
	}

	/// <summary>
	/// Keys are prefab names, so two Obstacles entries with the same name make Dictionary.Add
	/// throw.
	/// </summary>
	void SetUpDictionary () {
		foreach (GameObject g in Obstacles) {
			obstacleDictionary.Add (g.name,g);
		}
	}
	
	/// <summary>
	/// The dictionary and reader must exist before the first GenerateTrack, which reads
	/// trackReader.Tracks, and InitializeTris must run before any mesh is built. A stored high
	/// score of 0 marks the marker as already shown, so none is placed.
	/// </summary>
	void Start ()
	{
		obstacleDictionary = new Dictionary<string, GameObject>();
		SetUpDictionary();
		trackReader = new TrackReader ();
		trackReader.LoadTracks ();
		lightFlag = 0f;
		showHighScoreLine = false;
		highScoreDisplayed = false;
		if (DisplayScore.highScore == 0f) {			
			highScoreDisplayed = true;
		}
		targetTrackWidth = TrackWidth;
		// The explicit cast keeps only the low 32 bits of the tick count.
		Random.seed = (int)System.DateTime.Now.Ticks;
		InitializeTris ();
		Vector3 start = transform.position;
		// The three control points lie on one line along +z, so the warm-up segment is straight;
		// passing false means the first TrackInfo of the set is used and nothing is placed on it.
		Vector3 center = new Vector3 (start.x, start.y, start.z + (TrackWarmUpLength / 2f));
		Vector3 end = new Vector3 (start.x, start.y, start.z + (TrackWarmUpLength));
		StartCoroutine (GenerateTrack (start, center, end, false));
	}
	
	private IEnumerator GenerateTrack (Vector3 p0, Vector3 p1, Vector3 p2, bool generateObstacles = true)
	{
		if (!generateObstacles) {
			if (!trackReader.Tracks.ContainsKey (trackSet)) {
				print("nothin: "+trackSet);
			}
			ti = (TrackInfo)trackReader.Tracks [trackSet][0];
		}
		if (generateObstacles) {
			// A random TrackInfo from the set supplies this segment's width and length.
			// targetTrackWidth is set to the same value, so UpdateTrackWidth holds the width
			// steady within the segment.
			ti = (TrackInfo)trackReader.Tracks [trackSet][Random.Range(0,trackReader.Tracks[trackSet].Count)];
			targetTrackWidth = ti.scale.x;
			TrackWidth = ti.scale.x;
			TrackLength = ti.scale.z;
		}

		
		
		// Six vertices per step, two triangles with their own copies of shared corners, so the
		// index arrays can be built once from SmoothCount alone.
		Vector3[] trackVerts = new Vector3[SmoothCount * 2 * 3];
		Vector2[] trackUvsFull = new Vector2[SmoothCount * 2 * 3];
		Vector3[] trackLeftWallVerts = new Vector3[SmoothCount * 2 * 3];
		Vector3[] trackRightWallVerts = new Vector3[SmoothCount * 2 * 3];
		Vector2[] trackLeftWallUvsFull = new Vector2[SmoothCount * 2 * 3];
		Vector2[] trackRightWallUvsFull = new Vector2[SmoothCount * 2 * 3];
		float t = 0f;
		// t runs from tIncrease up to 1, so the last step lands exactly on p2; SmoothCount 4 gives
		// t = 0.25, 0.5, 0.75, 1.
		float tIncrease = 1f / SmoothCount;
		Vector3 lastPosition = p0;
		for (int i = 0; i < SmoothCount; i++) {
			t += tIncrease;
			//position = (1-t)^2 * p0 + 2t(1-t) * p1 + t^2 * p2
			Vector3 newPosition = (1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;
			Vector3 newToLastVec = (newPosition - lastPosition).normalized;
			LastPathForwardVector = newToLastVec;
			// Rotates the direction 90 degrees about the y axis: a forward of (0, 0, 1) gives a
			// right of (1, 0, 0).
			Vector3 orthogonalRight = new Vector3 (newToLastVec.z, newToLastVec.y, -newToLastVec.x).normalized;
			Vector3 orthogonalLeft = -orthogonalRight;
			Vector3 v0 = newPosition + orthogonalLeft * (TrackWidth / 2f);
			Vector3 v1 = newPosition + orthogonalRight * (TrackWidth / 2f);
			Vector3 v2 = lastPosition + orthogonalLeft * (TrackWidth / 2f);
			Vector3 v3 = lastPosition + orthogonalRight * (TrackWidth / 2f);
			// After the first quad ever built, the back edge reuses the previous front corners,
			// including those from the previous segment, so no gap or crack opens at a join even
			// when the width has changed.
			if (last0 != last1) {//vs first time around
				v2 = last0;
				v3 = last1;
			}
			// v0 and v1 are the new left and right corners, v2 and v3 the previous ones; the
			// triangles are (v0, v1, v2) and (v2, v1, v3). TessellateMesh relies on this a, b, c,
			// c, b, d order and reads the corners at offsets 0, 1, 2 and 5.
			trackVerts[i * 6] = v0;
			trackVerts[i * 6 + 1] = v1;
			trackVerts[i * 6 + 2] = v2;
			trackVerts[i * 6 + 3] = v2;
			trackVerts[i * 6 + 4] = v1;
			trackVerts[i * 6 + 5] = v3;
			// Each wall quad rises 5 units straight up from the floor edge.
			trackLeftWallVerts[i * 6] = v2 + new Vector3 (0f, 5f, 0f);
			trackLeftWallVerts[i * 6 + 1] = v0 + new Vector3 (0f, 5f, 0f);
			trackLeftWallVerts[i * 6 + 2] = v2;
			trackLeftWallVerts[i * 6 + 3] = v2;
			trackLeftWallVerts[i * 6 + 4] = v0 + new Vector3 (0f, 5f, 0f);
			trackLeftWallVerts[i * 6 + 5] = v0;
			trackRightWallVerts[i * 6] = v1 + new Vector3 (0f, 5f, 0f);
			trackRightWallVerts[i * 6 + 1] = v3 + new Vector3 (0f, 5f, 0f);
			trackRightWallVerts[i * 6 + 2] = v1;
			trackRightWallVerts[i * 6 + 3] = v1;
			trackRightWallVerts[i * 6 + 4] = v3 + new Vector3 (0f, 5f, 0f);
			trackRightWallVerts[i * 6 + 5] = v3;			
			// Floor u spans the width and v follows t, so one texture stretches over the whole
			// segment; with SmoothCount 4, the second step maps v from 0.25 to 0.5.
			Vector2 uv0 = new Vector2 (0f, t);
			Vector2 uv1 = new Vector2 (1f, t);
			Vector2 uv2 = new Vector2 (0f, t - tIncrease);
			Vector2 uv3 = new Vector2 (1f, t - tIncrease);
			trackUvsFull[i * 6] = uv0;
			trackUvsFull[i * 6 + 1] = uv1;
			trackUvsFull[i * 6 + 2] = uv2;
			trackUvsFull[i * 6 + 3] = uv2;
			trackUvsFull[i * 6 + 4] = uv1;
			trackUvsFull[i * 6 + 5] = uv3;
			// On the walls u follows t and v is height. The right wall swaps the u columns,
			// matching its reversed corner order.
			uv0 = new Vector2 (t - tIncrease, 1f);
			uv1 = new Vector2 (t, 1f);
			uv2 = new Vector2 (t - tIncrease, 0f);
			uv3 = new Vector2 (t, 0f);
			trackLeftWallUvsFull[i * 6] = uv0;
			trackLeftWallUvsFull[i * 6 + 1] = uv1;
			trackLeftWallUvsFull[i * 6 + 2] = uv2;
			trackLeftWallUvsFull[i * 6 + 3] = uv2;
			trackLeftWallUvsFull[i * 6 + 4] = uv1;
			trackLeftWallUvsFull[i * 6 + 5] = uv3;
			trackRightWallUvsFull[i * 6] = uv1;
			trackRightWallUvsFull[i * 6 + 1] = uv0;
			trackRightWallUvsFull[i * 6 + 2] = uv3;
			trackRightWallUvsFull[i * 6 + 3] = uv3;
			trackRightWallUvsFull[i * 6 + 4] = uv0;
			trackRightWallUvsFull[i * 6 + 5] = uv2;
			last0 = v0;
			last1 = v1;
			// forward is negated and so points back toward earlier track; right equals
			// orthogonalRight.
			TrackPiece track = new TrackPiece ();
			track.position = newPosition;
			track.forward = -newToLastVec;
			track.right = -orthogonalLeft;
			track.width = TrackWidth;
			track.depth = TrackLength / SmoothCount;
			track.destructionDistance = TrackDestructionDistance;
			if (ShouldGenerateObstacle () && generateObstacles) {
			}
			// The marker goes on the first piece at or past the stored high-score z, and only once
			// per run.
			if (DisplayScore.hPosition.z <= track.position.z && !highScoreDisplayed) {
				DisplayHighScore (track);
				highScoreDisplayed = true;
			}
			
			// With TrackLength 200 and SmoothCount 20, each piece is 10 deep, so a light appears
			// about every eleventh piece.
			if (lightFlag >= 100f) {
				CreateLight(track.position, 200f);
				lightFlag = 0f;
			}
			
			lastPosition = newPosition;
			UpdateTrackWidth ();
			lightFlag += track.depth;
		}
		// The floor is built first because its vertex data goes into its mesh before the loop
		// below lowers the array by 1.4 units for the backup floor.
		if (!noWall) {
			GenerateMesh (trackVerts, trackUvsFull, tris, "TrackPiece: " + trackCount, "Floor", "Floor", TrackMaterial, p0, p1, p2, true);
			for (int i = 0; i < trackVerts.Length; i++)
				trackVerts [i] += Vector3.up * -1.4f;
			GenerateMesh (trackVerts, trackUvsFull, tris, "TrackPieceBackup: " + trackCount, "Floor", "Floor", TrackMaterial2, p0, p1, p2,false);
			// Each wall is built twice, once per winding, so it renders from both sides.
			GenerateMesh (trackLeftWallVerts, trackLeftWallUvsFull, tris, "TrackLeftWall", "Obstacle", "Obstacle", WallMaterial, p0, p1, p2,false);
			GenerateMesh (trackLeftWallVerts, trackLeftWallUvsFull, inverseTris, "TrackLeftWallInverse", "Obstacle", "Obstacle", WallMaterial, p0, p1, p2,false);
			GenerateMesh (trackRightWallVerts, trackRightWallUvsFull, tris, "TrackRightWall", "Obstacle", "Obstacle", WallMaterial, p0, p1, p2,false);
			GenerateMesh (trackRightWallVerts, trackRightWallUvsFull, inverseTris, "TrackRightWallInverse", "Obstacle", "Obstacle", WallMaterial, p0, p1, p2,false);
		}
		if (generateObstacles) {
			StartCoroutine (PlaceObjects (p0,p1,p2));
		}
		trackCount++;
		// The next Update reads this end point as its start and measures the player distance from
		// it.
		transform.position = lastPosition;
		yield return null;
	}
	public Dictionary<string, GameObject> obstacleDictionary;

	TrackInfo ti;
	/// <summary>
	/// Places the segment's obstacles and collectables along its curve. o.pos.z is the curve
	/// parameter, o.pos.x is the fraction across the width with 0.5 as the centre, and o.pos.y is
	/// used as the height directly.
	/// </summary>
	private IEnumerator PlaceObjects (Vector3 p0, Vector3 p1, Vector3 p2) {
		
		TrackInfo track =  ti;
		// Update generates the next segment between the yields below, so this segment's width and
		// start are kept here.
		float width = TrackWidth;
		Vector3 start = transform.position;
		
		// Once the game clock passes 0.02 seconds, the loop yields after each obstacle, so
		// placement continues over later frames.
		float timeRemaining = 0.02f;
		foreach (Obstacle o in track.obstacleList) {
			float stepSize = 1f / SmoothCount;
			stepSize = 0.0001f;
			// The name must match a prefab in Obstacles, or the dictionary indexer throws.
			GameObject go = (GameObject)Instantiate(obstacleDictionary[o.name],o.pos, Quaternion.identity);
			if (go == null) {
				Debug.LogError("Could not find: "+o.name);
			}
			go.transform.localScale = o.scale;
			go.name += ": "+trackCount;
			
			Vector3 newPos = GetPosAtT(o.pos.z,p0,p1,p2);
			newPos.y = o.pos.y;
			// With width 10, pos.x 0.8 moves the object 3 units to the right of the centre line.
			newPos += GetRightVector(o.pos.z,p0,p1,p2,stepSize) * (o.pos.x - 0.5f) * width;
			go.transform.position = newPos;
			
			Vector3 forward = GetForwardVector(o.pos.z,p0,p1,p2,stepSize);
			// GetForwardVector returns the backward direction, so its negation faces the object
			// along travel. The local o.rot is applied next, then a 5 degree tilt about world x is
			// applied in front of both.
			go.transform.rotation = Quaternion.LookRotation(-forward);
			go.transform.rotation *= o.rot;
			go.transform.rotation = Quaternion.AngleAxis(-5f, Vector3.right)*go.transform.rotation;
			
			go.AddComponent<TrackDestructor>().SetDestructionDistance(TrackDestructionDistance);
			go.GetComponent<TrackDestructor>().SetTrackStartPosition(start);
			
			if (Time.time >= timeRemaining) {
				yield return null;
			}
			
		}
		foreach (Collectable o in track.collectableList) {
			float stepSize = 1f / SmoothCount;
			stepSize = 0.0001f;
			// Collectables load by path under Resources and get no tilt.
			GameObject go = (GameObject)Instantiate(Resources.Load ("Collectables/"+o.name), o.pos, Quaternion.identity);
			if (go == null) {
				Debug.LogError("Could not find: "+o.name);
			}
			go.transform.localScale = o.scale;
			go.name += ": "+trackCount;
			
			Vector3 newPos = GetPosAtT(o.pos.z,p0,p1,p2);
			newPos.y = o.pos.y;
			newPos += GetRightVector(o.pos.z,p0,p1,p2,stepSize) * (o.pos.x - 0.5f) * width;
			go.transform.position = newPos;
			
			Vector3 forward = GetForwardVector(o.pos.z,p0,p1,p2,stepSize);
			go.transform.rotation = Quaternion.LookRotation(-forward);
			go.transform.rotation *= o.rot;
			
			go.AddComponent<TrackDestructor>().SetDestructionDistance(TrackDestructionDistance);
			go.GetComponent<TrackDestructor>().SetTrackStartPosition(start);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Evaluates the same quadratic Bezier that GenerateTrack samples, for t in 0 to 1.
	/// </summary>
	private Vector3 GetPosAtT (float t, Vector3 p0, Vector3 p1, Vector3 p2) {
		return (1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;
	}
	
	/// <summary>
	/// Uses a backward difference over step and negates it, so the result points toward earlier
	/// track.
	/// </summary>
	private Vector3 GetForwardVector (float t, Vector3 p0, Vector3 p1, Vector3 p2, float step) {
		
		Vector3 pos = GetPosAtT(t,p0,p1,p2);
		t -= step;
		Vector3 lastPos = GetPosAtT(t,p0,p1,p2);
		return -(pos - lastPos).normalized;
	}
	
	/// <summary>
	/// Undoes that negation and applies the same 90 degree turn as GenerateTrack.
	/// </summary>
	private Vector3 GetRightVector (float t, Vector3 p0, Vector3 p1, Vector3 p2, float step) {
		Vector3 forward = -GetForwardVector(t,p0,p1,p2,step);
		return (new Vector3 (forward.z, forward.y, -forward.x).normalized);
	}

	/// <summary>
	/// Lights sit at a fixed height of 40 above the given track point.
	/// </summary>
	private void CreateLight (Vector3 position, float range) {
		GameObject g = new GameObject ("TrackLight");
		Light l = g.AddComponent<Light> ();
		l.range = range;
		l.intensity = 1f;
		l.renderMode = LightRenderMode.ForcePixel;
		position.y = 40f;
		g.transform.position = position;
		g.AddComponent<TrackDestructor> ().SetDestructionDistance (TrackDestructionDistance);
		g.GetComponent<TrackDestructor> ().SetTrackStartPosition (transform.position);
	}
	private bool ShouldGenerateObstacle () {
		return true;
	}
	
	private void GenerateObstacle (Vector3 trackPosition, Vector3 trackForward, Vector3 trackRight)
	{
		
		
	}
	
	/// <summary>
	/// Wraps one vertex set in a mesh with a renderer, collider and TrackDestructor. The
	/// destructor's start is the generator's position, which is still p0 here because GenerateTrack
	/// moves it only after the meshes.
	/// </summary>
	private void GenerateMesh (Vector3[] verts, Vector2[] uvs, int[] triangles, string name, string layer, string tag, Material material, Vector3 p0, Vector3 p1, Vector3 p2, bool tessellate)
	{
		Mesh trackMesh = new Mesh ();
		
		trackMesh.vertices = verts;
		trackMesh.uv = uvs;
		trackMesh.triangles = triangles;
		if (tessellate) {
			// Tessellation rewrites the vertex array eightfold, so the old triangle indices no
			// longer fit and moarTris must be assigned right after. The UVs are split the same way,
			// as the corners of a flat mesh. The width and length arguments are not read.
			Mesh uvMesh = new Mesh ();
			uvMesh.vertices = System.Array.ConvertAll (uvs, uv => (Vector3)uv);
			uvMesh.triangles = triangles;
			TessellateMesh (1, 0, ref uvMesh);
			TessellateMesh (1, 0, ref trackMesh);
			trackMesh.uv = System.Array.ConvertAll (uvMesh.vertices, v => (Vector2)v);
			trackMesh.triangles = moarTris;
		}

		// Normals are computed after the final triangles are in place.
		trackMesh.RecalculateNormals ();
		GameObject go = new GameObject ();
		go.name = name;
		go.AddComponent<MeshFilter> ().mesh = trackMesh;
		go.AddComponent<MeshRenderer> ();
		go.GetComponent<MeshRenderer> ().material = material;
		go.AddComponent<MeshCollider> ().sharedMesh = trackMesh;
		go.AddComponent<TrackDestructor> ().SetDestructionDistance (TrackDestructionDistance);
		go.GetComponent<TrackDestructor> ().SetTrackStartPosition (transform.position);
		go.layer = LayerMask.NameToLayer (layer);
		go.tag = tag;
		if (tessellate) {
			go.AddComponent<Trail> ();
		}
		// Stores the segment's control points and final width on the object.
		TrackPieceInfo tpi = go.AddComponent<TrackPieceInfo> ();
		tpi.p0 = p0;
		tpi.p1 = p1;
		tpi.p2 = p2;
		tpi.width = TrackWidth;
	}

	/// <summary>
	/// Scratch buffer shared by every SplitQuadVertical call.
	/// </summary>
	Vector3[] q = new Vector3[6];
	/// <summary>
	/// Splits a quad across its width at the midpoints of edges 0-1 and 2-3, appending two quads
	/// that keep the a, b, c, c, b, d order, so the output can be split again.
	/// </summary>
	private void SplitQuadVertical(ref Vector3[] quadToSplit, ref List<Vector3> newVerts) {
		for (int i = 0; i<4; i++) {
			q [i] = quadToSplit [i];
		}
		q [4] = (q [0] + q [1]) / 2f;
		q [5] = (q [2] + q [3]) / 2f;
		newVerts.Add (q [0]);
		newVerts.Add (q [4]);
		newVerts.Add (q [2]);
		newVerts.Add (q [2]);
		newVerts.Add (q [4]);
		newVerts.Add (q [5]);
		
		newVerts.Add (q [4]);
		newVerts.Add (q [1]);
		newVerts.Add (q [5]);
		newVerts.Add (q [5]);
		newVerts.Add (q [1]);
		newVerts.Add (q [3]);
	}

	/// <summary>
	/// Splits along the 0-2 and 1-3 edges and returns four triangles as 12 vertices.
	/// </summary>
	private Vector3[] SplitQuadHorizontal(Vector3[] quadToSplit) {
		Vector3[] allVerts = new Vector3[6];
		for (int i = 0; i<4; i++) {
			allVerts [i] = quadToSplit [i];
		}
		allVerts [4] = (allVerts [0] + allVerts [2]) / 2f;
		allVerts [5] = (allVerts [1] + allVerts [3]) / 2f;
		Vector3[] verts = new Vector3[12];
		int vi = 0;
		verts [vi] = allVerts [0];
		verts [vi + 1] = allVerts [1];
		verts [vi + 2] = allVerts [4];
		vi += 3;
		verts [vi] = allVerts [4];
		verts [vi + 1] = allVerts [1];
		verts [vi + 2] = allVerts [5];
		vi += 3;
		verts [vi] = allVerts [4];
		verts [vi + 1] = allVerts [5];
		verts [vi + 2] = allVerts [2];
		vi += 3;
		verts [vi] = allVerts [2];
		verts [vi + 1] = allVerts [5];
		verts [vi + 2] = allVerts [3];
		vi += 3;
		return verts;

	}
	/// <summary>
	/// Three split passes turn each quad into eight side-by-side strips, so the vertex count grows
	/// eightfold. Only the vertices are rewritten here.
	/// </summary>
	private void TessellateMesh (int width, int length, ref Mesh mesh)
	{
		Vector3[] oldVertices = mesh.vertices;
		List<Vector3> vertices = new List<Vector3>();

		int tris = mesh.triangles.Length;
		Vector3[] quadVerts = new Vector3[4];
		// The stride is over triangle indices, which match vertex indices only because the floor
		// uses the identity order of tris.
		for (int i = 0; i<tris; i+=6) {
			quadVerts [0] = mesh.vertices[i];
			quadVerts [1] = mesh.vertices[i+1];
			quadVerts [2] = mesh.vertices[i+2];
			quadVerts [3] = mesh.vertices[i+5];
			SplitQuadVertical (ref quadVerts, ref vertices);
		}

		List<Vector3> verts = new List<Vector3>();
		for (int i = 0; i<vertices.Count; i+=6) {
			quadVerts [0] = vertices [i];
			quadVerts [1] = vertices [i+1];
			quadVerts [2] = vertices [i+2];
			quadVerts [3] = vertices [i+5];
			SplitQuadVertical (ref quadVerts, ref verts);
		}
		vertices.Clear ();
		for (int i = 0; i<verts.Count; i+=6) {
			quadVerts [0] = verts [i];
			quadVerts [1] = verts [i+1];
			quadVerts [2] = verts [i+2];
			quadVerts [3] = verts [i+5];
			SplitQuadVertical (ref quadVerts, ref vertices);
		}
		mesh.vertices = vertices.ToArray ();
	}

	/// <summary>
	/// GenerateTrack runs up to its final yield inside StartCoroutine, so the generator moves in
	/// the same frame and at most one segment is added per frame.
	/// </summary>
	private void Update ()
	{
		float distance = Vector3.Distance (transform.position, Player.transform.position);
		if (distance < 2000f) {
			Vector3 start = transform.position;
			Vector3 center = start + (LastPathForwardVector * (TrackLength / 2f));
			Vector3 end = new Vector3 (Random.Range (curveMin, curveMax), start.y, start.z + TrackLength);

			StartCoroutine (GenerateTrack (start, center, end));
		}
	}
	private void UpdateTrackWidth () {
		TrackWidth = Mathf.Lerp (TrackWidth,targetTrackWidth,Time.deltaTime);
	}
	/// <summary>
	/// inverseTris swaps the first two indices of each triangle: (0, 1, 2) becomes (1, 0, 2) and
	/// (3, 4, 5) becomes (5, 4, 3).
	/// </summary>
	private void InitializeTris ()
	{
		tris = new int[SmoothCount * 2 * 3];
		inverseTris = new int[SmoothCount * 2 * 3];
		for (int i = 0; i < SmoothCount; i++) {
			tris [i * 6] = i * 6;
			tris [i * 6 + 1] = i * 6 + 1;
			tris [i * 6 + 2] = i * 6 + 2;
			tris [i * 6 + 3] = i * 6 + 3;
			tris [i * 6 + 4] = i * 6 + 4;
			tris [i * 6 + 5] = i * 6 + 5;
			inverseTris [i * 6] = i * 6 + 1;
			inverseTris [i * 6 + 1] = i * 6;
			inverseTris [i * 6 + 2] = i * 6 + 2;
			inverseTris [i * 6 + 3] = i * 6 + 5;
			inverseTris [i * 6 + 4] = i * 6 + 4;
			inverseTris [i * 6 + 5] = i * 6 + 3;
		}
		// The identity order fits the tessellated floor, which has eight times as many unindexed
		// vertices.
		moarTris = new int[SmoothCount * 2 * 3 * 8];
		for (int i = 0; i<moarTris.Length; i++) {
			moarTris[i] = i;
		}
	}
	/// <summary>
	/// Static, so it survives across scenes until Start resets it.
	/// </summary>
	public static bool highScoreDisplayed = false;
	private void DisplayHighScore(TrackPiece track) {
		if (highScoreDisplayed) {
			return;
		}
		GameObject go = (GameObject)Object.Instantiate (highScore);
		go.transform.position = track.position;
		go.transform.position += Vector3.up * 2f;
		// LookAt takes a world point, so the direction is added to the marker's position.
		go.transform.LookAt (go.transform.position + track.forward);
		// track.forward points back along the track, so after this turn the marker's z axis faces
		// the direction of travel.
		go.transform.Rotate (new Vector3 (0, 180, 0));
		Vector3 scale;
		scale.x = track.width;
		scale.y = 3f;
		scale.z = 1f;
		// The collider spans the track width, 3 tall and 1 deep, and the font scales with the
		// width: a width of 10 gives size 200.
		go.GetComponent<BoxCollider> ().size = scale;
		go.GetComponent<TextMesh> ().fontSize = (int)(track.width * 20f);
		highScoreDisplayed = true;
		go.layer = LayerMask.NameToLayer ("PlayerFloor");
	}
}
