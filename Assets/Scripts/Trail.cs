using UnityEngine;

public class Trail : MonoBehaviour {

	GameObject player;
	Material material;

	// reference the player
	void Start () {
		// Needs an object named Player with PlayerMovement.
		player = GameObject.Find("Player");
		material = GetComponent<MeshRenderer>().material;
	}

	//get accurate position data for the shader
	void Update () {
		material.SetVector("_PlayerPosition", player.transform.position);
		int i = 0;
		// Sends up to 15 positions as positionList0 onward, and the shader must use matching
		// names.
		foreach (Vector3 position in player.GetComponent<PlayerMovement>().positions)
		{
			material.SetVector("positionList" + i, position);
			i++;
		}
	}
}
