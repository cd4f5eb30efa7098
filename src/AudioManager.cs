using UnityEngine;

/// <summary>
/// Placeholder component; its Start and Update do nothing.
/// </summary>
public class AudioManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
