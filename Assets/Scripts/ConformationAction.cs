using UnityEngine;

public class ConformationAction : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// GameObject.Find sees only active objects, so the panel must start active.
		GameObject ConformationPanel = GameObject.Find ("Conformation");
		NGUITools.SetActive (ConformationPanel, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
