/*
 * Keeps every live obstacle in a static list, joined in Awake and left in OnDestroy, so
 * ValidPlacement can test this obstacle's renderer bounds against all the others except those it
 * snapped to. Health is set from outside. Once it drops to zero or below, Update spawns debris
 * over the bounds, leaves a sound object that a DeathTimer removes after 3 seconds, and destroys
 * the obstacle.
 */
using UnityEngine;
using System.Collections;

public class ObstacleInfo : MonoBehaviour
{
    static ArrayList obstacleList = new ArrayList();
    public AudioClip explosionSound;
    public ParticleSystem damagePS;
    public int health;
    public float radius;
    public ArrayList SnappedObstacles = new ArrayList();

    void Awake()
    {
        obstacleList.Add(this);
        radius = transform.localScale.x;
    }
    public Bounds GetBoundingBox()
    {
        // Renderer bounds are a world-space axis-aligned box, so width, height and depth are
        // extents along the world axes.
        return transform.GetComponent<Renderer>().bounds;
    }
    public float GetWidth()
    {
        Bounds bounds = GetBoundingBox();
        return bounds.size.x;
    }
    public float GetHeight()
    {
        Bounds bounds = GetBoundingBox();
        return bounds.size.y;
    }
    public float GetDepth()
    {
        Bounds bounds = GetBoundingBox();
        return bounds.size.z;
    }
    public void AddSnappedObstacle(ObstacleInfo o)
    {
        SnappedObstacles.Add(o);
    }
    public bool ValidPlacement()
    {
        // Check other obstacles for intersection with this obstacle
        foreach (ObstacleInfo o in obstacleList)
        {
			Bounds bounds1 = GetBoundingBox();
            if (o == this)
            {
                // Skip myself
            }
            else
            {
                // Snapped neighbours are meant to touch this obstacle, so their overlap does not
                // count against placement.
                if (SnappedObstacles.IndexOf(o) != -1)
                {
                    // Skip obstacles I've snapped to
                    continue;
                }

                Bounds bounds2 = o.GetBoundingBox();
                if (bounds1.Intersects(bounds2))
                {
                    return false;
                }
            }
        }
        // With no other registered obstacles, placement is always valid.
        return true;
    }
    void OnDestroy()
    {
        obstacleList.Remove(this);
    }
    bool SphereToSphere(Vector3 center1, float radius1, Vector3 center2, float radius2)
    {
        // Compares squared values so no square root is needed: radii 1 and 2 with centers 2 apart
        // give 9 > 4, so true; spheres that exactly touch give false.
        float distance = (radius1 + radius2) * (radius1 + radius2);
        Vector3 diff = center1 - center2;
        float magnitude = (diff.x * diff.x) + (diff.y * diff.y) + (diff.z * diff.z);
        if (distance > magnitude)
        {
            return true;
        }
        return false;
    }
    void Explode()
    {
        int voxelSize = 3;
		// cap the number of particles so the explosion stays affordable
		int explodyParticleCount = 2000; 
		
        // Particles sit on a 3-unit grid over the bounds; a width of 9 gives x offsets 0, 3 and 6.
        // Once the 2000 count runs out, every later inner loop breaks on its first pass, so no
        // more particles appear.
        for (float x = 0; x < GetWidth(); x += voxelSize)
        {
            for (float y = 0; y < GetHeight(); y += voxelSize)
            {
                for (float z = 0; z < GetDepth(); z += voxelSize)
                {
                    explodyParticleCount--;
					
                    if (explodyParticleCount <= 0)
                    {
                        break;
                    }
                    Vector3 p = transform.position;
                    // x is centered on the obstacle's position, while y and z extend from it in
                    // the positive direction.
                    p.x += x - GetWidth() / 2;
                    p.y += y;
                    p.z += z;
                    if (damagePS == null)
                    {
                        print(name);
                        continue;
                    }
                    ParticleSystem damage = (ParticleSystem)Instantiate(damagePS, p, Quaternion.identity);
                    // Debris uses the obstacle's own material.
                    damage.GetComponent<Renderer>().material = GetComponent<MeshRenderer>().material;
                    damage.startSize = 0.5f;
                }
            }
        }
		
		//create an object so we can play our explosion sound when the obstacle dies
        GameObject explosionGO = new GameObject();
        AudioSource eSource = explosionGO.AddComponent<AudioSource>();
        eSource.clip = explosionSound;
        eSource.Play();
		
		//let the game know to wait 3 seconds before despawning this thing
        DeathTimer dT = explosionGO.AddComponent<DeathTimer>();
        dT.timeRemaining = 3f;

        explosionGO.transform.position = gameObject.transform.position;
    }
    void Update()
    {
        if (health <= 0)
        {
            Explode();
            Destroy(gameObject);
        }
    }
}
