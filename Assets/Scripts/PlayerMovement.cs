/*
 * Steers a rolling ball together with a companion RealRotation rigidbody that carries the true
 * heading. Update pushes both bodies forward up to a speed cap and turns steering into a held-turn
 * value that builds and drains. Movement rotates both bodies' velocity and spin about world up,
 * copies the companion's rotation onto the ball and tilts it. Update also keeps a short position
 * trail that Trail sends to its shader.
 */
using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour {
    public float VelocityCap;
    public static int trailBlockCount = 25;
	public static int trailLength = 8;
	public System.Collections.Generic.Queue<Vector3>[] lowestBlocks;

    private float angle = 90;
    public GameObject RealRotation;

    Rigidbody body;
    Rigidbody realRotBody;

    float rotTime = 0;
    float stabilizeFrequency = 1f;
    Quaternion correctRotation = Quaternion.identity;
    float stabilizeTime = 2;

    private float targetRotationAngle;

    float leanDir = 0;
    float currentTurnAngle = 0;

    public System.Collections.Generic.List<Vector3> positions = new System.Collections.Generic.List<Vector3>();
    /// <summary>
    /// Signed held-turn amount, clamped to [-1, 1]; htTime is how fast holding fills it per second
    /// at full axis, and htGravity is how fast it drains per second.
    /// </summary>
    float buttonTime = 0;
    float htTime = 1.5f;
    float htGravity = 5;

    private float timePassed = 0;

    private bool b = false;
    bool s = false;

    bool move = false;

    int posIndex = 1;
    public Vector3 forward;

    int removeCount = 0;

    // Use this for initialization
    void Start()
    {
        buttonTime = 0;
        lowestBlocks = new System.Collections.Generic.Queue<Vector3>[trailBlockCount];
        for (int i = 0; i < trailBlockCount; i++)
        {
            lowestBlocks[i] = new System.Collections.Generic.Queue<Vector3>();
        }

        positions.Add(Vector3.zero);
        currentTurnAngle = 0;
        leanDir = 0;

        body = GetComponent<Rigidbody>();
        realRotBody = RealRotation.GetComponent<Rigidbody>();
        GetComponent<Rigidbody>().maxAngularVelocity = VelocityCap * 1.5f;
        GetComponent<Rigidbody>().velocity = Vector3.forward * 100;
        realRotBody.maxAngularVelocity = body.maxAngularVelocity;
        realRotBody.velocity = body.velocity;
    }

    //controls movement of the ball.
    void Update()
    {
		//no update during game pause
        if (Time.timeScale == 0)
        {
            return;
        }
		// keep the rotation body the same size as the ball.
        RealRotation.GetComponent<SphereCollider>().radius = GetComponent<SphereCollider>().radius;
		
		//if frozen, stand still
        if (GetComponent<Rigidbody>().isKinematic)
        {
			//don't move
            return;
        }
		
		//don't go faster than limit.
        if (GetComponent<Rigidbody>().velocity.magnitude < GetComponent<Rigidbody>().maxAngularVelocity)
        {
            GetComponent<Rigidbody>().AddForce(GetComponent<Rigidbody>().velocity.normalized * Time.deltaTime * 150.0f);
            realRotBody.AddForce(body.velocity.normalized * Time.deltaTime * 100.0f);
        }

        float axis = Input.GetAxis("HorizontalT");

		//holding technique: buttonTime builds up while a direction is held.
		//+ for right turns, - for left turns.
        if (Mathf.Abs(axis) > 0)
        {

            // Input against the stored sign first drains buttonTime by the gravity step, never
            // past zero, and then the new input is added: buttonTime 0.5, axis -1 and a 0.02 s
            // frame give 0.5 − 0.1 − 0.03 = 0.37.
            if (axis * buttonTime < 0)
            {
                //subtract gravity from oppsite direction
                float time = Mathf.Abs(buttonTime);
                if (time < Time.deltaTime * htGravity)
                {
                    time = 0;
                }
                else
                {
                    time -= Time.deltaTime * htGravity;
                }
                // Multiplying by buttonTime / |buttonTime| puts back the sign lost by taking the
                // absolute value.
                buttonTime = (time) * (buttonTime / Mathf.Abs(buttonTime));
            }
            buttonTime += Time.deltaTime * axis* htTime;
        }
        //gravity to sustain turn direction context. 
        else if (Mathf.Abs(buttonTime) > 0)
        {
            float time = Mathf.Abs(buttonTime);
            if (time < Time.deltaTime * htGravity)
            {
                time = 0;
            }
            else
            {
                time -= Time.deltaTime * htGravity;
            }
            buttonTime = (time) * (buttonTime / Mathf.Abs(buttonTime));
        }

		//if x should move, move based on axis
        if (Mathf.Abs(buttonTime) > 0)
        {
			//clamp functions
            buttonTime = Mathf.Clamp(buttonTime, -1, 1);
            // The deltaTime scaling here is undone inside Movement, which divides by it again to
            // get the per-frame turn value.
            Movement((buttonTime) * Time.deltaTime);
        }
		//else, use the plain horizontal axis
        else
        {
            Movement(Input.GetAxis("Horizontal") * Time.deltaTime);
        }
        
        rotTime += Time.deltaTime;

        positions.Add(transform.position);
		//keep only the latest positions
		if (positions.Count > 15)
        {
            // The removal point moves forward one slot every third removal and wraps from 15 back
            // to 1, so the list stays at 15 while older samples are thinned. The first removal
            // takes index 0, the next three take index 1, and then index 2 is used.
            positions.RemoveAt(posIndex - 1);
			
            if (removeCount % 3 == 0)
                posIndex++;
				
			//removeCount % 3 before incrementation
            removeCount++;
            if (posIndex >= 15)
            {
                posIndex = 1;
            }
        }
    }
	
	//rotate a vector around the up axis
    Vector3 RotateVec(float angle, Vector3 vec)
    {
        return (Quaternion.AngleAxis(angle, Vector3.up) * vec);
    }
	//movement function
    void Movement(float horizontal)
    {
		//no moving during paused. 
        if (Time.timeScale == 0)
        {
            return;
        }

        if (horizontal != 0)
        {
            leanDir += (horizontal / Time.deltaTime);
            leanDir = Mathf.Clamp(leanDir, -1, 1); 
            currentTurnAngle += (horizontal / Time.deltaTime);

            float mag = 1;

            currentTurnAngle = Mathf.Clamp(currentTurnAngle, -mag, mag);
            // The turn used this frame is the input value itself, in [-1, 1] for both held and
            // axis input.
            currentTurnAngle = (horizontal / Time.deltaTime);


            rotTime -= Time.deltaTime;
            if (Mathf.Abs(currentTurnAngle) == mag)
            {
                // At full turn rotTime is set to 0.5, which decides where the ease-back curve
                // starts once input stops.
                rotTime = 0.5f;
            }
        }
        else
        {
			//lerp towards 0, soft turning
            currentTurnAngle = Mathf.Lerp(currentTurnAngle, 0, Ease.EaseOutCubic(Mathf.Clamp01(rotTime / 0.9f)));
        }


		//yaw applied this frame
        float yawPos = currentTurnAngle * angle / 50;

        // Rotating velocity and angular velocity about world up changes heading but not speed; at
        // full turn each call turns by 90 / 50 = 1.8 degrees.
        realRotBody.velocity = RotateVec(yawPos, realRotBody.velocity);
        realRotBody.angularVelocity = RotateVec(yawPos, realRotBody.angularVelocity);

        Quaternion realQ = (Quaternion.AngleAxis(yawPos, Vector3.up) * realRotBody.rotation);
        realRotBody.MoveRotation(realQ);
        forward = realRotBody.velocity.normalized;

        GetComponent<Rigidbody>().velocity = RotateVec(yawPos, GetComponent<Rigidbody>().velocity);
        GetComponent<Rigidbody>().angularVelocity = RotateVec(yawPos, GetComponent<Rigidbody>().angularVelocity);

        GetComponent<Rigidbody>().MoveRotation(realQ);

		//pull the ball towards the direction it's moving towards (apply quaternion rotation in the nonexistent pitch coordinate)
		
        float angularVel = body.velocity.magnitude * Time.deltaTime / yawPos;
        // Speed cancels out, so pitch is atan(yawPos / (deltaTime · 200)) in degrees: yawPos 1.8
        // and a 0.02 s frame give atan(0.45) ≈ 24°, and a left turn gives the opposite sign.
        float pitch = Mathf.Atan(body.velocity.magnitude / (angularVel * 200));
        pitch *= 180 / Mathf.PI;

        // The tilt is applied about the direction of travel, on top of the rotation just copied
        // from the companion.
        body.MoveRotation(Quaternion.AngleAxis(-pitch, body.velocity.normalized) * body.rotation);
    }

    void Stabilize()
    {
        // Blends the ball's rotation toward the companion's, reaching it fully once rotTime
        // reaches stabilizeTime.
        body.MoveRotation(Quaternion.Lerp(body.rotation, realRotBody.rotation, Mathf.Clamp01(rotTime / stabilizeTime)));
    }
}
