// Stand-in for the LightningBolt effect: it holds its target and time; the bolt itself is drawing
// and is not rebuilt.
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
	public Transform target;
	public float time;
}
