/*
 * Takes over the camera: it removes CameraFollow, slows time, enlarges the score text and orbits
 * the target. When the timer runs out or the Continue button is pressed, it reloads the level and
 * restores CameraFollow.
 */
using UnityEngine;

public class DeathCamera : MonoBehaviour {
	
	public GameObject target;
	public float timeRemaining = 5.0f;
	private GUIText scoreText;
	
	// Use this for initialization
	void Start () {
		Destroy(GetComponent<CameraFollow>());
		Time.timeScale = 0.03f;
		
		scoreText = GameObject.Find("ScoreText").GetComponent<GUIText>();
		
		SetScoreText();
	}
	
	// Update is called once per frame
	void Update () {
		
        if(Input.GetButtonDown("Continue"))
        {
            timeRemaining = 0;
        }

        timeRemaining -= Time.deltaTime;
		
		// Growing by 3% per frame from 0.03, the time scale passes 1 after about 119 frames.
		if(Time.timeScale < 1.0f)
			Time.timeScale *= 1.03f;
		
		if(timeRemaining <= 0.0f)
		{
			Application.LoadLevel(Application.loadedLevel);
			gameObject.AddComponent<CameraFollow>();

			GetComponent<CameraFollow>().target = target;

			Time.timeScale = 1;
			Destroy(this);
		}
		else
		{
			transform.RotateAround(target.transform.position, Vector3.up, 100 * Time.deltaTime);
		}
	}
	
	void SetScoreText()
	{
		Vector3 pos = new Vector3(0.4f, 0.6f, 0);
		scoreText.transform.position = pos;
		scoreText.fontSize = 50;
	}
}
