using UnityEngine;

public class PlayerHealth : MonoBehaviour {
	
	public int healthMin;
	
	// Use this for initialization
	void Start () {
		// The minimum block count is twice maxBlockRadius.
		healthMin = (GetComponent<Voxelize>().maxBlockRadius * 2);
	}
	
	// Update is called once per frame
	void Update () {
		// when below minimum blockcount or too deep, explode. 
		
		Voxelize voxelizer = GetComponent<Voxelize>();
		// Death comes at or below the minimum block count, or once the ball falls to y -5.
		if (voxelizer.blockDictionary.Count <= healthMin || transform.position.y <= -5f)
		{
			// The DeathCamera doubles as a flag, so death is handled only once.
			if (Camera.main.GetComponent<DeathCamera>())
				return;
			
			DeathCamera deathCam = Camera.main.gameObject.AddComponent<DeathCamera>();
			deathCam.target = this.gameObject;
			// A kinematic body makes PlayerMovement stop steering.
			GetComponent<Rigidbody>().isKinematic = true;
			voxelizer.Explode();
		}
	}
}
