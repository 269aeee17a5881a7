/*
 * Drives a two-option Yes/No confirmation panel. Start finds the buttons and cursor by object
 * name, records each button's resting spot, swings the main camera to face the panel and grows the
 * panel from zero scale. Selection changes only by assigning currentState, and each state has
 * Enter, Exit and Update methods named after its enum value. Entering a state parks the cursor
 * beside its button and slides the button out, and exiting slides it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Confirmation : StateMachineBase
{
	/// <summary>
	/// Seconds of intro time. It sets how long the scale-up lasts, and the Update methods count it
	/// down before they read any input.
	/// </summary>
	private float delayedStart=.2f;
	private enum ConfirmStates
	{
		Yes,
		No,
		ButtonCount
	}

	public System.Action OnYes=DoNothing;
	public System.Action OnNo=DoNothing;
	
	private List<GameObject> buttons;
	private List<Vector3> originalPositions;
	private GameObject cursor;
	private Transform cameraTransform;
	private IEnumerator cameraMove;
	private IEnumerator cameraLook;
	/// <summary>
	/// Stays true until the intro delay has run out. The Enter methods wait on it, so no button
	/// moves during the scale-up.
	/// </summary>
	private bool delayFlag;
	private IEnumerator cursorIE;
	private IEnumerator yesIE;
	private bool tflag;
	private IEnumerator noIE;
	
	private void Start ()
	{
		cursor=GameObject.Find ("ConfirmCursor");
		cameraTransform=Camera.main.transform;
		// Detaching the fifth child keeps it out of the scale-from-zero below.
		transform.GetChild (4).transform.parent=null;
		buttons=new List<GameObject> ();
		originalPositions=new List<Vector3> ();
		for(ConfirmStates state=ConfirmStates.Yes;state!=ConfirmStates.ButtonCount;++state)
		{
			// Buttons are found by the enum names, so the list index of each button equals its
			// enum value.
			buttons.Add(GameObject.Find(state.ToString()));
		}
		foreach(GameObject item in buttons)
		{
			Transform t=item.transform;
			// Recorded before anything moves. Every slide starts or ends here, so an interrupted
			// slide still returns to the true resting spot.
			originalPositions.Add(t.position);
		}
		GoToSlide (gameObject);
		Vector3 s=transform.localScale;
		delayFlag=true;
		// The scale is saved, set to zero, then animated back to the saved value over delayedStart
		// seconds.
		transform.localScale=Vector3.zero;
		StartCoroutine (Routine.ScaleObject (transform, s, delayedStart, Ease.EaseOutCubic));
		currentState=ConfirmStates.No;
	}

	private IEnumerator StartButtonMovement (Transform button, ConfirmStates state)
	{
		AudioSource source=GetComponent<AudioSource>();
		source.Play ();
		Vector3 p0 = originalPositions[(int)state];
		// The target is 6 units along the button's own right axis. With right (1,0,0) and rest
		// (2,0,0), the button moves to (8,0,0) over 0.5s.
		Vector3 p3 = p0 + button.right.normalized * 6f;
		// Returns the enumerator without starting it, so the caller can keep a handle and stop it
		// later.
		return Routine.MoveObject (button, p0, p3, .5f, Ease.EaseOutCubic);
	}
	
	private IEnumerator EndButtonMovement (Transform button, ConfirmStates state)
	{
		Vector3 p3 = originalPositions[(int)state];
		Vector3 p0 = p3 + button.right.normalized * 6f;
		return Routine.MoveObject (button, p0, p3, .3f, Ease.EaseOutCubic);
	}
	
	private void PositionCursor (Transform button, ConfirmStates state)
	{
		BoxCollider bc = button.gameObject.GetComponent<BoxCollider> ();
		float width = bc.size.x * button.lossyScale.x;
		Transform buttonOrigin = buttons[(int)state].transform;
		// This is the left edge of the resting button. With a collider width of 2 and a world
		// scale of 3, the width is 6, so the cursor goes 3 units left of the resting centre.
		Vector3 p3 = originalPositions [(int)state] - buttonOrigin.right * width / 2f;
		if (cursorIE != null) {
			StopCoroutine (cursorIE);
		}
		cursorIE = Routine.MoveObject (cursor.transform, p3, .3f, Ease.EaseOutCubic);
		StartCoroutine (cursorIE);
	}
	
	private void GoToSlide (GameObject slide)
	{	
		Vector3 p = slide.transform.position;
		// The camera ends 100 units behind the slide along its forward axis and turns to look
		// along that axis, both over 2s.
		p -= slide.transform.forward * 100f;
		if (cameraMove != null) {
			StopCoroutine (cameraMove);
		}
		if (cameraLook != null) {
			StopCoroutine (cameraLook);
		}
		cameraMove = Routine.MoveObject (cameraTransform, p, 2f, Ease.EaseOutCubic);
		cameraLook = Routine.LookAtObject (cameraTransform, slide.transform.forward, 2f, Ease.EaseOut);
		StartCoroutine (cameraMove);
		StartCoroutine (cameraLook);
	}

	private void OnDestroy ()
	{
		Destroy (GameObject.Find ("ConfirmCam"));
	}

	private static void DoNothing ()
	{
		//do nothing
	}
	#region state functions
	#region Yes
	private IEnumerator Yes_EnterState ()
	{
		while (delayFlag) {
			yield return null;
		}
		if (yesIE != null) {
			StopCoroutine (yesIE);
		}
		ConfirmStates state = ConfirmStates.Yes;
		Transform buttonTransform = buttons [(int)state].transform;
		PositionCursor (buttonTransform, state);
		yesIE = StartButtonMovement (buttonTransform, state);
		yield return StartCoroutine (yesIE);
	}

	private IEnumerator Yes_ExitState ()
	{
		StopCoroutine (yesIE);
		ConfirmStates state = ConfirmStates.Yes;
		Transform buttonTransform = buttons [(int)state].transform;
		yesIE = EndButtonMovement (buttonTransform, state);
		yield return StartCoroutine (yesIE);
	}

	private void Yes_Update ()
	{
		// Uses unscaled time, so the countdown still runs when Time.timeScale is 0.
		delayedStart-=Time.unscaledDeltaTime;
		if(delayedStart>0f)
		{
			return;
		}
		delayFlag = false;
		// There are only two options, so any Next or Previous press selects the other one.
		if (Input.GetButtonDown ("Next")) {
			currentState = ConfirmStates.No;
		}
		if (Input.GetButtonDown ("Previous")) {
			currentState = ConfirmStates.No;
		}
		if (Input.GetButtonDown ("Continue")) {
			OnYes.Invoke();
		}
		if (Input.GetButtonDown ("Cancel")) {
			OnNo.Invoke();
		}
		// tflag allows one switch per push of the axis. It is cleared only once the axis
		// returns to 0.
		if (Input.GetAxis ("Next") > 0 && !tflag) {
			currentState = ConfirmStates.No;
			tflag = true;
		} else if (Input.GetAxis ("Next") < 0 && !tflag) {
			currentState = ConfirmStates.No;
			tflag = true;
		} else if (Input.GetAxis ("Next") == 0) {
			tflag = false;
		}
	}
	#endregion
	#region No
	private IEnumerator No_EnterState ()
	{
		while (delayFlag) {
			yield return null;
		}
		if (noIE != null) {
			StopCoroutine (noIE);
		}
		ConfirmStates state = ConfirmStates.No;
		Transform buttonTransform = buttons [(int)state].transform;
		PositionCursor (buttonTransform, state);
		noIE = StartButtonMovement (buttonTransform, state);
		yield return StartCoroutine (noIE);
	}

	private IEnumerator No_ExitState ()
	{
		StopCoroutine (noIE);
		ConfirmStates state = ConfirmStates.No;
		Transform buttonTransform = buttons [(int)state].transform;
		noIE = EndButtonMovement (buttonTransform, state);
		yield return StartCoroutine (noIE);
	}

	private void No_Update ()
	{
		delayedStart-=Time.unscaledDeltaTime;
		if(delayedStart>0f)
		{
			return;
		}
		delayFlag = false;
		if (Input.GetButtonDown ("Next")) {
			currentState = ConfirmStates.Yes;
		}
		if (Input.GetButtonDown ("Previous")) {
			currentState = ConfirmStates.Yes;
		}
		if (Input.GetButtonDown ("Continue")) {
			// In this state, Continue and Cancel both call OnNo.
			OnNo.Invoke();
		}
		if (Input.GetButtonDown ("Cancel")) {
			OnNo.Invoke();
		}
		if (Input.GetAxis ("Next") > 0 && !tflag) {
			currentState = ConfirmStates.Yes;
			tflag = true;
		} else if (Input.GetAxis ("Next") < 0 && !tflag) {
			currentState = ConfirmStates.Yes;
			tflag = true;
		} else if (Input.GetAxis ("Next") == 0) {
			tflag = false;
		}
	}
	#endregion
	#endregion
}
