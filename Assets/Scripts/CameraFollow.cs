/*
 * Keeps the camera 40 units behind the target along its horizontal direction of travel and 9 units
 * above it. The camera turns toward the travel heading, tilted 20 degrees down. The turn is a Lerp
 * whose factor is the eased angle between the current rotation and a direct look at the target,
 * divided by 100 and clamped, so a larger misalignment turns faster.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public GameObject target;
	
	// Use this for initialization
	void Start () {
		Vector3 targetFacing = target.GetComponent<Rigidbody>().velocity.normalized;
		targetFacing.y = 0.0f;
		Vector3 pos = target.transform.position - targetFacing * 40;
		pos.y += 9; 
		transform.position = pos;
		
		Quaternion targetRot = Quaternion.LookRotation(target.transform.position - transform.position);
		float angleToTarget = Quaternion.Angle(transform.rotation, targetRot);
		
		// Start aims along world forward, not along the velocity heading that Update uses.
		targetRot = Quaternion.LookRotation(Vector3.forward);
		targetRot *= Quaternion.AngleAxis(20, Vector3.right);
		Quaternion newRot = Quaternion.Lerp(transform.rotation, targetRot, Ease.EaseIn(Mathf.Clamp01(angleToTarget / 100.0f)));
		transform.rotation = newRot;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Time.timeScale == 0.0f)
			return;
		
		Vector3 targetFacing = target.GetComponent<Rigidbody>().velocity.normalized;
		targetFacing.y = 0.0f;
		Vector3 pos = target.transform.position - targetFacing * 40;
		pos.y += 9; 
		transform.position = pos;
		
		Quaternion targetRot = Quaternion.LookRotation(target.transform.position - transform.position);
		float angleToTarget = Quaternion.Angle(transform.rotation, targetRot);
		
		targetRot = Quaternion.LookRotation(target.GetComponent<Rigidbody>().velocity);
		targetRot *= Quaternion.AngleAxis(20, Vector3.right);
		Quaternion newRot = Quaternion.Lerp(transform.rotation, targetRot, Ease.EaseIn(Mathf.Clamp01(angleToTarget / 100.0f)));
		transform.rotation = newRot;
	}
}
