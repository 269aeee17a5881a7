/*
 * Gives a block a single random chance to be recollected, with recollectionRate as the
 * probability.
 */
using UnityEngine;

public class FriendBlock : MonoBehaviour {
	public bool collectionCheck;

	public float recollectionRate = 1;

	// Use this for initialization
	void Start () {
		collectionCheck = false;
	}
	
	public bool ShouldRecollect(){
		if(collectionCheck){
			return false;
		}
		collectionCheck = true;
		// Random.value lies in [0,1], so a rate of 1 always passes.
		if (recollectionRate >= Random.value){
			return true;
		}else{
			return false;
		}
	}

	public void OnRecollect(){
		GetComponent<Collider>().enabled = false;
	}

}
