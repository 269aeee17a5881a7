/*
 * Sets the game clock back to normal speed when this object starts.
 */
using UnityEngine;

public class setdt : MonoBehaviour
{
	void Start ()
	{
		Time.timeScale = 1;
	}

	void Update ()
	{
	                
	}
}
