/*
 * Represents one track piece. Other code attaches the next pieces to its connector transforms, and
 * it can report how far along itself a position lies. It also samples an optional spline camera
 * path at a fraction of the piece, picks a random food path, and restarts a short fade-in window
 * when reused. Awake must run before Length, Reset or camera sampling are used, because it caches
 * the props, the length and the spline.
 */
using UnityEngine;

public class Section : MonoBehaviour
{
    /// <summary>
    /// Seconds after Reset during which fadingIn stays true; Update then clears it and disables
    /// this component.
    /// </summary>
    public const float FADEIN_TIME = .5f;

    public enum SectionType
    {
        Straight,
        LeftTurn,
        RightTurn,
        TTurn,
        LevelTrasition,
        Start
    }

    public Transform startPoint;

    /// <summary>
    /// Attach points for following pieces; SectionTree gives each node one child slot per entry, in
    /// this order.
    /// </summary>
    public Transform[] connectionPoints;

    public Transform turningPoint;

    public SectionType sectionType;

    public FoodPath[] foodPaths;
    public Transform powerUpSpawnLocation;

    public SplineInterpolator cameraPath;

    private PropTrigger[] animatedProps;

    /// <summary>
    /// Distance from the transform to startPoint, set once in Awake; it stays 0 when startPoint is
    /// null.
    /// </summary>
    private float length;

    public bool touched;

    public bool camMover;

    /// <summary>
    /// Count of straight pieces since the last non-straight one, written and read by SectionTree to
    /// decide when turns may spawn.
    /// </summary>
    private int sectionsSinceTurn;

    public float resetTime;
    public bool fadingIn;

    public bool isTransition = false;

    void Awake()
    {
        // Cached so Reset can rewind every prop without searching the hierarchy again.
        animatedProps = GetComponentsInChildren<PropTrigger>();
        if (startPoint != null)
        {
            length = GetOffset().magnitude;
        }
        // Only pieces flagged camMover search their children for a spline when none is assigned.
        if (cameraPath == null && camMover)
        {
            cameraPath = GetComponentInChildren<SplineInterpolator>();
        }
        if (cameraPath != null)
        {
            SplineController controller = GetComponentInChildren<SplineController>();
            // When a SplineController child exists, it is given null and the interpolator is
            // disabled, so the spline is only sampled through GetCameraOffset and
            // GetCameraForward.
            if (controller != null)
            {
                controller.FollowSpline(null);
                cameraPath.enabled = false;
            }
        }
    }

    /// <summary>
    /// Length is this vector's magnitude, and the gizmo mirrors it through the origin, so the piece
    /// spans twice Length.
    /// </summary>
    public Vector3 GetOffset()
    {
        return startPoint.position - transform.position;
    }

    /// <summary>
    /// An index outside the array, negative or too large, gives Vector3.zero instead of throwing;
    /// with two connectors, index 2 returns zero.
    /// </summary>
    public Vector3 GetConnectorPosition(int connectorIndex = 0)
    {
        if (connectorIndex >= connectionPoints.Length || connectorIndex < 0)
        {
            return Vector3.zero;
        }
        return connectionPoints[connectorIndex].position;
    }

    /// <summary>
    /// Returns the rotation relative to the connector's parent, not world rotation; an out-of-range
    /// index gives identity.
    /// </summary>
    public Quaternion GetConnectorRotation(int connectorIndex = 0)
    {
        if (connectorIndex >= connectionPoints.Length || connectorIndex < 0)
        {
            return Quaternion.identity;
        }
        return connectionPoints[connectorIndex].localRotation;
    }

    /// <summary>
    /// An out-of-range index gives null, so callers must check before use.
    /// </summary>
    public Transform GetConnectorTransform(int connectorIndex = 0)
    {
        if (connectorIndex >= connectionPoints.Length || connectorIndex < 0)
        {
            return null;
        }
        return connectionPoints[connectorIndex];
    }

    public float Length
    {
        get { return length; }
    }

    /// <summary>
    /// Runs only while enabled; Reset enables it. Once Time.time passes resetTime + 0.5, it clears
    /// fadingIn and switches itself off.
    /// </summary>
    void Update()
    {
        if (Time.time > resetTime + FADEIN_TIME)
        {
            fadingIn = false;
            enabled = false;
        }
        else
        {
            float percent = Mathf.Clamp01(Time.time - resetTime)/FADEIN_TIME;
        }
    }

    /// <summary>
    /// Returns the first connector matching the turn by tag. Left looks for "LeftTurn", Right for
    /// "RightTurn", and None or any other value for one with neither tag. It returns null if none
    /// matches, such as asking for Left on a piece whose only connector is untagged.
    /// </summary>
    public Transform TryGetConnectPointForTurn(PlayerController.TurnState turn)
    {
        switch (turn)
        {
            case PlayerController.TurnState.Left:
                for (int i = 0; i < connectionPoints.Length; i++)
                {
                    if (connectionPoints[i].CompareTag("LeftTurn"))
                    {
                        return connectionPoints[i];
                    }
                }
                return null;

            case PlayerController.TurnState.Right:
                for (int i = 0; i < connectionPoints.Length; i++)
                {
                    if (connectionPoints[i].CompareTag("RightTurn"))
                    {
                        return connectionPoints[i];
                    }
                }
                return null;

            case PlayerController.TurnState.None:
            default:
                for (int i = 0; i < connectionPoints.Length; i++)
                {
                    if (!connectionPoints[i].CompareTag("LeftTurn") && !connectionPoints[i].CompareTag("RightTurn"))
                    {
                        return connectionPoints[i];
                    }
                }
                return null;
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the index lies in 0..Length-1; an empty
    /// array gives null.
    /// </summary>
    public FoodPath GetRandomFoodPath()
    {
        if (foodPaths.Length <= 0)
        {
            return null;
        }
        int i = Random.Range(0, foodPaths.Length);
        return foodPaths[i];
    }

    /// <summary>
    /// Prepares a reused piece: clears touched, rewinds props, restarts the fade timer, reactivates
    /// the turning point, and re-enables Update so the fade can end.
    /// </summary>
    public void Reset()
    {
        touched = false;
        for (int i = 0; i < animatedProps.Length; i++)
        {
            animatedProps[i].Reset();
        }
        resetTime = Time.time;
        fadingIn = true;
        if (turningPoint != null)
        {
            turningPoint.gameObject.SetActive(true);
        }
        enabled = true;
    }

    /// <summary>
    /// Straight-line distance from startPoint divided by the full span, 2 × Length, clamped to
    /// 0..1. For example, with Length 5, a point 5 units from startPoint gives 5 / 10 = 0.5.
    /// </summary>
    public float GetPathPercent(Vector3 positionOnSection)
    {
        Vector3 offVector = positionOnSection - startPoint.position;
        float sectionLength = Length*2;
        return Mathf.Clamp01(offVector.magnitude/sectionLength);
    }

    public Vector3 GetCameraOffset()
    {
        return GetCameraOffset(GetPathPercent(Vector3.zero));
    }

    /// <summary>
    /// Hermite point at t relative to startPoint, keeping only x; y and z are zeroed. Without a
    /// path it returns zero.
    /// </summary>
    public Vector3 GetCameraOffset(float t)
    {
        if (cameraPath == null)
        {
            return Vector3.zero;
        }
        Vector3 offset =  cameraPath.GetHermiteAtTime(t) - startPoint.position;
        offset.y = 0;
        offset.z = 0;
        return offset;
    }

    /// <summary>
    /// Without a camera path, the main camera's current rotation is returned, so the camera keeps
    /// its heading.
    /// </summary>
    public Quaternion GetCameraForward()
    {
        if (cameraPath == null)
        {
            return Camera.main.transform.rotation;
        }
        return cameraPath.GetSquadAtTime(GetPathPercent(Vector3.zero));
    }

    /// <summary>
    /// Squad-interpolated rotation at fraction t along the camera path.
    /// </summary>
    public Quaternion GetCameraForward(float t)
    {
        return cameraPath.GetSquadAtTime(t);
    }

    public void SetSectionsSinceTurn(int n)
    {
        sectionsSinceTurn = n;
    }

    public int GetSectionsSinceTurn()
    {
        return sectionsSinceTurn;
    }

    /// <summary>
    /// Editor line from startPoint through the transform to its mirror point, showing the 2 ×
    /// Length span.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position + GetOffset(), transform.position - GetOffset());
    }
}
