/*
 * Turns the object about axis by spinRate times frame time, every frame.
 */
using UnityEngine;

public class Spin : MonoBehaviour 
{
    public Vector3 axis;

    public float spinRate = 2;

    void Update()
    {
        transform.RotateAround(axis, spinRate*Time.deltaTime);
    }

}
