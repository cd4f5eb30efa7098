/*
 * Holds one stair stage's sections and exposes the single live instance through a static field.
 * CreateStairManager instantiates the prefab and records it, and DestroyStairStageManager removes
 * it. In between, callers hand the sections to a ThingMover either as a SectionTree or as an
 * ordered movement list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StairStageManager : MonoBehaviour{

	public static StairStageManager stairStageManager;

	public Section startSection;
	public Section endSection;
	public Section[] innerSections;

	public static void CreateStairManager(){
		Object resource = Resources.Load("StairStageManager");
		GameObject managerGO = Instantiate(resource,Vector3.zero,Quaternion.identity) as GameObject;
		stairStageManager = managerGO.GetComponent<StairStageManager>();
        Camera.main.farClipPlane = 300f;
	}

	public static void DestroyStairStageManager(){
		if(stairStageManager != null){
			Destroy(stairStageManager.gameObject);
            stairStageManager = null;
		}
	}


	public SectionTree CreateSectionTree(ThingMover thingMover){
		return new SectionTree(thingMover,startSection,endSection,innerSections,true);
	}

	public void AddSectionsToMovement(ThingMover thingMover){
		// Order matters here: the start section, then every inner section in array order, then the
		// end section.
		thingMover.movingSections.Add (startSection);
		thingMover.movingSections.AddRange(innerSections);
		thingMover.movingSections.Add (endSection);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
