using UnityEngine;

/// <summary>
/// Shared callback signatures and path-following mode settings. This file holds no logic.
/// </summary>
public delegate void OnEndCallback();

public delegate void PopUpCloseHandler(int panelIndex);

public enum eOrientationMode
{
	NODE,
	TANGENT
}

public enum eWrapMode
{
	ONCE,
	LOOP,
}

public enum eEndPointsMode
{
	AUTO,			 // first and last nodes are same coords as spline start and end points
	AUTOCLOSED,        // first and last nodes calculated as if they are on the spline as well
	EXPLICIT,		 // treat as controls
}
