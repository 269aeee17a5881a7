using UnityEngine;

/// <summary>
/// Destroys its track piece, obstacle, collectable or light once the Player is more than the
/// destruction distance past the piece's start along the road (toward +z).
/// </summary>
public class TrackDestructor : MonoBehaviour
{
	private float destructionDistance;
	private Vector3 trackStartPosition;
	private GameObject player;

	public void SetDestructionDistance(float distance)
	{
		destructionDistance = distance;
	}

	public void SetTrackStartPosition(Vector3 position)
	{
		trackStartPosition = position;
	}

	void Start()
	{
		player = GameObject.Find("Player");
	}

	void Update()
	{
		if (player.transform.position.z - trackStartPosition.z > destructionDistance)
		{
			Destroy(gameObject);
		}
	}
}
