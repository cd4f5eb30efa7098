// Stand-in for the Hermite spline script SplineController: FollowSpline moves its object along the SplineInterpolator
// beside it, over Duration seconds while that interpolator is enabled, and then calls the callback.
using UnityEngine;

public class SplineController : MonoBehaviour
{
	public float Duration = 10;
	SplineInterpolator interpolator;
	OnEndCallback onEnd;
	Vector3[] points;
	Quaternion[] rotations;
	float elapsed;

	public void FollowSpline(OnEndCallback callback)
	{
		interpolator = GetComponent<SplineInterpolator>();
		if (interpolator == null)
		{
			return;
		}
		// The nodes are taken as they are now: they may be children of this very object, which is about to move.
		points = interpolator.NodePositions();
		rotations = interpolator.NodeRotations();
		onEnd = callback;
		elapsed = 0f;
	}

	void Update()
	{
		if (points == null || interpolator == null || !interpolator.enabled)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = Duration > 0f ? Mathf.Clamp01(elapsed / Duration) : 1f;
		transform.position = SplineInterpolator.Hermite(points, t);
		transform.rotation = SplineInterpolator.Squad(rotations, t);
		if (t >= 1f)
		{
			points = null;
			if (onEnd != null)
			{
				onEnd();
			}
		}
	}
}
