/*
 * Animates a pickup that bobs in place until a "Block"-tagged collider touches it, then flies it
 * to a slot on that collider's parent, adds a block there and destroys itself. Setting
 * currentState walks it through Idle, Collecting and Attach, and the methods prefixed with each
 * state's name hold that state's behaviour. The parent and its slot position are captured once, at
 * the trigger, and used by the later states.
 */
using UnityEngine;
using System.Collections;

public class BlockCollectable : StateMachineBase {

	public enum CollectionStates {Idle, Collecting, Attach};

	private Vector3 startingPosition, startingScale, voxelPos;
	private GameObject player;
	// Use this for initialization
	void Start () {
		startingPosition = transform.position;
		startingScale = transform.localScale;
		currentState = CollectionStates.Idle;
	}
	
	IEnumerator Idle_EnterState(){
		Vector3 squishScale = new Vector3(startingScale.x*1.2f, startingScale.y*.5f, startingScale.z*1.2f);
		// Compared by name, so the loop ends once currentState holds any other state.
		while (currentState.ToString() == CollectionStates.Idle.ToString()){
			// Not yielded, so this move runs alongside the yielded scale, and together they undo
			// the previous squash.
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
		if (hit.tag != "Block"){
			return;
		}
		player = hit.transform.parent.gameObject;
		voxelPos = hit.transform.parent.GetComponent<Voxelize>().GetNextScaledVoxelPosition();
		currentState = CollectionStates.Collecting;
	}

	IEnumerator Collecting_EnterState(){
		yield return StartCoroutine(Routine.MoveObject(transform, player.transform, voxelPos, .3f, Ease.EaseInCubic));
		currentState = CollectionStates.Attach;
	}

	IEnumerator Attach_EnterState(){
		player.GetComponent<Voxelize>().AddBlock();
		Destroy(gameObject);
		yield return null;
	}
}
