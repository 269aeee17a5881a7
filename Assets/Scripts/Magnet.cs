using UnityEngine;

public class Magnet : MonoBehaviour {

	GameObject player;
	SphereCollider playerCollider, sphereCollider;
	public float magnetRange;
	
	// Use this for initialization
	void Start () {
		// Must be a direct child of the player, and the player needs a SphereCollider.
		player = gameObject.transform.parent.gameObject;
		playerCollider = player.GetComponent<SphereCollider>();
		sphereCollider = GetComponent<SphereCollider>();
		
		sphereCollider.radius = playerCollider.radius;
	}
	// as player gets larger, magnet range grows with it by a fixed margin.
	void Update () {
		// For example, a player radius of 2 with magnetRange 1.5 gives 3.5.
		sphereCollider.radius = (playerCollider.radius + magnetRange);
	}
}
