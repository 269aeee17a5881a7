/*
 * Assigns one material picked at random from materials; an empty list makes the index lookup
 * throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomMaterial : MonoBehaviour {
	
	// Use this for initialization
    public List<Material> materials = new List<Material>();
	void Start () {
        int matIndex = Random.Range(0, materials.Count);
        GetComponent<MeshRenderer>().material = materials[matIndex];

	}
}
