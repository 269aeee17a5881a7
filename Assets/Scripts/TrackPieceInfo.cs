/*
 * Reads a track piece's placement: whether a point lies within its renderer bounds, and the
 * forward, right and centre under a point found by raycasting onto the Floor layer.
 */
using UnityEngine;

public class TrackOrientation{
	public Vector3 center;
	public Vector3 forward;
	public Vector3 right;
}

public class TrackPieceInfo : MonoBehaviour {

	public Vector3 p0,p1,p2;
	public float width;

	public bool PositionOnTrack(Vector3 position){
		Bounds b = transform.GetComponent<Renderer>().bounds;
		// Lifting the point to the object's height makes this a test on x and z only.
		position.y = transform.position.y;
		return b.Contains (position);
	}

	public TrackOrientation GetOrientation(Vector3 position){
		TrackOrientation orientation = new TrackOrientation();
		RaycastHit hit = new RaycastHit ();
		// Casts down from y = 10, so only Floor surfaces below that height are hit.
		position.y = 10;
		if (Physics.Raycast(position, -Vector3.up, out hit, Mathf.Infinity, LayerMask.GetMask(new string[] {"Floor"}))){
			MeshCollider meshCollider = hit.collider as MeshCollider;
			if (meshCollider == null || meshCollider.sharedMesh == null){
				Debug.LogError("Mesh null");
				return orientation;
			}
			Mesh mesh = meshCollider.sharedMesh;
			Vector3[] vertices = mesh.vertices;
			int[] triangles = mesh.triangles;
			int i = triangles[hit.triangleIndex*3];
			// Assumes the hit triangle's vertices are consecutive in the vertex array, as when the
			// index list is 0,1,2,...
			Vector3[] triangle = new Vector3[3] {vertices[i],vertices[i+1],vertices[i+2]};
			float d1 = Vector3.Distance(triangle[0],triangle[1]);
			float d2 = Vector3.Distance(triangle[0],triangle[2]);
			float d3 = Vector3.Distance(triangle[1],triangle[2]);
			Vector3 direction = p2 - p0;
			// The shortest of the three edges gives forward, flipped if it points against p2 - p0.
			if (d3 <= d1 && d3 <= d2){
				orientation.forward = triangle[1]-triangle[2];
				if (Vector3.Dot(orientation.forward,direction) < 0){
					orientation.forward *= -1;
				}
				orientation.forward.Normalize();
				orientation.center = Vector3.Lerp (triangle[1],triangle[0],0.5f);
			}else if (d2 <= d1 && d2 <= d3){
				orientation.forward = triangle[0]-triangle[2];
				if (Vector3.Dot(orientation.forward,direction) < 0){
					orientation.forward *= -1;
				}				
				orientation.forward.Normalize();
				orientation.center = Vector3.Lerp (triangle[1],triangle[0],0.5f);
			}else{
				orientation.forward = triangle[1]-triangle[0];
				if (Vector3.Dot(orientation.forward,direction) < 0){
					orientation.forward *= -1;
				}
				orientation.forward.Normalize();
				orientation.center = Vector3.Lerp (triangle[2],triangle[0],0.5f);
			}
			// Forward turned 90° about y with y dropped; after a miss the fields stay at zero.
			orientation.right = new Vector3(orientation.forward.z,0,-orientation.forward.x);
			return orientation;
		}else{
			Debug.LogError("Raycast missed");
		}
		return orientation;
	}

}
