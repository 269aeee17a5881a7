/*
 * Bobs in place like the block pickup, but reacts to a "Magnet" collider and plays a lightning
 * effect while flying to the player. The static coinsBeingCollected counts coins in flight across
 * every instance. It goes up on the trigger and down when Collecting is left or a coin is
 * destroyed mid-flight. Its value at the trigger picks which slot each coin flies to.
 */
using UnityEngine;
using System.Collections;

public class CoinCollectable : StateMachineBase {
	public enum CoinStates {Idle, Collecting, Attach};
	private Vector3 startingPosition, startingScale, voxelPos;
	private GameObject player;
	static int coinsBeingCollected = 0;

	// Use this for initialization
	void Start () {
		startingPosition = transform.position;
		startingScale = transform.localScale;
		currentState = CoinStates.Idle;
	}
	
	IEnumerator Idle_EnterState(){
		Vector3 squishScale = new Vector3(startingScale.x*1.2f, startingScale.y*.5f, startingScale.z*1.2f);
		while (currentState.ToString() == CoinStates.Idle.ToString()){
			StartCoroutine (Routine.MoveObject (transform, startingPosition, .2f, Ease.EaseInCubic));
			yield return StartCoroutine (Routine.ScaleObject (transform, startingScale, .2f, Ease.EaseInCubic));
			yield return StartCoroutine (Routine.MoveObject (transform, startingPosition + Vector3.up*1.5f, .3f, Ease.EaseOutCubic));
			yield return StartCoroutine (Routine.MoveObject (transform, startingPosition, .3f, Ease.EaseInCubic));
			StartCoroutine (Routine.MoveObject (transform, transform.position + Vector3.down*.25f, .2f, Ease.EaseOutCubic));
			yield return StartCoroutine (Routine.ScaleObject (transform, squishScale, .2f, Ease.EaseOutCubic));
		}
	}
	
	IEnumerator Idle_ExitState(){
		StopAllCoroutines();
		transform.localScale = startingScale;
		yield return null;
	}

	void Idle_OnTriggerEnter(Collider hit){
		if (hit.tag != "Magnet"){
			return;
		}
		// Incremented before the lookup, so two coins caught together ask for slots 1 and 2 rather
		// than the same one.
		coinsBeingCollected++;
		player = hit.transform.parent.gameObject;
		voxelPos = hit.transform.parent.GetComponent<Voxelize>().GetNextScaledVoxelPosition(coinsBeingCollected);
		currentState = CoinStates.Collecting;
	}

	IEnumerator Collecting_EnterState(){
		// Loaded from Resources on every collection; the instance is destroyed once the coin
		// arrives.
		GameObject lightning = (GameObject)Instantiate(Resources.Load("Effects/Lightning Emmiter"));
		LightningBolt bolt = lightning.GetComponent<LightningBolt>();
		bolt.target = transform;
		bolt.time = .3f;
		StartCoroutine(Routine.FollowObject(lightning.transform, player.transform, voxelPos));
		// The bolt gets bolt.time (.3s) to reach the coin before the 1.2s flight starts.
		yield return new WaitForSeconds(bolt.time);
		yield return StartCoroutine(Routine.MoveObject(transform, player.transform, voxelPos, 1.2f, Ease.EaseInCubic));
		Destroy (lightning);
		currentState = CoinStates.Attach;
	}

	IEnumerator Collecting_ExitState(){
		coinsBeingCollected--;
		// Also stops the FollowObject coroutine that keeps the lightning on the player.
		StopAllCoroutines();
		yield return null;
	}

	/// <summary>
	/// A coin destroyed in flight, by a level load say, never leaves Collecting, so it is counted
	/// off here.
	/// </summary>
	void OnDestroy(){
		if (Equals(currentState, CoinStates.Collecting))
			coinsBeingCollected--;
	}

	IEnumerator Attach_EnterState(){
		player.GetComponent<Voxelize>().AddBlock();
		Destroy(gameObject);
		yield return null;
	}
}
