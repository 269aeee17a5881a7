using UnityEngine;

/// <summary>
/// Places random obstacles across TrackGenerator1's pieces, keeping only those that lie on the
/// track and overlap no other obstacle.
/// </summary>
public class ObstacleGenerator : MonoBehaviour
{
	public GameObject[] Obstacles;
	// Chance, 0..1, that a track piece gets an obstacle.
	public float obstacleRate = 0.2f;

	public void GenerateObstacle(TrackPiece track)
	{
		if (Random.value >= obstacleRate)
		{
			return;
		}
		GameObject go = (GameObject)Instantiate(Obstacles[Random.Range(0, Obstacles.Length)], track.position, Quaternion.LookRotation(-track.forward));
		ObstacleInfo info = go.GetComponent<ObstacleInfo>();
		float width = info.GetWidth();
		// Somewhere across the width, standing on the track.
		go.transform.position = Vector3.Lerp(track.GetMin(width), track.GetMax(width), Random.value) + Vector3.up * (info.GetHeight() / 2f);
		if (!track.ObstacleOnTrack(info) || !info.ValidPlacement())
		{
			Destroy(go);
			return;
		}
		go.AddComponent<TrackDestructor>().SetDestructionDistance(track.destructionDistance);
		go.GetComponent<TrackDestructor>().SetTrackStartPosition(track.position);
	}
}
