/*
 * Right-click toggles every child renderer and the gravity indicator; while the gyro is enabled
 * the object takes device attitude with y and z swapped, and the indicator faces along gravity.
 */
using UnityEngine;

public class GyroSync : MonoBehaviour
{
	public Transform gravIndicator;
	
	void Update()
	{
		if (Input.GetMouseButtonDown(1))
		{
			foreach (Renderer ren in GetComponentsInChildren<Renderer>())
			{
				ren.enabled = !ren.enabled;
			}			

			gravIndicator.renderer.enabled = !gravIndicator.renderer.enabled;
		}
		
		if (Input.gyro.enabled)
		{
			Vector3 attitude = Input.gyro.attitude.eulerAngles;
			attitude = new Vector3(attitude.x, attitude.z, attitude.y);
			transform.rotation = Quaternion.Euler(attitude);
			gravIndicator.forward = Input.gyro.gravity;
		}
	}	
}
