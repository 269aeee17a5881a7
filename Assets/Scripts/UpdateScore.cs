using UnityEngine;

public class UpdateScore : MonoBehaviour {

    private float timeSinceUpdate = 0; // in seconds
    public float updateInterval;

    // Update is called once per frame
    void Update()
    {
        //get time passsed since last score update in seconds
        timeSinceUpdate += Time.deltaTime;
        // update score. score algorithm based on distance over time.
        if (timeSinceUpdate > updateInterval)
        {
            float playerVelocity = GetComponent<Rigidbody>().velocity.magnitude;
            // Adds distance, which is speed times elapsed time. For example, 0.5 s at 40 units per
            // second adds 20.
            GetComponent<DisplayScore>().AddScore(timeSinceUpdate * playerVelocity);
            timeSinceUpdate = 0;
        }
    }
}
