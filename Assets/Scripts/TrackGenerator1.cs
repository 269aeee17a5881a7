/*
 * Builds an endless track ahead of the player out of quadratic Bezier segments, each cut into
 * SmoothCount quads that become a floor mesh and two walls 5 units high. Start lays a straight
 * warm-up segment. After that, Update adds a segment whenever the generator, which is moved to the
 * end of each finished segment, comes within 500 units of Player. last0/last1 and
 * LastPathForwardVector carry the previous end edge and direction forward so pieces join, and each
 * slice may also get obstacles, the high-score marker or a light.
 */
using UnityEngine;

public class TrackGenerator1 : MonoBehaviour {
	public int SeedValue;
	public float TrackWarmUpLength;
	public float TrackWidth;
	public float TrackLength;
	public float TrackDestructionDistance;
	public int SmoothCount;
	public GameObject Player; // Track generation only occurs near player
	public Material TrackMaterial;
	public Material WallMaterial;
	/// <summary>
	/// Vertices are already laid out six per quad, so tris is just 0,1,2,...; inverseTris reverses
	/// each triangle's winding.
	/// </summary>
	private int[] tris, inverseTris; // Flip order of anchor points to change facing direction.
	/// <summary>
	/// last0 and last1 both start at Vector3.zero, which GenerateTrack reads as "no previous
	/// slice".
	/// </summary>
	private Vector3 last0, last1, LastPathForwardVector;

	public float curveFactor = 20;
	public float curveMin = -20;
	public float curveMax = 20;
	public GameObject highScore;

	public static bool showHighScoreLine;

	public bool noWall = false;
	public float targetTrackWidth;

	private float lightFlag = 0;

	static public bool highScoreDisplayed = false;


    private void Start () {
		lightFlag = 0;
		showHighScoreLine = false;
		highScoreDisplayed = false;
		if (DisplayScore.highScore == 0){
			highScoreDisplayed = true;
		}
		targetTrackWidth = TrackWidth;
		InitializeTris();
		Vector3 center = transform.position;
		// p1 halfway between the ends keeps the warm-up segment straight along +z; it gets no
		// obstacles.
		Vector3 p1 = new Vector3 (center.x,center.y,center.z+TrackWarmUpLength/2f);
		Vector3 p2 = new Vector3 (center.x,center.y,center.z+TrackWarmUpLength);
		GenerateTrack (center, p1, p2, false);
	}

	private void GenerateTrack(Vector3 p0, Vector3 p1, Vector3 p2, bool generateObstacles=true){
		Vector3[] verts = new Vector3[SmoothCount*(2*3)];
		Vector2[] uvs =  new Vector2[SmoothCount*(2*3)];
		Vector3[] wall0 = new Vector3[SmoothCount*(2*3)];
		Vector3[] wall1 = new Vector3[SmoothCount*(2*3)];
		Vector2[] wallUVs0 = new Vector2[SmoothCount*(2*3)];
		Vector2[] wallUVs1 = new Vector2[SmoothCount*(2*3)];
		float approxSplineParameter = 0.0f;
		// t runs from 1/SmoothCount up to exactly 1, e.g. .25, .5, .75, 1 for SmoothCount 4; t = 0
		// is skipped because that point is the previous slice's end.
		float deltaSplineParameter = 1.0f/SmoothCount;
		Vector3 lastFramePosition = p0;
		for (int i=0; i<SmoothCount; i++){
			approxSplineParameter += deltaSplineParameter;
			Vector3 position = ((1 - approxSplineParameter) * (1 - approxSplineParameter) * p0) + 2 * (1-approxSplineParameter) * approxSplineParameter * p1 + (approxSplineParameter * approxSplineParameter) * p2;
			Vector3 forward = (position - lastFramePosition).normalized;
			LastPathForwardVector = forward;
			// Turns forward 90° about the y axis: forward (0,0,1) gives right (1,0,0).
			Vector3 right = new Vector3(forward.z, forward.y, -forward.x).normalized;
			Vector3 left  =  - right;
			Vector3 mesh = position + (left*TrackWidth);
			Vector3 mesh1 = position + (right*TrackWidth);
			Vector3 lastMesh = lastFramePosition + (left*TrackWidth);
			Vector3 lastMesh1 = lastFramePosition + (right*TrackWidth);
			// After the first slice the back edge reuses the previous slice's front edge, so
			// slices and segments join without gaps even as TrackWidth changes.
			if (last0 != last1){
				lastMesh = last0;
				lastMesh1 = last1;
			}
			verts[i*6] = mesh;
			verts[i*6+1] = mesh1;
			verts[i*6+2] = lastMesh;
			verts[i*6+3] = lastMesh;
			verts[i*6+4] = mesh1;
			verts[i*6+5] = lastMesh1;
			wall0[i*6] = lastMesh + new Vector3(0,5,0);
			wall0[i*6+1] = mesh + new Vector3(0,5,0);
			wall0[i*6+2] = lastMesh;
			wall0[i*6+3] = lastMesh;
			wall0[i*6+4] = mesh + new Vector3(0,5,0);
			wall0[i*6+5] = mesh;
			wall1[i*6] = mesh1 + new Vector3(0,5,0);
			wall1[i*6+1] = lastMesh1 + new Vector3(0,5,0);
			wall1[i*6+2] = mesh1;
			wall1[i*6+3] = mesh1;
			wall1[i*6+4] = lastMesh1 + new Vector3(0,5,0);
			wall1[i*6+5] = lastMesh1;
			// Floor u runs 0 to 1 across the track and v follows t; wall u follows t, v is 0 at
			// the bottom and 1 at the top, mirrored for the right wall.
			Vector2 a = new Vector2 (0,approxSplineParameter);
			Vector2 b = new Vector2 (1,approxSplineParameter);
			Vector2 c = new Vector2 (0,approxSplineParameter-deltaSplineParameter);
			Vector2 d = new Vector2 (1,approxSplineParameter-deltaSplineParameter);
			uvs[i*6] = a;
			uvs[i*6+1] = b;
			uvs[i*6+2] = c;
			uvs[i*6+3] = c;
			uvs[i*6+4] = b;
			uvs[i*6+5] = d;
			a = new Vector2 (approxSplineParameter-deltaSplineParameter,1);
			b = new Vector2 (approxSplineParameter,1);
			c = new Vector2 (approxSplineParameter-deltaSplineParameter,0);
			d = new Vector2 (approxSplineParameter,0);
			wallUVs0[i*6] = a;
			wallUVs0[i*6+1] = b;
			wallUVs0[i*6+2] = c;
			wallUVs0[i*6+3] = c;
			wallUVs0[i*6+4] = b;
			wallUVs0[i*6+5] = d;
			wallUVs1[i*6] = b;
			wallUVs1[i*6+1] = a;
			wallUVs1[i*6+2] = d;
			wallUVs1[i*6+3] = d;
			wallUVs1[i*6+4] = a;
			wallUVs1[i*6+5] = c;
			last0 = verts[i*6];
			last1 = verts[i*6+1];

			TrackPiece track = new TrackPiece ();
			track.position = position;
			track.forward = -forward;
			track.right = -left;
			// Full width, since each edge sits TrackWidth from the centre line.
			track.width = TrackWidth * 2;
			// TrackLength shared evenly among slices, e.g. 200 over 20 slices gives 10.
			track.depth = TrackLength / SmoothCount;
			track.destructionDistance = TrackDestructionDistance;
			
			if (ShouldGenerateObstacle() && generateObstacles){
				GetComponent<ObstacleGenerator>().GenerateObstacle(track);
			}

			if (DisplayScore.hPosition.z <= track.position.z && !highScoreDisplayed){
				DisplayHighScore(track);
				highScoreDisplayed = true;
			}

				// 100 default
			if (lightFlag >= 100){
				CreateLight(track.position, 200);
				lightFlag = 0;
			}
			lastFramePosition = position;
			// Eases TrackWidth toward targetTrackWidth once per slice, all using the same frame's
			// deltaTime.
			UpdateTrackWidth();
			lightFlag+=track.depth;
		}
		GenerateMesh (verts,uvs, tris,"TrackPiece", "Floor", "Floor", TrackMaterial);
		// Each wall is built twice, once per winding, so it shows from both sides.
		if (!noWall){
			GenerateMesh (wall0,wallUVs0, tris, "TrackLeftWall", "Obstacle", "Obstacle", WallMaterial);
			GenerateMesh (wall0,wallUVs0,inverseTris, "TrackLeftWall", "Obstacle", "Obstacle", WallMaterial);
			GenerateMesh (wall1,wallUVs1, tris, "TrackRightWall", "Obstacle", "Obstacle", WallMaterial);
			GenerateMesh (wall1,wallUVs1,inverseTris, "TrackRightWall", "Obstacle", "Obstacle", WallMaterial);
		}
		// Lets Update measure the distance to the track's current end; the next segment starts
		// from this point.
		transform.position = lastFramePosition;
	}
	/// <summary>
	/// Called before transform.position moves, so the destructor is given the start of the segment
	/// being built.
	/// </summary>
	void CreateLight(Vector3 position, float range){
		GameObject g = new GameObject("TrackLight");
		Light l = g.AddComponent<Light>();
		l.range = range;
		l.intensity = 1f;
		l.renderMode = LightRenderMode.ForcePixel;
		position.y = 40;
		g.transform.position = position;
		g.AddComponent<TrackDestructor>();
		g.GetComponent<TrackDestructor>().SetDestructionDistance(TrackDestructionDistance);
		g.GetComponent<TrackDestructor>().SetTrackStartPosition(transform.position);
	}

	private bool ShouldGenerateObstacle(){
		return true;
	}

	private void GenerateObstacle(Vector3 trackPosition, Vector3 trackForward, Vector3 trackRight){
	}

	private void GenerateMesh(Vector3[] verts, Vector2[] uvs, int[] triangles, string name, string layer, string tag, Material material){
		Mesh mesh = new Mesh();
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		GameObject g = new GameObject();
		g.name = name;
		g.AddComponent<MeshFilter>().mesh = mesh;
		g.AddComponent<MeshRenderer>();
		g.GetComponent<MeshRenderer>().material = material;
		g.AddComponent<MeshCollider>().sharedMesh= mesh;
		g.AddComponent<TrackDestructor>();
		g.GetComponent<TrackDestructor>().SetDestructionDistance(TrackDestructionDistance);
		g.GetComponent<TrackDestructor>().SetTrackStartPosition(transform.position);

		g.layer = LayerMask.NameToLayer(layer);
		g.tag=tag;
	}

	private void Update(){
		float trackDistance = Vector3.Distance (transform.position, Player.transform.position);
		if (trackDistance < 500){
			Vector3 center = transform.position;
			// p1 continues along the last slice's direction, so the new segment leaves at the
			// angle the last one arrived.
			Vector3 p1 = center + LastPathForwardVector * TrackLength/2f;
			Vector3 p2 = new Vector3 (Random.Range(curveMin,curveMax),center.y,center.z+TrackLength);
			GenerateTrack (center, p1, p2);
		}
	}

	private void UpdateTrackWidth(){
		// E.g. width 10, target 20, deltaTime .02: 10.2 after one slice, 10.398 after two.
		TrackWidth = Mathf.Lerp(TrackWidth, targetTrackWidth, Time.deltaTime);
	}

	private void InitializeTris(){
		// Sized from SmoothCount once here, so SmoothCount must not change after Start.
		tris = new int[SmoothCount*(2*3)];
		inverseTris = new int[SmoothCount*(2*3)];
		for (int i=0; i<SmoothCount; i++){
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
	}

	private void DisplayHighScore(TrackPiece track){
		if (highScoreDisplayed){
			return;
		}
		// Raised 2 units; the collider spans the full width and the font scales with it, e.g.
		// width 10 gives size 200.
		GameObject marker = Instantiate(highScore) as GameObject;
		marker.transform.position = track.position;
		marker.transform.position += Vector3.up*2;
		marker.transform.LookAt(marker.transform.position + track.forward);
		marker.transform.Rotate(new Vector3(0,180,0));
		Vector3 newSize;
		newSize.x = track.width;
		newSize.y = 3;
		newSize.z = 1;
		marker.GetComponent<BoxCollider>().size = newSize;
		marker.GetComponent<TextMesh>().fontSize = (int)(track.width * 20);
		highScoreDisplayed = true;
	}
}
