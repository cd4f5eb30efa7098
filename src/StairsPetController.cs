using UnityEngine;

/// <summary>
/// Only a pet reference and a starting horizontal fraction of 0.5 are declared here.
/// </summary>
public class StairsPetController : MonoBehaviour {

	public Transform pet;
	ThingMover thingMover;

	float xPercent = .5f;




	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
