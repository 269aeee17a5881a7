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
		// Looked up by name every frame.
		GameObject gameObject = GameObject.Find("Player");
		this.transform.position = gameObject.transform.position;
		var y = 50f;
		var position = this.transform.position;
		position.y = y;
		this.transform.position = position;
		// Forward offset is 3 times speed, not velocity along z; e.g. speed 4 puts the object 12
		// units ahead, even when moving backward.
		float z_ = this.transform.position.z + 3f * gameObject.GetComponent<Rigidbody>().velocity.magnitude;
		Vector3 position2 = this.transform.position;
		position2.z = z_;
		this.transform.position = position2;
	}

	public virtual void Main()
	{
	}
}
