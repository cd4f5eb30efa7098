using UnityEngine;

public class RemovalTrigger : MonoBehaviour {

	public GameObject removalTarget;

	void OnTriggerEnter () {
		if(removalTarget != null && removalTarget.activeSelf)
		{
			// Does nothing if the target is missing or already inactive, so repeat triggers are
			// harmless.
			removalTarget.SetActive(false);		//turns off the referenced trap object 
		}
	}
}
