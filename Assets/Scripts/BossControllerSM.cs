using UnityEngine;
using System.Collections;

public class BossControllerSM : StateMachineBase
{
	GameObject player;

	enum CubeState
	{
		Arrive,
		Hover,
		Attack,
		Depart
	}

	void Start ()
	{
		player = GameObject.Find("Player");

		currentState = CubeState.Arrive;
	}
	
	/// <summary>
	/// Same lookup as the player version, but for any position; returns null when no piece contains
	/// it.
	/// </summary>
	TrackOrientation GetTrackDirection(Vector3 Position){
		
		//find all track pieces
		GameObject[] tracks = GameObject.FindGameObjectsWithTag("Floor");
		
		//check each piece for its the one the player is on
		foreach(GameObject piece in tracks)
		{
			TrackPieceInfo pieceInfo = piece.GetComponent<TrackPieceInfo>();
			
			if(pieceInfo.PositionOnTrack(Position))
			{
				return pieceInfo.GetOrientation(Position);
			}
		}
		
		return null;
	}

	IEnumerator Arrive_EnterState ()
	{
		// delay, for snapping with the camera
		yield return new WaitForSeconds(2.0f);
		
		Vector3 StartPosition = player.transform.position + new Vector3(0,15,0);

		// for precision finding let's wall crawl as much as we need, to get the exact place for placing the boss
		for (int i = 0; i < 15; ++i)
		{
			TrackOrientation orientation = GetTrackDirection(StartPosition);
			// Off the track there is nothing to crawl along: the boss starts where it is.
			if (orientation == null)
				break;
			StartPosition = orientation.center - (orientation.forward * 5.0f);
		}

		transform.position = StartPosition;

		// Glides to 15 units above the player over 3 seconds before switching to Hover.
		yield return StartCoroutine (Routine.MoveObject (transform, player.transform, Vector3.up * 15f, 3f, 0.01f, Ease.EaseOutCubic));

		print ("Finish Yield Coroutine");
		currentState = CubeState.Hover;
	}

	IEnumerator Hover_EnterState ()
	{
		print ("State Hover");

		// Quarter turn about Y, relative to the current rotation.
		Quaternion targetRotation = transform.rotation * Quaternion.AngleAxis(90.0f, Vector3.up);

		// Follow is started without waiting, so it runs alongside the rotation.
		StartCoroutine (Routine.FollowObject (transform, player.transform, Vector3.up * 15f));
		yield return StartCoroutine (Routine.RotateObject (transform, targetRotation, 1f));
	}	
}
