using UnityEngine;

public class Scroll_Trail : MonoBehaviour {

	public Vector2 scrollRate;		//Values of x and y should be between -1 and 1
	public int scrollingMaterialIndex;

	Material scrollingmaterial;

	// Use this for initialization
	void Start () {
		scrollingmaterial = renderer.materials[scrollingMaterialIndex];
	}
	
	// Update is called once per frame
	void Update () {
		// Offset grows without bound each frame; with a wrapping texture only the fractional part
		// shows, so a rate of 0.5 repeats the pattern every 2 seconds.
		scrollingmaterial.mainTextureOffset = scrollingmaterial.mainTextureOffset + scrollRate * Time.deltaTime;
	}
}
