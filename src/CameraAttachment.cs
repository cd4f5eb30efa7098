using UnityEngine;

/// <summary>
/// Holds a camera animator that stays frozen at speed 0 until something else starts it.
/// </summary>
public class CameraAttachment : MonoBehaviour {

	public Animator camAnimator;

	void Start () {
		if(camAnimator!= null)
		{
			camAnimator.speed = 0;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
