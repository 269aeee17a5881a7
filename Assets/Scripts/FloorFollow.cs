using UnityEngine;

public class FloorFollow : MonoBehaviour {

    public GameObject ObjectToFollow;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 followPos = ObjectToFollow.transform.position;
        // Follows the target's horizontal position only, while the height stays fixed at -1.4.
        followPos.y = -1.4f;

        transform.position = followPos;
	}
}
