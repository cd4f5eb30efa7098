/*
 * Moves this object straight toward target at speed units per second, doing nothing while target
 * is unset.
 */
using UnityEngine;

public class Follower : MonoBehaviour {
    public Transform target;
    public float speed = 1.0f;

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (target != null)
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, target.position, speed * Time.deltaTime);
        }
	}
}
