using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Voxelize : MonoBehaviour
{

	//inspector variables
	public AudioClip explosionSound;
	public GameObject baseObject;
	public float radius;

	public int maxBlockRadius;

	//voxel position tracking
	public Dictionary<Vector3, GameObject> blockDictionary;

	/// <summary>
	/// Keyed by the float magnitude of an integer voxel offset, so each key is one spherical shell.
	/// The inner bool is true when that voxel is occupied. Lookups only work when the magnitude is
	/// recomputed from the same Vector3.
	/// </summary>
	public SortedDictionary<float, Dictionary<Vector3, bool>> VoxelPositions;
	/// <summary>
	/// Free-slot count per shell, sharing keys with VoxelPositions. Being sorted, it is walked from
	/// the innermost shell outward.
	/// </summary>
	public SortedDictionary<float, int> OpenPositions;
	int currentLevel;
	public bool exploded;

	bool BlockAtPosition (Vector3 position)
	{
		if (blockDictionary.ContainsKey (position)) {
			return true;
		} else {
			return false;
		}
	}
	
	bool AddBlockToDictionary (Vector3 position, GameObject block)
	{
		if (!BlockAtPosition (position)) {
			blockDictionary.Add (position, block);
			// The position must already be in VoxelPositions, or the indexers throw.
			VoxelPositions [position.magnitude] [position] = true;
			OpenPositions [position.magnitude]--;
			return true;
		}
		return false;
	}

	// Function to create an initial block in a position
	// inputs: 
	//		position - position to initialize a block
	//		baseBlock - A gameobject based on the base prefab, includes interaction properties
	GameObject CreateBlock (Vector3 position, GameObject baseBlock)
	{
		Vector3 voxelPosition = position;
		// The unscaled voxel offset is kept in voxelPosition for the dictionaries. Only the world
		// placement uses the prefab scale.
		position = Vector3.Scale (position, baseObject.transform.localScale);
		GameObject newBlock;
		
		// createds the block object
		newBlock = (GameObject)Instantiate (baseObject, transform.position, Quaternion.identity);
		newBlock.transform.position += position;
		newBlock.transform.parent = transform;
		
		AddBlockToDictionary (voxelPosition, newBlock);
		//update max block radius if necessecary
		if (position.x == 0) {
			maxBlockRadius++;
		}
		//set voxel position in script
		newBlock.GetComponent<BlockCollision> ().VoxelSpacePosition = voxelPosition;
		return newBlock;
	}
	// Function to create a block in a position
	// inputs: 
	//		position - position to initialize a block
	GameObject CreateBlock (Vector3 position)
	{
		Vector3 voxelPosition = position;
		position = Vector3.Scale (position, baseObject.transform.localScale);
		
		// createds the block object
		GameObject newBlock = (GameObject)Instantiate (baseObject);
		newBlock.transform.position = position + transform.position;
		newBlock.transform.parent = transform;
		
		AddBlockToDictionary (voxelPosition, newBlock);
		//update max block radius if necessecary
		if (position.x == 0) {
			maxBlockRadius++;
		}
		//set voxel position size 
		newBlock.GetComponent<BlockCollision> ().VoxelSpacePosition = voxelPosition;
		return newBlock;
	}


	//Sets radius of the collision sphere to the lowest level
	public void UpdateCollisionRadius ()
	{
		if (blockDictionary.Count == 0) {
			return;
		}


		// Walks the shells outward and stops at the first one with no occupied voxel. If every
		// shell holds a block, level ends on the largest shell.
		float level = -1;
		foreach (KeyValuePair<float,int> pair in OpenPositions) {
			level = pair.Key;
			bool levelHasBlock = false;
			foreach (KeyValuePair<Vector3, bool> voxels in VoxelPositions[level]) {
				if (voxels.Value) {
					levelHasBlock = true;
					break;
				}
			}
			if (!levelHasBlock) {
				break;
			}
		}

		// After Awake's 80 blocks, the first empty shell is √8 (2,2,0), so the radius is about
		// 2.83 × scale.
		GetComponent<SphereCollider> ().radius = (level) * (baseObject.transform.localScale.x);
	}

	//destroys all blocks with delayed "breaks" to simulate an explosion :D
	public void Explode ()
	{
		// Set before anything else, so that from here on ReleaseVoxelPosition and AddBlock return
		// without touching the dictionaries.
		exploded = true;

		foreach (KeyValuePair<Vector3, GameObject> block in blockDictionary) {
			GameObject currentBlock = block.Value;

			currentBlock.GetComponent<BlockCollision> ().radiusBlock = false;
			currentBlock.GetComponent<BlockCollision> ().DelayedBreak (0.01f);
		}
		
		
		//noise
		GameObject AudioObject = new GameObject ();
		AudioSource explosionAudio = AudioObject.AddComponent<AudioSource> ();
		AudioObject.transform.position = transform.position;
		explosionAudio.clip = explosionSound;
		explosionAudio.volume = 0.2f;
		explosionAudio.Play();
		DeathTimer deathTimerScript = AudioObject.AddComponent<DeathTimer>();
		deathTimerScript.timeRemaining = 3f;
		AudioObject.transform.position = gameObject.transform.position;

	}

	//Adds X levels and updates dictionary with coresponding new open positions
	void AddLevelsToVoxelPositions (int numberOfLevels)
	{
		//if no levels return
		if (numberOfLevels < 1) {
			return;
		}

		//A special stitch for origin stuff
		if (currentLevel == 0) {
			// The origin is seeded as occupied with zero open slots, so GetNextPosition never
			// hands it out and it has no entry in blockDictionary.
			OpenPositions.Add (0, 0);
			VoxelPositions.Add (0, new Dictionary<Vector3, bool> ());
			VoxelPositions [0].Add (new Vector3 (0, 0, 0), true);
			currentLevel++;
		}

		//add x number of levels to  voxel positions
		int levelsToAdd = currentLevel + numberOfLevels;
		// Pass i expands the shell one step out from the previous pass. Every voxel whose largest
		// coordinate is i-1 has a magnitude between i-1 and (i-1)·√3.
		for (int i = currentLevel; i < levelsToAdd; i++) {
			// Keys are copied out first because AddLevelHelper adds to VoxelPositions, which
			// cannot change while it is being enumerated.
			List<Vector3> lastkeys = new List<Vector3> ();
			//go through and find outer layers of voxel positions
			foreach (KeyValuePair<float,Dictionary<Vector3, bool>> pair in VoxelPositions) {
				if ((pair.Key <= ((i - 1) * Mathf.Sqrt (3)) && pair.Key >= ((i - 1)))) {
					foreach (KeyValuePair<Vector3, bool> voxels in VoxelPositions[pair.Key]) {
						lastkeys.Add (voxels.Key);
					}
				}
			}
			//go through outer layers and add new layers
			foreach (Vector3 item in lastkeys) {
				// Neighbours that already exist are skipped by AddLevelHelper, so the extra inner
				// points caught by the range add nothing.
				AddLevelHelper (item);
			}
		}

		//update current level
		currentLevel = levelsToAdd;
	}

	//Adds open positions to voxel position dictionary
	private void AddLevelHelper (Vector3 position)
	{
		// Visits all 27 cells of the 3×3×3 cube around position, the centre included. Each axis is
		// reset after its inner loop so the offsets don't accumulate.
		Vector3 currentPosition = position;
		Vector3 analyzePosition = currentPosition;
		//loop to get 3x3 grid
		for (int i = -1; i < 2; i++) {
			analyzePosition.x += i;
			for (int j = -1; j < 2; j++) {
				analyzePosition.y += j;
				for (int k = -1; k < 2; k++) {
					analyzePosition.z += k;
					float magnitude = analyzePosition.magnitude;
					//see if the position is already there
					//if not, add some place holders for that magnitude
					if (!VoxelPositions.ContainsKey (magnitude)) {
						VoxelPositions.Add (magnitude, new Dictionary<Vector3, bool> ());
					}
					if (!OpenPositions.ContainsKey (magnitude)) {
						OpenPositions.Add (magnitude, 0);
					}
					//add pair if it doesn't already exist
					if (!VoxelPositions [magnitude].ContainsKey (analyzePosition)) {
						VoxelPositions [magnitude].Add (analyzePosition, false);
						OpenPositions [magnitude]++;
					}
					analyzePosition.z = currentPosition.z;
				}
				analyzePosition.y = currentPosition.y;
			}
			analyzePosition.x = currentPosition.x;
		}
	}

	public Vector3 GetNextScaledVoxelPosition ()
	{
		// Only the x scale is used, so this assumes the prefab is scaled uniformly.
		return GetNextPosition () * (baseObject.transform.localScale.x);
	}

	public Vector3 GetNextScaledVoxelPosition (int count)
	{
		return GetNextPosition (count) * (baseObject.transform.localScale.x);
	}

	Vector3 GetNextPosition ()
	{
		//get smallest layer
		float magnitude = -1;
		// Picks the innermost shell with a free slot, then the first free voxel the inner
		// Dictionary enumerates.
		foreach (KeyValuePair<float, int> pair in OpenPositions) {
			if (pair.Value > 0) {
				magnitude = pair.Key;
				break;
			}
		}
		//if no small layer found return
		if (magnitude == -1) {
			Debug.LogError ("-1No open positions on voxel found.");
			return Vector3.zero;
		}
		foreach (KeyValuePair<Vector3, bool> vector3 in VoxelPositions[magnitude]) {
			if (vector3.Value == false) {
				return vector3.Key;
			}
		}
		Debug.LogError ("No open positions on voxel found.");
		return Vector3.zero;
	}

	Vector3 GetNextPosition (int nextCount)
	{
		//get smallest layer
		float magnitude = -1;
		int requestRemaining = nextCount;
		// Finds the shell holding the nextCount-th free slot, counting from 1. For example, with 6
		// free at magnitude 1 and 12 at 1.414, a count of 8 leaves 2 after the first shell. The
		// result is then the 2nd free voxel at 1.414.
		foreach (KeyValuePair<float, int> pair in OpenPositions) {
			if (pair.Value > 0) {
				requestRemaining -= pair.Value;
				if (requestRemaining <= 0) {
					magnitude = pair.Key;
					break;
				} else {
					nextCount -= pair.Value;
				}
				
			}
		}
		//if no small layer found return
		if (magnitude == -1) {
			Debug.LogError ("-1No open positions on voxel found.");
			return Vector3.zero;
		}
		foreach (KeyValuePair<Vector3, bool> vector3 in VoxelPositions[magnitude]) {
			if (vector3.Value == false) {
				nextCount--;
				if (nextCount <= 0) {
					return vector3.Key;
				}
			}
		}
		Debug.LogError ("No open positions on voxel found.");
		return Vector3.zero;
	}


	public void ReleaseVoxelPosition (Vector3 position)
	{
		//no position should be added or deleted after explode
		if (exploded) {
			return;
		}
		
		// The position must exist in VoxelPositions or this throws. Only tracking is changed; the
		// block's GameObject is left alone.
		float magnitude = position.magnitude;

		//if position already false stop
		if (VoxelPositions [magnitude] [position] == false) {
			return;
		}

		VoxelPositions [magnitude] [position] = false;
		OpenPositions [magnitude]++;

		blockDictionary.Remove (position);
		
	}

	//creates a block
	public GameObject AddBlock ()
	{
		
		//no blocks should be added after explosion
		if (exploded) {
			return null;
		}

		//max block should not exceed max buffer size
		if (blockDictionary.Count > 425) {
			return null;
		}

		//get position from buffer and instantiate
		Vector3 position = GetNextPosition ();
		
		GameObject newBlock = CreateBlock (position);
		//place them in the right position and parent to playercollisionsphere
		newBlock.transform.localPosition = Vector3.Scale (position, baseObject.transform.localScale);
		newBlock.transform.localRotation = Quaternion.identity;
		UpdateCollisionRadius ();
		return newBlock;
	}

	void Awake ()
	{
		//explosion related inits
		Time.timeScale = 1;
		exploded = false;
		//position tracking
		blockDictionary = new Dictionary<Vector3, GameObject> ();
		OpenPositions = new SortedDictionary<float, int> ();
		currentLevel = 0;
		VoxelPositions = new SortedDictionary<float, Dictionary<Vector3, bool>> ();
		// Seven passes cover every voxel up to 7 steps from the origin on each axis.
		AddLevelsToVoxelPositions (7);

		//creates starting blocks
		for (int i = 0; i < 80; i++) {
			Vector3 position = GetNextPosition ();
			CreateBlock (position);
		}

		UpdateCollisionRadius ();
	}
	
	public System.Linq.IOrderedEnumerable<GameObject> GetCurrentLowest ()
	{

		List<GameObject> currentEdgeBlocks = new List<GameObject> ();
		bool notFirst = false;
		// Full inner shells are skipped. Collection starts at the first shell with a free slot and
		// stops at the first shell with no occupied voxel.
		foreach (KeyValuePair<float, int> level in OpenPositions) {
			if (level.Value > 0) {
				notFirst = true;
			}
			if (notFirst) {
				bool emptyLevel = true;
				foreach (KeyValuePair<Vector3, bool> voxelPosition in VoxelPositions[level.Key]) {
					if (!voxelPosition.Value) {
						continue;
					}
					GameObject block = blockDictionary [voxelPosition.Key];
					if (block.transform.position.y < 0) {
						currentEdgeBlocks.Add (block);
					}
					emptyLevel = false;
				}
				if (emptyLevel) {
					break;
				}
			}
		}

		// Only blocks below world y = 0 are kept, ordered lowest first.
		var blocksSorted = currentEdgeBlocks.ToArray ().OrderBy (obj => obj.transform.position.y);

		return blocksSorted;

	}
}
