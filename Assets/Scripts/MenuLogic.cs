/*
 * Drives a 3D main menu whose buttons are selected with input and whose camera flies between
 * screens. Each state is a set of methods named after an enum value with the suffixes _EnterState,
 * _ExitState and _Update, and setting currentState moves between them. Entering a button state
 * slides that button out and moves the shared cursor to it; exiting slides it back. The Options
 * button opens a nested group of states for credits, return and an audio toggle through
 * EnterSubState and ExitSubState. Buttons and screens are looked up by scene object name, so those
 * names must match the enum values and paths used below.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuLogic : StateMachineBase
{
    /// <summary>
    /// Start to Quit are the main buttons; their integer values index buttons and
    /// originalPositions. ButtonCount (4) only ends the lookup loop in Start, so the values after
    /// it have no button entry.
    /// </summary>
    public enum ButtonStates
    {
        Start,
        HowToPlay,
        Options,
        Quit,
        ButtonCount,
        HowToPlayScreen,
        Confirm
    }
    /// <summary>
    /// Credits, Return and AudioToggle index optionsButtons and optionsOriginalPositions;
    /// ButtonCount (3) ends the lookup loop, and the screen values after it have no button.
    /// </summary>
    public enum OptionsSubStates
    {
        Credits,
        Return,
        AudioToggle,
        ButtonCount,
        CreditsScreen,
        OptionsScreen
    }
	/// <summary>
	/// Prefab created when Quit is confirmed; it needs a Confirmation component, whose OnYes and
	/// OnNo are set to the static handlers below.
	/// </summary>
	public GameObject confirmation;
    List<GameObject> buttons;
    /// <summary>
    /// Rest positions captured once in Start, so every slide out and back is measured from the same
    /// point, not from wherever an interrupted tween left the button.
    /// </summary>
    List<Vector3> originalPositions;
    Transform cameraTransform;
    GameObject cursor;
    GameObject HTPScreen;
    GameObject CreditsScreen;
    GameObject OptionsScreen;

    /// <summary>
    /// Kept so GoToSlide can stop a camera flight still in progress before starting the next one.
    /// </summary>
    IEnumerator cameraMove;
    IEnumerator cameraLook;
    /// <summary>
    /// One handle for both cursors, so moving the options cursor also stops a main cursor tween
    /// that is still running.
    /// </summary>
    IEnumerator cursorIE;
    /// <summary>
    /// One coroutine handle per button, reused by its enter and exit methods, so the exit can stop
    /// the slide out before starting the slide back.
    /// </summary>
    IEnumerator startIE;
    /// <summary>
    /// Latches one stick or axis push so that holding it moves one step. It is cleared only when
    /// the axis reads exactly zero again, and it is shared by every menu state.
    /// </summary>
    bool tflag = false;
    IEnumerator htpIE;
    IEnumerator optionsIE;
    IEnumerator quitIE;
	/// <summary>
	/// Named "Confirm" once created so OnNo can find and destroy it by name.
	/// </summary>
	GameObject confirm;

    /// <summary>
    /// Built on every entry to OptionsScreen, so the Credits, Return and AudioToggle states need
    /// that screen to be entered first.
    /// </summary>
    List<GameObject> optionsButtons;
    List<Vector3> optionsOriginalPositions;
    GameObject optionsCursor;

    IEnumerator creditsIE;
    IEnumerator returnIE;
    IEnumerator audioIE;

    /// <summary>
    /// Finds the scene objects, records button rest positions, selects Start and points the camera
    /// at this menu.
    /// </summary>
    void Start() 
    {
        cursor = GameObject.Find("Main/Cursor");
        HTPScreen = GameObject.Find("HowToPlayScreen");
        CreditsScreen = GameObject.Find("CreditsScreen");
        OptionsScreen = GameObject.Find("OptionsScreen");
        cameraTransform = Camera.main.transform;
        buttons = new List<GameObject>();
        originalPositions = new List<Vector3>();
        ButtonStates state = ButtonStates.Start;
        // Finds each button by its enum name, so the objects must be called "Start", "HowToPlay",
        // "Options" and "Quit"; adding them in enum order keeps index (int)state valid.
        while(state != ButtonStates.ButtonCount)
        {
            buttons.Add(GameObject.Find(state.ToString()));
            state++;
        }        
        foreach(var go in buttons)
        {
            Transform t = go.transform;
            originalPositions.Add(t.position);
        }
        currentState = ButtonStates.Start;
        GoToSlide(gameObject);
    }

    /// <summary>
    /// Static, so the audio setting outlives this menu object; it defaults to on and sets the label
    /// shown when the options screen opens.
    /// </summary>
    public static bool audio = true;

    /// <summary>
    /// Plays this object's AudioSource as a click and returns a 0.5 s tween pushing the button 6
    /// units along its own right axis; with a rest point (0,0,0) and right (1,0,0) the button ends
    /// at (6,0,0).
    /// </summary>
    IEnumerator StartButtonMovement(Transform button, ButtonStates state)
    {
        AudioSource click = GetComponent<AudioSource>();
        click.Play();
        Vector3 origin = originalPositions[(int)state];
        Vector3 grow = origin + button.right.normalized * 6;
        return Routine.MoveObject(button, origin, grow, 0.5f, Ease.EaseOutCubic);
    }

    /// <summary>
    /// Returns a 0.3 s tween from the pushed-out point back to rest; it always starts from that
    /// point, whatever position the button holds at the time.
    /// </summary>
    IEnumerator EndButtonMovement(Transform button, ButtonStates state)
    {
        Vector3 origin = originalPositions[(int)state];
        Vector3 grow = origin + button.right.normalized * 6;
        return Routine.MoveObject(button, grow, origin, 0.3f, Ease.EaseOutCubic);
    }

    /// <summary>
    /// Same as the main overload, but reads rest positions from the options list.
    /// </summary>
    IEnumerator StartButtonMovement(Transform button, OptionsSubStates state)
    {
        AudioSource click = GetComponent<AudioSource>();
        click.Play();
        Vector3 origin = optionsOriginalPositions[(int)state];
        Vector3 grow = origin + button.right.normalized * 6;
        return Routine.MoveObject(button, origin, grow, 0.5f, Ease.EaseOutCubic);
    }
    IEnumerator EndButtonMovement(Transform button, OptionsSubStates state)
    {
        Vector3 origin = optionsOriginalPositions[(int)state];
        Vector3 grow = origin + button.right.normalized * 6;
        return Routine.MoveObject(button, grow, origin, 0.3f, Ease.EaseOutCubic);
    }

    /// <summary>
    /// Moves the cursor to the left edge of the button's rest position: width is collider width
    /// times world scale, and the cursor sits half of it back along the button's right axis. A
    /// collider 4 wide at scale 0.5 gives width 2, so the cursor lands 1 unit left of the button's
    /// centre.
    /// </summary>
    void PositionCursor(Transform button, ButtonStates state)
    {
        BoxCollider box = button.GetComponent<BoxCollider>();
        float width = box.size.x * button.lossyScale.x;
        Transform t = buttons[(int)state].transform;
        Vector3 startPos = originalPositions[(int)state] - t.right * width / 2;
        if(cursorIE != null)
        {
            StopCoroutine(cursorIE);
        }
        cursorIE = Routine.MoveObject(cursor.transform, startPos, 0.3f, Ease.EaseOutCubic);
        StartCoroutine(cursorIE);
    }

    void PositionCursor(Transform button, OptionsSubStates state)
    {
        BoxCollider box = button.GetComponent<BoxCollider>();
        float width = box.size.x * button.lossyScale.x;
        Transform t = optionsButtons[(int)state].transform;
        Vector3 startPos = optionsOriginalPositions[(int)state] - t.right * width / 2;
        if (cursorIE != null)
        {
            StopCoroutine(cursorIE);
        }
        cursorIE = Routine.MoveObject(optionsCursor.transform, startPos, 0.3f, Ease.EaseOutCubic);
        StartCoroutine(cursorIE);
    }
 
    /// <summary>
    /// Flies the camera over 2 s to a point 100 units behind the slide along its forward axis,
    /// while turning it to face that same direction.
    /// </summary>
    void GoToSlide(GameObject slide)
    {
        Vector3 position = slide.transform.position;
        position -= slide.transform.forward * 100;
        // Stopping both earlier tweens keeps two flights from fighting over the camera when
        // screens change quickly.
        if (cameraMove != null)
        {
            StopCoroutine(cameraMove);
        }
        if (cameraLook != null)
        {
            StopCoroutine(cameraLook);
        }
        cameraMove = Routine.MoveObject(cameraTransform, position, 2, Ease.EaseOutCubic);
        cameraLook = Routine.LookAtObject(cameraTransform, slide.transform.forward, 2, Ease.EaseOut);
        StartCoroutine(cameraMove);
        StartCoroutine(cameraLook);
    }

    /// <summary>
    /// Stops any return slide still running for this button, snaps the cursor to it and slides it
    /// out; the other button enter methods follow the same steps.
    /// </summary>
    IEnumerator Start_EnterState()
    {
        if(startIE != null)
        {
            StopCoroutine(startIE);
        }
        ButtonStates state = ButtonStates.Start;
        Transform buttonTransform = buttons[(int)state].transform;
        PositionCursor(buttonTransform, state);
        startIE = StartButtonMovement(buttonTransform, state);
        yield return StartCoroutine(startIE);
    }
    /// <summary>
    /// Stops the slide out first, so both tweens never drive the button at once.
    /// </summary>
    IEnumerator Start_ExitState()
    {
        StopCoroutine(startIE);
        ButtonStates state = ButtonStates.Start;
        Transform buttonTransform = buttons[(int)state].transform;
        startIE = EndButtonMovement(buttonTransform, state);
        yield return StartCoroutine(startIE);
    }
    /// <summary>
    /// Next and Previous wrap round the four buttons: Start, HowToPlay, Options, Quit and back to
    /// Start.
    /// </summary>
    void Start_Update()
    {
        if(Input.GetButtonDown("Next"))
        {
            currentState = ButtonStates.HowToPlay;
        }
        if(Input.GetButtonDown("Previous"))
        {
            currentState = ButtonStates.Quit;
        }
        if(Input.GetButtonDown("Continue"))
        {
            // Cleared before the fade, so PauseGame does not skip the pause key in the loaded
            // level.
            PauseGame.camFade = false;
            // Fades to black with arguments 3 and 0, then loads the "Prototype" level from the
            // callback once the fade finishes.
            CameraFade.StartAlphaFade(Color.black, false, 3, 0, () => { 
                Application.LoadLevel ("Prototype"); 
            });
        }

        // The "Next" axis does the same as the buttons: positive moves forward, negative moves
        // back, and tflag limits one push to one step.
        if (Input.GetAxis("Next") > 0 && !tflag)
        {
            currentState = ButtonStates.HowToPlay;
            tflag = true;
        }
        else if (Input.GetAxis("Next") < 0 && !tflag)
        {
            currentState = ButtonStates.Quit;
            tflag = true;
        }
        else if (Input.GetAxis("Next") == 0)
        {
            tflag = false;
        }
    }
    IEnumerator HowToPlay_EnterState()
    {
        if(htpIE != null)
        {
            StopCoroutine(htpIE);
        }
        ButtonStates state = ButtonStates.HowToPlay;
        Transform buttonTransform = buttons[(int)state].transform;
        PositionCursor(buttonTransform, state);
        htpIE = StartButtonMovement(buttonTransform, state);
        yield return StartCoroutine(htpIE);
    }
    IEnumerator HowToPlay_ExitState()
    {
        StopCoroutine(htpIE);
        ButtonStates state = ButtonStates.HowToPlay;
        Transform buttonTransform = buttons[(int)state].transform;
        htpIE = EndButtonMovement(buttonTransform, state);
        yield return StartCoroutine(htpIE);
    }
    void HowToPlay_Update()
    {
        if (Input.GetButtonDown("Next"))
        {
            currentState = ButtonStates.Options;
        }
        if (Input.GetButtonDown("Previous"))
        {
            currentState = ButtonStates.Start;
        }
        if (Input.GetButtonDown("Continue"))
        {
            // Enters the full screen state; HowToPlayScreen_EnterState moves the camera there.
            currentState = ButtonStates.HowToPlayScreen;
        }

        if (Input.GetAxis("Next") > 0 && !tflag)
        {
            currentState = ButtonStates.Options;
            tflag = true;
        }
        else if (Input.GetAxis("Next") < 0 && !tflag)
        {
            currentState = ButtonStates.Start;
            tflag = true;
        }
        else if (Input.GetAxis("Next") == 0)
        {
            tflag = false;
        }
    }
    IEnumerator Options_EnterState()
    {
        if (optionsIE != null)
        {
            StopCoroutine(optionsIE);
        }
        ButtonStates state = ButtonStates.Options;
        Transform buttonTransform = buttons[(int)state].transform;
        PositionCursor(buttonTransform, state);
        optionsIE = StartButtonMovement(buttonTransform, state);
        yield return StartCoroutine(optionsIE);
    }
    IEnumerator Options_ExitState()
    {
        StopCoroutine(optionsIE);
        ButtonStates state = ButtonStates.Options;
        Transform buttonTransform = buttons[(int)state].transform;
        optionsIE = EndButtonMovement(buttonTransform, state);
        yield return StartCoroutine(optionsIE);
    }
    void Options_Update()
    {
        if (Input.GetButtonDown("Next"))
        {
            currentState = ButtonStates.Quit;
        }
        if (Input.GetButtonDown("Previous"))
        {
            currentState = ButtonStates.HowToPlay;
        }
        if (Input.GetButtonDown("Continue"))
        {
            // Opens the options group; OptionsScreen_EnterState then builds the options button
            // lists.
            EnterSubState(OptionsSubStates.OptionsScreen);
        }

        if (Input.GetAxis("Next") > 0 && !tflag)
        {
            currentState = ButtonStates.Quit;
            tflag = true;
        }
        else if (Input.GetAxis("Next") < 0 && !tflag)
        {
            currentState = ButtonStates.HowToPlay;
            tflag = true;
        }
        else if (Input.GetAxis("Next") == 0)
        {
            tflag = false;
        }
    }
	/// <summary>
	/// Static so it can be handed to the Confirmation component as a callback with no menu
	/// instance.
	/// </summary>
	public static void OnYes()
	{
        Application.Quit();
	}

	/// <summary>
	/// Undoes Quit_Update's hiding for the object named "Main": it shows its renderers again, sets
	/// its layer to 14, selects Quit again, and destroys the dialog and the object named
	/// "ConfirmCam".
	/// </summary>
	public static void OnNo()
	{
		var g = GameObject.Find ("Main");
        g.layer = 14;
		g.GetComponent<MeshRenderer>().enabled = true;
		g.GetComponent<MenuLogic>().currentState = ButtonStates.Quit;
		// GetComponentsInChildren includes the object itself, and every transform under it needs a
		// MeshRenderer, or the assignment fails on a null component.
		foreach(var tr in g.GetComponentsInChildren<Transform>())
		{
			tr.gameObject.GetComponent<MeshRenderer>().enabled = true;
		}
		GameObject.Destroy (GameObject.Find ("ConfirmCam"));
		GameObject.Destroy (GameObject.Find ("Confirm"));
	}

    IEnumerator Quit_EnterState()
    {
        if(quitIE != null)
        {
            StopCoroutine(quitIE);
        }
        ButtonStates state = ButtonStates.Quit;
        Transform buttonTransform = buttons[(int)state].transform;
        PositionCursor(buttonTransform, state);
        quitIE = StartButtonMovement(buttonTransform, state);
        yield return StartCoroutine(quitIE);
    }
    IEnumerator Quit_ExitState()
    {
        StopCoroutine(quitIE);
        ButtonStates state = ButtonStates.Quit;
        Transform buttonTransform = buttons[(int)state].transform;
        quitIE = EndButtonMovement(buttonTransform, state);
        yield return StartCoroutine(quitIE);
    }
    /// <summary>
    /// Continue opens the confirmation dialog instead of quitting at once.
    /// </summary>
    void Quit_Update()
    {
        if (Input.GetButtonDown("Next"))
        {
            currentState = ButtonStates.Start;
        }
        if (Input.GetButtonDown("Previous"))
        {
            currentState = ButtonStates.Options;
        }
        if (Input.GetButtonDown("Continue"))
        {
            // Spawns the dialog where the menu stands and wires its answers to the static
            // handlers.
            confirm = (GameObject)Instantiate(confirmation, this.transform.position, this.transform.rotation);
			confirm.GetComponent<Confirmation>().OnNo = OnNo;
			confirm.GetComponent<Confirmation>().OnYes = OnYes;
			confirm.name = "Confirm";
			// Hides this object and every child so only the dialog shows; OnNo turns them back on.
			GetComponent<MeshRenderer>().enabled = false;
			foreach(var tr in GetComponentsInChildren<Transform>())
			{
				tr.gameObject.GetComponent<MeshRenderer>().enabled = false;
			}
			// Confirm has no button, so leaving Quit runs its exit and slides the Quit button back
			// in.
			currentState = ButtonStates.Confirm;
        }

        if (Input.GetAxis("Next") > 0 && !tflag)
        {
            currentState = ButtonStates.Start;
            tflag = true;
        }
        else if (Input.GetAxis("Next") < 0 && !tflag)
        {
            currentState = ButtonStates.Options;
            tflag = true;
        }
        else if (Input.GetAxis("Next") == 0)
        {
            tflag = false;
        }
    }

    /// <summary>
    /// Moves the camera to the how to play screen; yield return null only makes this an iterator.
    /// </summary>
    IEnumerator HowToPlayScreen_EnterState()
    {
        GoToSlide(HTPScreen);
        yield return null;
    }

    /// <summary>
    /// Continue and Cancel both fly back to the menu and select HowToPlay again.
    /// </summary>
    void HowToPlayScreen_Update()
    {
        if (Input.GetButtonDown("Continue"))
        {
            GoToSlide(gameObject);
            currentState = ButtonStates.HowToPlay;
        }
        if (Input.GetButtonDown("Cancel"))
        {
            GoToSlide(gameObject);
            currentState = ButtonStates.HowToPlay;
        }
    }

    /// <summary>
    /// Finds the options buttons and cursor, sets the audio label and flies to the options screen,
    /// then selects AudioToggle as the first button.
    /// </summary>
    IEnumerator OptionsScreen_EnterState()
    {
        optionsCursor = GameObject.Find("OptionsScreen/Cursor");
        optionsButtons = new List<GameObject>();
        optionsOriginalPositions = new List<Vector3>();
        OptionsSubStates state = OptionsSubStates.Credits;
        // Finds the objects "Credits", "Return" and "AudioToggle" under those exact names, in enum
        // order so (int)state indexes them.
        while (state != OptionsSubStates.ButtonCount)
        {
            optionsButtons.Add(GameObject.Find(state.ToString()));
            state++;
        }
        foreach (var go in optionsButtons)
        {
            Transform t = go.transform;
            optionsOriginalPositions.Add(t.position);
        }
        // The label is set from the static flag, so it is correct even when audio was changed in
        // an earlier menu.
        optionsButtons[(int)OptionsSubStates.AudioToggle].GetComponent<TextMesh>().text = audio ? "Audio: On" : "Audio: Off";
        GoToSlide(OptionsScreen);
        currentState = OptionsSubStates.AudioToggle;
        yield return null;
    }

    IEnumerator Credits_EnterState()
    {
        if (creditsIE != null)
        {
            StopCoroutine(creditsIE);
        }
        OptionsSubStates state = OptionsSubStates.Credits;
        Transform buttonTransform = optionsButtons[(int)state].transform;
        PositionCursor(buttonTransform, state);
        creditsIE = StartButtonMovement(buttonTransform, state);
        yield return StartCoroutine(creditsIE);
    }
    IEnumerator Credits_ExitState()
    {
        StopCoroutine(creditsIE);
        OptionsSubStates state = OptionsSubStates.Credits;
        Transform buttonTransform = optionsButtons[(int)state].transform;
        creditsIE = EndButtonMovement(buttonTransform, state);
        yield return StartCoroutine(creditsIE);
    }
    /// <summary>
    /// Next and Previous wrap round Credits, Return and AudioToggle; Cancel here leaves the options
    /// group like Return does.
    /// </summary>
    void Credits_Update()
    {
        if (Input.GetButtonDown("Next"))
        {
            currentState = OptionsSubStates.Return;
        }
        if (Input.GetButtonDown("Previous"))
        {
            currentState = OptionsSubStates.AudioToggle;
        }
        if (Input.GetButtonDown("Continue"))
        {
            // The credits screen has no button, so this state only needs an Update to come back.
            GoToSlide(CreditsScreen);
            currentState = OptionsSubStates.CreditsScreen;
        }
        if (Input.GetButtonDown("Cancel"))
        {
            GoToSlide(gameObject);
            ExitSubState();
        }

        if (Input.GetAxis("Next") > 0 && !tflag)
        {
            currentState = OptionsSubStates.Return;
            tflag = true;
        }
        else if (Input.GetAxis("Next") < 0 && !tflag)
        {
            currentState = OptionsSubStates.AudioToggle;
            tflag = true;
        }
        else if (Input.GetAxis("Next") == 0)
        {
            tflag = false;
        }
    }

    /// <summary>
    /// Continue and Cancel both fly back to the options screen and select Credits again.
    /// </summary>
    void CreditsScreen_Update()
    {
        if (Input.GetButtonDown("Continue"))
        {
            GoToSlide(OptionsScreen);
            currentState = OptionsSubStates.Credits;
        }
        if (Input.GetButtonDown("Cancel"))
        {
            GoToSlide(OptionsScreen);
            currentState = OptionsSubStates.Credits;
        }
    }

    IEnumerator Return_EnterState()
    {
        if (returnIE != null)
        {
            StopCoroutine(returnIE);
        }
        OptionsSubStates state = OptionsSubStates.Return;
        Transform buttonTransform = optionsButtons[(int)state].transform;
        PositionCursor(buttonTransform, state);
        returnIE = StartButtonMovement(buttonTransform, state);
        yield return StartCoroutine(returnIE);
    }
    IEnumerator Return_ExitState()
    {
        StopCoroutine(returnIE);
        OptionsSubStates state = OptionsSubStates.Return;
        Transform buttonTransform = optionsButtons[(int)state].transform;
        returnIE = EndButtonMovement(buttonTransform, state);
        yield return StartCoroutine(returnIE);
    }
    void Return_Update()
    {
        if (Input.GetButtonDown("Next"))
        {
            currentState = OptionsSubStates.AudioToggle;
        }
        if (Input.GetButtonDown("Previous"))
        {
            currentState = OptionsSubStates.Credits;
        }
        // Flies back to the menu slide before leaving the group, which is what the Continue and
        // Cancel branches of Return and Cancel in the other option states share.
        if (Input.GetButtonDown("Continue"))
        {
            GoToSlide(gameObject);
            ExitSubState();
        }
        if (Input.GetButtonDown("Cancel"))
        {
            GoToSlide(gameObject);
            ExitSubState();
        }

        if (Input.GetAxis("Next") > 0 && !tflag)
        {
            currentState = OptionsSubStates.AudioToggle;
            tflag = true;
        }
        else if (Input.GetAxis("Next") < 0 && !tflag)
        {
            currentState = OptionsSubStates.Credits;
            tflag = true;
        }
        else if (Input.GetAxis("Next") == 0)
        {
            tflag = false;
        }
    }
    IEnumerator AudioToggle_EnterState()
    {
        if (audioIE != null)
        {
            StopCoroutine(audioIE);
        }
        OptionsSubStates state = OptionsSubStates.AudioToggle;
        Transform buttonTransform = optionsButtons[(int)state].transform;
        PositionCursor(buttonTransform, state);
        audioIE = StartButtonMovement(buttonTransform, state);
        yield return StartCoroutine(audioIE);
    }
    IEnumerator AudioToggle_ExitState()
    {
        StopCoroutine(audioIE);
        OptionsSubStates state = OptionsSubStates.AudioToggle;
        Transform buttonTransform = optionsButtons[(int)state].transform;
        audioIE = EndButtonMovement(buttonTransform, state);
        yield return StartCoroutine(audioIE);
    }
    void AudioToggle_Update()
    {
        if (Input.GetButtonDown("Next"))
        {
            currentState = OptionsSubStates.Credits;
        }
        if (Input.GetButtonDown("Previous"))
        {
            currentState = OptionsSubStates.Return;
        }
        if (Input.GetButtonDown("Cancel"))
        {
            GoToSlide(gameObject);
            ExitSubState();
        }
        // Flips the static flag and the global listener volume together, so the label, the sound
        // and the next options screen agree.
        if (Input.GetButtonDown("Continue"))
        {
            TextMesh audioText = optionsButtons[(int)OptionsSubStates.AudioToggle].GetComponent<TextMesh>();

            if (!audio)
            {
                audioText.text = "Audio: On";
                // AudioListener.volume scales all sound in the game, so 0 mutes everything and 1
                // restores full volume.
                AudioListener.volume = 1;
                audio = true;
            }
            else
            {
                audioText.text = "Audio: Off";
                AudioListener.volume = 0;
                audio = false;
            }
        }

        if (Input.GetAxis("Next") > 0 && !tflag)
        {
            currentState = OptionsSubStates.Credits;
            tflag = true;
        }
        else if (Input.GetAxis("Next") < 0 && !tflag)
        {
            currentState = OptionsSubStates.Return;
            tflag = true;
        }
        else if (Input.GetAxis("Next") == 0)
        {
            tflag = false;
        }
    }
}
