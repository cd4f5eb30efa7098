/*
 * Turns a recognized flick on this object into a one-time torque on Target. The gesture handler
 * stores a velocity, and the next physics step applies it once and clears it.
 */
using UnityEngine;
using TouchScript.Gestures;

public class FlickExample_Rotator : MonoBehaviour
{
    // Target rigidbody for torque
    public Rigidbody Target;

    private Quaternion targetRotation;
    private Vector3 speed;

    #region Unity
    
    private void Start()
    {
        GetComponent<FlickGesture>().StateChanged += flickHandler;
    }

    private void FixedUpdate()
    {
        if (speed != Vector3.zero)
        {
            Target.AddTorque(speed);
            speed = Vector2.zero;
        }
    }

    #endregion

    #region Private functions

    private void flickHandler(object sender, TouchScript.Events.GestureStateChangeEventArgs e)
    {
        if (e.State == Gesture.GestureState.Recognized)
        {
            var gesture = sender as FlickGesture;
            var velocity = gesture.ScreenFlickVector / gesture.ScreenFlickTime;
            
            // Screen x and y are swapped, so a horizontal flick spins the target about the
            // vertical axis. For example, (100, 0) over 0.5 s gives velocity (200, 0) and torque
            // (0, -200, 0).
            speed = new Vector3(velocity.y, -velocity.x, 0);
        }
    }

    #endregion
}
