using UnityEngine;

public class BossController : MonoBehaviour {

	public GameObject player;
	public GameObject camInfo;

	private Rigidbody CubeRB;
	private Rigidbody PlayerRB;

	private enum CubeState{
		Approach,
		Depart,
		Attack
	};
	private CubeState CurrState;

	private enum AttackPhase{
		Idol,
		ChangeLane,
		Stomp
	};
	private AttackPhase CurrPhase;

	private float ellapsedTime;

	/// <summary>
	/// Returns the orientation of the first "Floor" piece containing the player, or null when none
	/// matches.
	/// </summary>
	private TrackOrientation GetTrackDirection(){

		//find all track pieces
		GameObject[] tracks = GameObject.FindGameObjectsWithTag("Floor");

		//check each piece for its the one the player is on
		foreach(GameObject piece in tracks)
		{
			// Every Floor-tagged object must have TrackPieceInfo.
			TrackPieceInfo pieceInfo = piece.GetComponent<TrackPieceInfo>();

			if(pieceInfo.PositionOnTrack(player.transform.position))
			{
				return pieceInfo.GetOrientation(player.transform.position);
			}
		}
		
		return null;
	}

	private void SpawnCubeBoss(){

		//spawn the base above the player
		transform.position = player.transform.position + new Vector3(0, 15, 0);

		//translate the position back the distance of the scaled boss cube
		float distCamPlayer = Vector3.Distance(player.transform.position, camInfo.transform.position);
		// Moves back along world -Z by 2.5 times the camera-to-player distance, e.g. 10 units
		// becomes 25 back.
		Vector3 vecCamPlayer = Vector3.back * (distCamPlayer * 2.5f);
		transform.Translate(vecCamPlayer, Space.World);
	}

	// Use this for initialization
	 void Start () {
		CurrState = CubeState.Approach;
		CurrPhase = AttackPhase.Idol;

		CubeRB = GetComponent<Rigidbody>();
		PlayerRB = player.GetComponent<Rigidbody>();

		CubeRB.maxAngularVelocity = PlayerRB.maxAngularVelocity;
		// Starts moving at the player's forward (Z) speed.
		CubeRB.velocity =  Vector3.forward * PlayerRB.velocity.z;

		SpawnCubeBoss();
	}

	void MoveToPlayer(){

		//addforce value is arbitrary
		CubeRB.AddForce(CubeRB.velocity.normalized * (Time.deltaTime * 35.0f));

		// Off every track piece (mid-jump, say) there is no direction to keep to this frame.
		TrackOrientation trackdir = GetTrackDirection();
		if (trackdir == null)
			return;

		trackdir.forward.Normalize();

		//cancels any x,y velocity in attempt to keep it on track
		CubeRB.velocity = Vector3.Scale(CubeRB.velocity, trackdir.forward);

		// Attack begins once the boss reaches or passes the player on world Z.
		if(transform.position.z >= player.transform.position.z)
		{
			CurrState = CubeState.Attack;
		}

	}

	void Idol(){
	   
	   //pause to see the boss
	   float pause = 2f;
	   ellapsedTime += Time.deltaTime;

	   // After 2 seconds, elapsed time resets and the phase moves on.
	   if(ellapsedTime >= pause)
	   {
			ellapsedTime = 0f;
		   CurrPhase = AttackPhase.Stomp;
	   }
	}

	void ChangeLane(){
	}

	void Stomp(){

	}

	void CubeSpin(){
		
		CubeRB.transform.Rotate(Vector3.up * (Time.deltaTime * 150.0f));
	}

	void AttackSequence(){

		CubeRB.velocity =  Vector3.forward * PlayerRB.velocity.z ;

		//reset boss to center in lane
		//set boss to player velocity
		TrackOrientation trackdir = GetTrackDirection();
		if (trackdir == null)
			return;
		
		trackdir.forward.Normalize();
		CubeRB.velocity = Vector3.Scale(CubeRB.velocity, trackdir.forward);
		// Snaps the boss to the lane centre on X while keeping its height and progress.
		CubeRB.position = new Vector3(trackdir.center.x, CubeRB.position.y, CubeRB.position.z);

		switch (CurrPhase)
		{
		case AttackPhase.Idol:
			CubeSpin();
			break;
		case AttackPhase.ChangeLane:

			break;
		case AttackPhase.Stomp:

			break;
		};
	}

	void DepartSequence()
	{

	}
	
	// Update is called once per frame
	 void Update () {

		switch (CurrState)
		{
		case CubeState.Approach:
			MoveToPlayer();
			break;
		case CubeState.Attack:

			AttackSequence();

			break;
		case CubeState.Depart:

			DepartSequence();
			
			break;
		};
	}
}
