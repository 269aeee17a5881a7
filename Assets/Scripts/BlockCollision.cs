/*
 * Breaks a voxel block when it touches a trigger tagged "Obstacle", or after a countdown started
 * by DelayedBreak. Break spawns a damage particle effect, hands the block's VoxelSpacePosition
 * back to the parent Voxelize, plays a break sound no more than once per 0.95 seconds across all
 * blocks, then destroys the block. The static particleCount and timer are shared by every block.
 */
using UnityEngine;

public class BlockCollision : MonoBehaviour {
	public AudioClip breakSound;
	public ParticleSystem damagePS;

	private float timeRemaining;
	private bool delayedBreak = false;
	private static int particleCount = 0;
	/// <summary>
	/// Start sets this to 101, so Random.Range(0, 100) always falls below it and Break spawns
	/// particles on every call made after Start.
	/// </summary>
	private float spawnPercent;

	public bool radiusBlock = false;

	private bool trailCreated = false;
	private static float trailHeight;
	/// <summary>
	/// Static, so all blocks share the time of the last break sound and the sound in Break is
	/// throttled across every block.
	/// </summary>
	private static float timer;

	public Vector3 VoxelSpacePosition;

	void Start()
	{
		particleCount = 0;
		spawnPercent = 101.0f;
	}

	/// <summary>
	/// Rounds value to the nearest multiple of roundNumber by repeated subtraction, then adds
	/// relative, which only shifts the result and is not subtracted from value first. For example,
	/// value 7 with roundNumber 5 leaves 2 with factor 1; 2 is below 2.5, so the result is 5, while
	/// 8 leaves 3 and gives 10. Negative values mirror this.
	/// </summary>
	public static float RoundToFloatMultiple(float value, float roundNumber, float relative = 0.0f)
	{
		if(value == relative)
			return relative;
		
		float factor = 0.0f;

		if(value > relative)
		{
			if(value < roundNumber / 2)
				return relative;
			
			while(value > roundNumber)
			{
				value -= roundNumber;
				factor++;
			}
			
			if(value < roundNumber / 2)
				return roundNumber * factor + relative;
			else
				return roundNumber * (factor + 1) + relative;
		}
		else
		{
			if(value > -roundNumber / 2)
				return relative;

			while(value < -roundNumber)
			{
				value += roundNumber;
				factor++;
			}

			if(value > -roundNumber / 2)
				return -roundNumber * factor + relative;
			else
				return -roundNumber * (factor + 1) + relative;
		}
	}

	void Update()
	{

			if(delayedBreak)
		{
			if(timeRemaining > 0.0f)
				timeRemaining -= Time.unscaledDeltaTime;
			else
				Break();
		}
	}

	void OnTriggerEnter (Collider collision) {
		
		if(collision.tag == "Obstacle")
		{
			FriendBlock friend = GetComponent<FriendBlock>();

			if(friend != null && friend.ShouldRecollect())
			{
				GameObject clone = (GameObject)Instantiate(gameObject, transform.position, transform.rotation);
				
				// Disable the collection behavior on the clone and 
				// allow it to continue physics simulations but ignore
				// the player's collider so that it won't be inadvertently collected.
				clone.GetComponent<FriendBlock>().OnRecollect();

				// make the friends look friendsy!!!
				clone.AddComponent<FriendRecollection>();
			}

			// Break runs after the clone is made because it destroys this block.
			Break();

			if(collision.gameObject.GetComponent<ObstacleInfo>() != null)
				collision.gameObject.GetComponent<ObstacleInfo>().health -= 1;
		}
	}

	public void Break()
	{
		float random = Random.Range(0f, 100f);
		if (random < spawnPercent || particleCount + spawnPercent >= 100) {
            ParticleSystem clone = (ParticleSystem)Instantiate(damagePS, transform.position, Quaternion.identity);
            clone.GetComponent<Renderer>().material = GetComponent<MeshRenderer>().material;
            clone.startSize = transform.localScale.x;
            particleCount = 0;
        } else {
            particleCount++;
        }

		Voxelize voxelGrid = GetComponentInParent<Voxelize>();

		if(voxelGrid != null)
		{
            voxelGrid.ReleaseVoxelPosition(VoxelSpacePosition);
		}
		
		// only make the breaking sound once every so often
		if(Time.time - timer >= 0.95f)
		{
			GameObject breakObj = new GameObject();
			AudioSource audio = breakObj.AddComponent<AudioSource>();
			audio.pitch = Random.Range(0f, 3f);
			audio.volume = 0.6f;
			audio.clip = breakSound;
			audio.Play();
			
			DeathTimer deathTimer = breakObj.AddComponent<DeathTimer>();
			deathTimer.timeRemaining = 1;
			
			timer = Time.time;

			breakObj.transform.position = transform.position;
		}
		Destroy(this.gameObject);
	}

	public void DelayedBreak(float delay)
	{
		delayedBreak = true;
		timeRemaining = delay;
	}
}
