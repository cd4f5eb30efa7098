using UnityEngine;

public class GyroManager : MonoBehaviour
{
	public static GyroManager gyroManager;
	
	Quaternion gyrotation;
	private float gyroRange = 0.4f;

	
	void Start () {

		// The first instance becomes the static reference. Any other instance still rotates
		// itself.
		if (gyroManager == null)
		{
			gyroManager = this;	
		}
		Input.gyro.enabled = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 attitude = Input.gyro.attitude.eulerAngles;
		// Swaps the y and z Euler angles to map device attitude onto Unity's axes.
		attitude = new Vector3(attitude.x, attitude.z, attitude.y);
		gyrotation = Quaternion.Euler(attitude);
		
		transform.rotation = gyrotation;
	}
	
	/// <summary>
	/// Maps up.x from the range -0.4 to 0.4 onto 0 to 1, clamping outside it. For example, up.x of
	/// 0.2 gives 0.6/0.8 = 0.75.
	/// </summary>
	public float GetRoll()
	{
		//based on our up vector, we determine how much to roll
		float roll = Mathf.Clamp01((transform.up.x + gyroRange) / (gyroRange*2.0f));
		
		return roll;
	}
	
	/// <summary>
	/// Same mapping as GetRoll, applied to up.z.
	/// </summary>
	public float GetPitch()
	{
		//based on forward we determine how much pitch
		float pitch = Mathf.Clamp01((transform.up.z + gyroRange) / (gyroRange*2.0f));
		
		return pitch;
	}
}
