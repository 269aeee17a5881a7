/*
 * Adds score from AddScore calls and shows the score and high score on a GUIText. After every 2500
 * added points it moves TrackGenerator to the next track set. The static score, high score and
 * high-score position outlive this instance and are read by other scripts.
 */
using UnityEngine;

public class DisplayScore : MonoBehaviour {

    public static float scoreValue = 0;
    public GUIText scoreText;
    public static float highScore = 0;
    private float difficultymod;
    public static Vector3 hPosition = Vector3.zero;
    int updateRate = 2500;
    int currentTrack = 1;
	// Use this for initialization
	void Start () {
        difficultymod = 1;
        scoreValue = 0;
        string scoreStr = "Score: " + 0;
        scoreText.text = scoreStr;
	}

    //update score based on distance traveled
    public void AddScore(float value)
    {
        scoreValue += value;

        difficultymod += value;
        // difficultymod restarts at 1, so each track switch comes after another 2499 added points;
        // the first switch calls SetTracks("D2").
        if ((int)difficultymod >= updateRate)
        {
            currentTrack++;
            TrackGenerator.SetTracks("D" + currentTrack);
            difficultymod = 1;
        }
        UpdateScore();
    }
    void UpdateScore()
    {
        if (scoreValue > highScore)
        {
            // Only the first high score ever set, when highScore is still 0, flags
            // highScoreDisplayed.
            if (highScore == 0)
                TrackGenerator.highScoreDisplayed = true;
            highScore = scoreValue;
            TrackGenerator.showHighScoreLine = true;
            hPosition = transform.position;
        }
        string scoreStr = "Score: " + (int)scoreValue + "\nHighScore: " + (int)highScore;
        scoreText.text = scoreStr;
    }
	// Update is called once per frame
	void Update () {
	
	}
}
