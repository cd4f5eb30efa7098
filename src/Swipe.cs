/*
 * Records one touch swipe as a list of screen points plus start and end times, and derives tap
 * detection, speed, direction and mean position from them. Callers add the points and set swiping
 * and swipeEndTime. The getters only read these fields and return zero when there are too few
 * points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Swipe
{    
    const float maxTapDuration = 1.2f;
    const float maxTapDistance = 24;

    public List<Vector2> swipePoints;
    public float swipeStartTime;
    public float swipeEndTime;
    public bool swiping;

    public Swipe(float startTime)
    {
        swipePoints = new List<Vector2>();
        swipeStartTime = startTime;
        swipeEndTime = 0;
        swiping = false;        
    }

    public bool IsTap()
    {
        // A tap lasts under 1.2 seconds and spans under 24 units between the first and last point;
        // comparing squared lengths avoids a square root.
        bool isShortEnough = swipeEndTime - swipeStartTime < maxTapDuration;
        bool isShortTranslation = GetDirectVectorToEnd().sqrMagnitude < maxTapDistance * maxTapDistance;
        return isShortEnough && isShortTranslation;
    }

    public float GetDirectSpeed()
    {
        if (swipePoints.Count > 1)
        {
            float directLength = (swipePoints[0] - swipePoints[swipePoints.Count - 1]).magnitude;
            // While the swipe is still in progress, the current time is used as the end. For
            // example, points (0,0) and (30,40) over 0.5 s give 50 / 0.5 = 100.
            float duration = swiping? Time.time : swipeEndTime;
            duration -= swipeStartTime;            
            return directLength / duration;
        }
        else if (swipePoints.Count == 1)
        {
            return 0;
        }
        else
        {
            return 0;
        }
    }

    public Vector2 GetDirectVectorToEnd()
    {
        if (swipePoints.Count > 1)
        {
            // The vector points from the last point back to the first, the opposite sign of
            // GetAverageDirection.
            return  swipePoints[0] - swipePoints[swipePoints.Count - 1];
        }
        else if (swipePoints.Count == 1)
        {
            return Vector2.zero;
        }
        else
        {
            return Vector2.zero;
        }
    }

    public Vector2 GetAverageDirection()
    {
        Vector2 averageDirection;
        if (swipePoints.Count >= 2)
        {
            averageDirection = Vector2.zero;
            for (int i = 1; i < swipePoints.Count; i++)
            {
                // The step vectors telescope to last minus first, so after normalizing, the result
                // equals the normalized overall displacement.
                averageDirection += (swipePoints[i] - swipePoints[i - 1]);
            }
            averageDirection /= (swipePoints.Count - 1);
            averageDirection.Normalize();
            return averageDirection;
        }
        else
        {
            return Vector2.zero;
        }
    }

    public Vector2 GetAveragePosition()
    {
        if (swipePoints.Count == 0)
            return Vector2.zero;

        Vector2 averagePosition = Vector2.zero;
        for (int i = 0; i < swipePoints.Count; i++)
        {
            averagePosition += swipePoints[i];
        }

        averagePosition /= swipePoints.Count;
        return averagePosition;
    }

    public override string ToString()
    {
        return "duration " + (swipeEndTime - swipeStartTime) + "  number of points" + swipePoints.Count;
    }
}
