/*
 * Runs a three-button pause menu (Resume, Restart, Quit) as a state machine over PauseStates. Each
 * button state has its own _EnterState, _ExitState and _Update methods, and input moves the
 * highlight by assigning currentState. Entering a state slides its button out and moves the cursor
 * beside it, and exiting slides the button back. Continue on Resume hides the menu, swings the
 * camera behind the player and runs a countdown before restoring timeScale. Continue on Restart or
 * Quit spawns a confirmation object whose static OnYes/OnNo callbacks find this menu again by
 * name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseMenu : StateMachineBase
{
	public GameObject confirmation;
	public GameObject resumeCountDown;

	/// <summary>
	/// Order matters: Resume, Restart and Quit double as indices into buttons and
	/// originalPositions, and ButtonCount ends the lookup loop in Start, so Confirm, placed after
	/// it, has no button.
	/// </summary>
	enum PauseStates
	{
		Resume,
		Restart,
		Quit,
		ButtonCount,
		Confirm
	}

	/// <summary>
	/// Used both as the scale-in duration passed in Start and as the input hold-off counted down in
	/// Resume_Update; ScaleObject reads it in Start before any Update lowers it.
	/// </summary>
	float delayedStart = 0.2f;

	List<GameObject> buttons;
	List<Vector3> originalPositions;

	GameObject cursor;

	Transform cameraTransform;

	IEnumerator cameraMove;
	IEnumerator cameraLook;
	/// <summary>
	/// True until delayedStart runs out; the Resume and Restart enter-state coroutines wait on it
	/// so no button slides while the menu is still growing from zero scale.
	/// </summary>
	bool delayFlag;
	/// <summary>
	/// Latch so a held axis moves the cursor only one step; cleared when the axis is back at
	/// zero.
	/// </summary>
	bool tflag;

	void Start ()
	{
		// Renamed so the static OnNo/OnNo2 callbacks, which hold no instance, can find this object
		// with GameObject.Find.
		name = "PauseMenu";

		// Audio drops to a fifth of full volume while paused; Continue, OnYes and OnYes2 set it
		// back to 1.
		if (MenuLogic.audio)
		{
			AudioListener.volume = 0.2f;
		}

		cursor = GameObject.Find ("Cursor");

		cameraTransform = Camera.main.transform;

		buttons = new List<GameObject> ();
		originalPositions = new List<Vector3> ();

		// Each button is found by its enum name, so scene objects named Resume, Restart and Quit
		// must exist; buttons[i] then lines up with (int)state.
		for (PauseStates s = PauseStates.Resume; s != PauseStates.ButtonCount; ++s)
		{
			buttons.Add (GameObject.Find (s.ToString ()));
		}

		// Rest positions are captured before any slide, so the start and end moves measure from
		// them rather than from wherever a button currently sits.
		foreach (GameObject go in buttons)
		{
			Transform goTransform = go.transform;
			originalPositions.Add (goTransform.position);
		}

		// Get the camera ready to snap to our destination
		GoToSlide (gameObject);

		// Scale Out Menu
		Vector3 originalScale = transform.localScale;

		// Delay it so that we can get our snap behavior
		delayFlag = true;

		// The menu starts at zero scale and grows to its authored scale over delayedStart (0.2 s).
		transform.localScale = Vector3.zero;

		StartCoroutine (Routine.ScaleObject (transform, originalScale, delayedStart, Ease.EaseOutCubic));

		// Set our initial State
		currentState = PauseStates.Resume;
	}

	/// <summary>
	/// Plays this object's AudioSource as soon as it is called, then returns, without starting it,
	/// a move that slides the button 6 units along its right axis in 0.5 s; the caller keeps the
	/// enumerator so the matching exit can stop it.
	/// </summary>
	IEnumerator StartButtonMovement (Transform button, PauseStates state)
	{
		AudioSource audio = GetComponent<AudioSource> ();

		audio.Play ();

		Vector3 startPos = originalPositions [(int)state];
		Vector3 endPos = startPos + button.right.normalized * 6f;
		return Routine.MoveObject (button, startPos, endPos, 0.5f, Ease.EaseOutCubic);
	}

	/// <summary>
	/// Mirror of StartButtonMovement: the move runs from the full 6-unit offset back to the rest
	/// position in 0.3 s.
	/// </summary>
	IEnumerator EndButtonMovement (Transform button, PauseStates state)
	{
		Vector3 endPos = originalPositions [(int)state];
		Vector3 startPos = endPos + button.right.normalized * 6f;
		return Routine.MoveObject (button, startPos, endPos, 0.3f, Ease.EaseOutCubic);
	}

	IEnumerator cursorIE;

	/// <summary>
	/// Moves the cursor to the left edge of the button's rest position, half the collider width
	/// (scaled by lossyScale.x) back along right. For a box 4 wide at scale 0.5, width is 2 and the
	/// cursor stops 1 unit left of centre. Any cursor move still running is stopped first so quick
	/// presses do not leave two moves fighting.
	/// </summary>
	void PositionCursor (Transform button, PauseStates state)
	{
		BoxCollider box = button.gameObject.GetComponent<BoxCollider> ();
		float width = box.size.x * button.lossyScale.x;

		Transform pauseText = buttons [(int)state].transform;

		// Determine the current position we want
		Vector3 goalPos = originalPositions[(int)state] - pauseText.right * width / 2f;

		if (cursorIE != null)
		{
			StopCoroutine (cursorIE);
		}

		cursorIE = Routine.MoveObject (cursor.transform, goalPos, 0.3f, Ease.EaseOutCubic);
		StartCoroutine (cursorIE);
	}

	/// <summary>
	/// Puts the camera 100 units back from the slide along its forward and turns it to look along
	/// that forward over 2 s; running camera moves are stopped first, which is why their
	/// enumerators are kept in fields.
	/// </summary>
	void GoToSlide (GameObject slide)
	{
		// we want to position our camera at a position relative to the slide
		Vector3 position = slide.transform.position;
		position -= slide.transform.forward * 100f;

		if (cameraMove != null)
		{
			StopCoroutine (cameraMove);
		}

		if (cameraLook != null)
		{
			StopCoroutine (cameraLook);
		}

		// Transition to the desired MenuState
		cameraMove = Routine.MoveObject (cameraTransform, position, 2f, Ease.EaseOutCubic);
		cameraLook = Routine.LookAtObject (cameraTransform, slide.transform.forward, 2f, Ease.EaseOut);

		StartCoroutine (cameraMove);
		StartCoroutine (cameraLook);
	}

	/// <summary>
	/// Same as GoToSlide, but for a position and view direction the caller has already worked out.
	/// </summary>
	void GoToPos (Vector3 pos, Vector3 forward)
	{
		if (cameraMove != null)
		{
			StopCoroutine (cameraMove);
		}
		if (cameraLook != null)
		{
			StopCoroutine (cameraLook);
		}

		// Transition to the desired MenuState
		cameraMove = Routine.MoveObject (cameraTransform, pos, 2f, Ease.EaseOutCubic);
		cameraLook = Routine.LookAtObject (cameraTransform, forward, 2f, Ease.EaseOut);

		StartCoroutine (cameraMove);
		StartCoroutine (cameraLook);
	}

	/// <summary>
	/// Frames the player for the return to play: 40 units behind along the player's forward with y
	/// flattened, then 9 up. The view looks along that flattened forward, tilted 20 degrees down by
	/// the AngleAxis about right.
	/// </summary>
	IEnumerator ResumeGameCountDown ()
	{
		GameObject target = GameObject.Find("Player");
		Vector3 vel = target.GetComponent<PlayerMovement>().forward;
		vel.y = 0;

		Vector3 targetPosition = target.transform.position - vel * 40.0f;
		targetPosition.y += 9.0f;

		Quaternion targetRotation = Quaternion.LookRotation(target.transform.position - targetPosition);
		float angle = Quaternion.Angle(cameraTransform.rotation, targetRotation);

		targetRotation = Quaternion.LookRotation(vel);
		targetRotation *= Quaternion.AngleAxis(20.0f, Vector3.right);

		Quaternion newRotation = Quaternion.Lerp(cameraTransform.rotation, targetRotation, Ease.EaseIn(Mathf.Clamp01(angle/100f)));
		
		GoToPos(targetPosition, targetRotation * Vector3.forward);

		// Hides the menu. GetComponentsInChildren includes this object itself, and each child is
		// expected to carry a MeshRenderer.
		GetComponent<MeshRenderer>().enabled = false;
		foreach (Transform c in GetComponentsInChildren<Transform>())
		{
			c.gameObject.GetComponent<MeshRenderer>().enabled = false;
		}

		GameObject cd = (GameObject)Instantiate(resumeCountDown, transform.position, transform.rotation);
		TextMesh text = cd.GetComponent<TextMesh>();
		text.text = "Ready?!";
		// Counted down with unscaledDeltaTime per frame rather than WaitForSeconds, which would not
		// advance while timeScale is 0.
		float time = 1.0f;
		while (time > 0.0f)
		{
			time -= Time.unscaledDeltaTime;
			yield return null;
		}

		text.text = "Set";
		time = 0.25f;
		while (time > 0.0f)
		{
			time -= Time.unscaledDeltaTime;
			yield return null;
		}

		text.text = "Set.";
		time = 0.25f;
		while (time > 0.0f)
		{
			time -= Time.unscaledDeltaTime;
			yield return null;
		}

		text.text = "Set..";
		time = 0.25f;
		while (time > 0.0f)
		{
			time -= Time.unscaledDeltaTime;
			yield return null;
		}

		text.text = "Set...";
		time = 0.25f;
		while (time > 0.0f)
		{
			time -= Time.unscaledDeltaTime;
			yield return null;
		}

		// Over 20 ticks of 0.05 s (about 1 s), the first 15 each add one '!', so the text ends as
		// "Go!" followed by 15 more.
		text.text = "Go!";
		for (int i = 0; i < 20; ++i)
		{
			time = 0.05f;
			while (time > 0.0f)
			{
				time -= Time.unscaledDeltaTime;
				yield return null;
			}
			if (i < 15)
				text.text += "!";
		}

		// About 3 s of unscaled time after Continue (1 + 4 × 0.25 + 20 × 0.05), the menu, the
		// countdown text and the pause camera are removed and the game clock restarts.
		Destroy(gameObject);
		Destroy(cd);
		Destroy(GameObject.Find("PauseCam"));
		Time.timeScale = 1.0f;
	}

	IEnumerator resumeIE;

	/// <summary>
	/// Waits out the scale-in, stops any slide still running for this button, then places the
	/// cursor and slides the button out.
	/// </summary>
	IEnumerator Resume_EnterState ()
	{
		while (delayFlag)
			yield return null;

		if (resumeIE != null)
		{
			StopCoroutine (resumeIE);
		}

		PauseStates state = PauseStates.Resume;

		Transform button = buttons [(int)state].transform;
		PositionCursor (button, state);

		resumeIE = StartButtonMovement (button, state);
		yield return StartCoroutine (resumeIE);
	}

	/// <summary>
	/// Stops the outward slide and stores the return slide in the same field, so re-entering Resume
	/// can stop it in turn.
	/// </summary>
	IEnumerator Resume_ExitState ()
	{
		StopCoroutine (resumeIE);

		PauseStates state = PauseStates.Resume;
		
		Transform button = buttons [(int)state].transform;

		resumeIE = EndButtonMovement (button, state);
		yield return StartCoroutine (resumeIE);
	}

	void Resume_Update ()
	{
		// Counts down in unscaled time; for the first 0.2 s input is ignored and the enter
		// coroutines stay held by delayFlag.
		delayedStart -= Time.unscaledDeltaTime;
		if (delayedStart > 0.0f)
		{
			return;
		}

		delayFlag = false;

		// Buttons and the Next axis both step through the order Resume, Restart, Quit: forward
		// goes to Restart, and backward wraps round to Quit.
		if (Input.GetButtonDown ("Next"))
		{
			currentState = PauseStates.Restart;	
		}

		if (Input.GetButtonDown ("Previous"))
		{
			currentState = PauseStates.Quit;	
		}

		if (Input.GetButtonDown ("Continue"))
		{
			if (MenuLogic.audio)
			{
				AudioListener.volume = 1.0f;
			}
			StartCoroutine(ResumeGameCountDown());
			// The countdown runs on; the menu takes no more input.
			enabled = false;
		}

		if (Input.GetAxis ("Next") > 0 && !tflag)
		{
			currentState = PauseStates.Restart;
			tflag = true;
		}
		else if (Input.GetAxis ("Next") < 0 && !tflag)
		{
			currentState = PauseStates.Quit;
			tflag = true;
		}
		else if (Input.GetAxis ("Next") == 0)
		{
			tflag = false;		
		}
	}

	IEnumerator quitIE;

	/// <summary>
	/// Stops any slide still running for the Quit button, then places the cursor and slides the
	/// button out.
	/// </summary>
	IEnumerator Quit_EnterState ()
	{
		if (quitIE != null)
		{
			StopCoroutine (quitIE);
		}

		PauseStates state = PauseStates.Quit;
		
		Transform button = buttons [(int)state].transform;
		PositionCursor (button, state);
		
		quitIE = StartButtonMovement(button, state);
		yield return StartCoroutine (quitIE);
	}

	IEnumerator Quit_ExitState ()
	{
		StopCoroutine (quitIE);

		PauseStates state = PauseStates.Quit;

		Transform button = buttons [(int)state].transform;

		quitIE = EndButtonMovement(button, state);
		yield return StartCoroutine (quitIE);
	}

	GameObject confirm;

	/// <summary>
	/// Confirmed quit: restores time and volume, clears the music object's created flag before
	/// destroying it, and fades to black over 3 s. PauseGame.camFade stays true until the fade's
	/// callback loads MainMenu2. It is static so it can be stored on the Confirmation object.
	/// </summary>
	public static void OnYes()
	{
		Time.timeScale = 1.0f;

		if (MenuLogic.audio)
		{
			AudioListener.volume = 1.0f;
		}

		// Reset Audio
		GameObject music = GameObject.Find("GameMusic");
		music.GetComponent<GameMusic>().ChangeCreatedToFalse();
		Destroy(music);

		PauseGame.camFade = true;
		CameraFade.StartAlphaFade(Color.black, false, 3f, 0f, () =>
			{
				PauseGame.camFade = false;
				Application.LoadLevel("MainMenu2");
			});

		Destroy(GameObject.Find("PauseCam"));
		Destroy(GameObject.Find("PauseMenu"));
	}

	/// <summary>
	/// Declined quit: puts the menu back on layer 14 after Continue moved it to Default, shows it
	/// again and returns to Quit. It finds the confirmation objects by name, so the Confirm object
	/// must keep the name Quit_Update gave it.
	/// </summary>
	public static void OnNo()
	{
		GameObject pauseMenu = GameObject.Find("PauseMenu");
		pauseMenu.layer = 14;

		// Enable Menu
		pauseMenu.GetComponent<MeshRenderer>().enabled = true;
		PauseMenu pm = pauseMenu.GetComponent<PauseMenu>();
		pm.currentState = PauseStates.Quit;

		foreach (Transform c in pauseMenu.GetComponentsInChildren<Transform>())
		{
			c.gameObject.GetComponent<MeshRenderer>().enabled = true;
		}

		// Destroy Confirm Objects
		Destroy(GameObject.Find("ConfirmCam"));
		Destroy(GameObject.Find("Confirm"));

		// Enable Pause Cam
		GameObject.Find("PauseCam").GetComponent<Camera>().enabled = true;
	}

	void Quit_Update ()
	{
		if (Input.GetButtonDown ("Next"))
		{
			currentState = PauseStates.Resume;
		}
		if (Input.GetButtonDown ("Previous"))
		{
			currentState = PauseStates.Restart;
		}
		// Opens the confirmation: wires the static quit callbacks, hides the pause camera and the
		// menu, and moves to Confirm, which leaves Quit_Update's input until OnNo sets the state
		// back to Quit.
		if (Input.GetButtonDown ("Continue"))
		{
			confirm = (GameObject)Instantiate(confirmation, transform.position, transform.rotation);
			confirm.GetComponent<Confirmation>().OnNo = OnNo;
			confirm.GetComponent<Confirmation>().OnYes = OnYes;
			confirm.name = "Confirm";

			// Disable Pause Cam
			GameObject.Find("PauseCam").GetComponent<Camera>().enabled = false;

			// Disable Menu
			GetComponent<MeshRenderer>().enabled = false;
			foreach (Transform c in GetComponentsInChildren<Transform>())
			{
				c.gameObject.GetComponent<MeshRenderer>().enabled = false;
			}

			gameObject.layer = LayerMask.NameToLayer("Default");
			currentState = PauseStates.Confirm;
		}

		// On the Next axis, forward wraps from Quit round to Resume and backward goes to Restart.
		if (Input.GetAxis ("Next") > 0 && !tflag)
		{
			currentState = PauseStates.Resume;
			tflag = true;
		}
		else if (Input.GetAxis ("Next") < 0 && !tflag)
		{
			currentState = PauseStates.Restart;
			tflag = true;
		}

		else if (Input.GetAxis ("Next") == 0)
		{
			tflag = false;		
		}
	}

	IEnumerator restartIE;
	/// <summary>
	/// Same as Resume_EnterState but for the Restart button, including the wait on delayFlag.
	/// </summary>
	IEnumerator Restart_EnterState ()
	{
		while (delayFlag)
			yield return null;

		if (restartIE != null)
		{
			StopCoroutine (restartIE);
		}

		PauseStates state = PauseStates.Restart;
		
		Transform button = buttons [(int)state].transform;
		PositionCursor (button, state);
		
		restartIE = StartButtonMovement (button, state);
		yield return StartCoroutine (restartIE);
	}

	IEnumerator Restart_ExitState ()
	{
		StopCoroutine (restartIE);

		PauseStates state = PauseStates.Restart;

		Transform button = buttons [(int)state].transform;
		
		restartIE = EndButtonMovement(button, state);
		yield return StartCoroutine (restartIE);
	}

	/// <summary>
	/// Confirmed restart: like OnYes, but it leaves the music object alone and reloads Prototype
	/// after the 3 s fade.
	/// </summary>
	public static void OnYes2()
	{
		if (MenuLogic.audio)
		{
			AudioListener.volume = 1.0f;
		}
		Destroy(GameObject.Find("PauseMenu"));
		Destroy(GameObject.Find("PauseCam"));
		Time.timeScale = 1.0f;
		PauseGame.camFade = true;
		CameraFade.StartAlphaFade(Color.black, false, 3f, 0f, () =>
			{
				PauseGame.camFade = false;
				Application.LoadLevel("Prototype");
			});
	}
	
	/// <summary>
	/// Declined restart: same as OnNo, but it returns to the Restart state.
	/// </summary>
	public static void OnNo2()
	{
		GameObject pauseMenu = GameObject.Find("PauseMenu");
		pauseMenu.layer = 14;

		// Enable Menu
		pauseMenu.GetComponent<MeshRenderer>().enabled = true;
		PauseMenu pm = pauseMenu.GetComponent<PauseMenu>();
		pm.currentState = PauseStates.Restart;

		foreach (Transform c in pauseMenu.GetComponentsInChildren<Transform>())
		{
			c.gameObject.GetComponent<MeshRenderer>().enabled = true;
		}

		// Destroy Confirm Objects
		Destroy(GameObject.Find("ConfirmCam"));
		Destroy(GameObject.Find("Confirm"));

		// Enable Pause Cam
		GameObject.Find("PauseCam").GetComponent<Camera>().enabled = true;
	}

	void Restart_Update ()
	{
		if (Input.GetButtonDown ("Next"))
		{
			currentState = PauseStates.Quit;
		}
		if (Input.GetButtonDown ("Previous"))
		{
			currentState = PauseStates.Resume;
		}
		// Same confirmation flow as Quit_Update, wired to the restart callbacks instead.
		if (Input.GetButtonDown ("Continue"))
		{
			confirm = (GameObject)Instantiate(confirmation, transform.position, transform.rotation);
			confirm.GetComponent<Confirmation>().OnNo = OnNo2;
			confirm.GetComponent<Confirmation>().OnYes = OnYes2;
			confirm.name = "Confirm";
			
			// Disable Pause Cam
			GameObject.Find("PauseCam").GetComponent<Camera>().enabled = false;
			
			// Disable Menu
			GetComponent<MeshRenderer>().enabled = false;
			foreach (Transform c in GetComponentsInChildren<Transform>())
			{
				c.gameObject.GetComponent<MeshRenderer>().enabled = false;
			}

			gameObject.layer = LayerMask.NameToLayer("Default");
			currentState = PauseStates.Confirm;
		}

		if (Input.GetAxis ("Next") > 0 && !tflag)
		{
			currentState = PauseStates.Quit;
			tflag = true;
		}
		else if (Input.GetAxis ("Next") < 0 && !tflag)
		{
			currentState = PauseStates.Resume;
			tflag = true;
		}
		else if (Input.GetAxis ("Next") == 0)
		{
			tflag = false;		
		}
	}
}
