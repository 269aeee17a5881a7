/*
 * Counts timeRemaining down by frame time and destroys its GameObject once it reaches zero.
 */
using UnityEngine;

public class DeathTimer : MonoBehaviour {
	
	public float timeRemaining;
	
	void Update() {
		timeRemaining -= Time.deltaTime;
		
		if (timeRemaining <= 0) {
			Destroy(gameObject);
		}
	}
}
