/*
 * Each frame places this object over the player at height 50, offset along z by the player's
 * speed.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowPlayer : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		GameObject player = GameObject.Find("Player");
		this.transform.position = player.transform.position;
		Vector3 position = this.transform.position;
		position.y = 50f;
		// At speed 4, the offset is 12 units.
		position.z += 3f * player.GetComponent<Rigidbody>().velocity.magnitude;
		this.transform.position = position;
	}

	public virtual void Main()
	{
	}
}
