using UnityEngine;
using System.Collections;

/// <summary>
/// Flies a friend block knocked off by an obstacle back into the ball's next free voxel slot, where
/// it becomes a block again.
/// </summary>
public class FriendRecollection : MonoBehaviour
{
	private GameObject player;
	private Vector3 voxelPos;

	void Start()
	{
		player = GameObject.Find("Player");
		voxelPos = player.GetComponent<Voxelize>().GetNextScaledVoxelPosition();
		StartCoroutine(Recollect());
	}

	IEnumerator Recollect()
	{
		yield return StartCoroutine(Routine.MoveObject(transform, player.transform, voxelPos, .3f, Ease.EaseInCubic));
		player.GetComponent<Voxelize>().AddBlock();
		Destroy(gameObject);
	}
}
