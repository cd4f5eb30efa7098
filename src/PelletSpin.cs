using UnityEngine;
using System.Collections;

public class PelletSpin : MonoBehaviour
    {
    Transform cachedTransform;
	Quaternion rotationAmount;
	
	void Awake()
		{
        cachedTransform = transform;
		}

    private void OnEnable()
		{
		//start the coroutine
		StartCoroutine(RotateOverTime());
		}
	
	IEnumerator RotateOverTime()
		{
		while(true)
			{
			//we allow specific instances not to be rotated, like
			//in the case of the object being used as the prefab.
			if(gameObject.activeSelf)
				{
                cachedTransform.RotateAround(Vector3.up, 0.15f);
				}
			// About 33 steps a second gives roughly 5 radians per second.
			yield return new WaitForSeconds(0.03f);
			}
		}

	void OnDestroy()
		{
		StopCoroutine("RotateOverTime");
		}
    }
