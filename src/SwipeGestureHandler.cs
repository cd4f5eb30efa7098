/*
 * Turns recognized flicks from a TouchScript FlickGesture on the same object into player actions:
 * right and left turn, up jumps and down slides. Input is ignored unless the player controller is
 * enabled and the player is not dead.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;

public class SwipeGestureHandler  : MonoBehaviour {    
    private enum SwipeDirection { Right, Up, Left, Down }

    // Use this for initialization
    void Start()
    {
        FlickGesture flickGesture = GetComponent<FlickGesture>();
        flickGesture.StateChanged += flickHandler;
    }

    private void flickHandler(object sender, GestureStateChangeEventArgs e)
    {
        // Only the Recognized state acts; other state changes of the same gesture are ignored.
        if (e.State == Gesture.GestureState.Recognized && PlayerController.playerController.enabled && !PlayerController.playerController.dead)
        {
            SwipeDirection flickDirection = DetermineFlickDirection((sender as FlickGesture).ScreenFlickVector);

            if (flickDirection == SwipeDirection.Right)
                PlayerController.playerController.TurnRight();
            else if (flickDirection == SwipeDirection.Up)
                PlayerController.playerController.Jump();
            else if (flickDirection == SwipeDirection.Left)
                PlayerController.playerController.TurnLeft();
            else
                PlayerController.playerController.Slide();                                   
        }
    }

    SwipeDirection DetermineFlickDirection(Vector2 flickVector)
    {        
        // A zero vector falls through to Up, so it triggers a jump.
        if (flickVector != Vector2.zero)
        {
            float flickMagnitudeX = Mathf.Abs(flickVector.x);
            float flickMagnitudeY = Mathf.Abs(flickVector.y);

            // When |x| equals |y|, the vertical branch wins: (3,3) gives Up and (3,-3) gives Down.
            if (flickMagnitudeX > flickMagnitudeY)
            {
                //Right or Left
                if (flickVector.x > 0)
                {
                    //Right
                    return SwipeDirection.Right;
                }
                else
                {
                    //Left
                    return SwipeDirection.Left;
                }
            }
            else
            {
                //Up or down
                if (flickVector.y > 0)
                {
                    //Up
                    return SwipeDirection.Up;
                }
                else
                {
                    //Down
                    return SwipeDirection.Down;
                }
            }
        }

        return SwipeDirection.Up;
    }
}
