using UnityEngine;

public class NewHighScore : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        //if paused, invisible
        if (Time.timeScale == 0)
        {
            GetComponent<MeshRenderer>().enabled = false;
        }
	
        else
        {
            GetComponent<MeshRenderer>().enabled = true;
        }
    }

    void OnTriggerEnter(Collider collisionInfo)
    {
		//the player breaks the high score marker on contact
        if (collisionInfo.tag == "Player")
        {
            // ObstacleInfo explodes and destroys the marker on its next Update, so the marker also
            // needs that component.
            GetComponent<ObstacleInfo>().health = 0;
        }
    }
}
