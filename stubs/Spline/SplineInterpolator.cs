// Stand-in for the Hermite spline script SplineInterpolator: its child transforms, in order, are the nodes of the path,
// spread evenly over t from 0 to 1; it gives the Hermite point (Catmull-Rom tangents) and the interpolated rotation.
using UnityEngine;

public class SplineInterpolator : MonoBehaviour
{
	public Vector3 GetHermiteAtTime(float timeParam)
	{
		return Hermite(NodePositions(), timeParam);
	}

	public Quaternion GetSquadAtTime(float timeParam)
	{
		return Squad(NodeRotations(), timeParam);
	}

	// The children in order, or the object itself when it has none.
	Transform[] Nodes()
	{
		Transform[] nodes = new Transform[Mathf.Max(transform.childCount, 1)];
		nodes[0] = transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			nodes[i] = transform.GetChild(i);
		}
		return nodes;
	}

	internal Vector3[] NodePositions()
	{
		return System.Array.ConvertAll(Nodes(), node => node.position);
	}

	internal Quaternion[] NodeRotations()
	{
		return System.Array.ConvertAll(Nodes(), node => node.rotation);
	}

	internal static Vector3 Hermite(Vector3[] points, float t)
	{
		int last = points.Length - 1;
		if (last == 0)
		{
			return points[0];
		}
		int i;
		float u = Segment(last, t, out i);
		Vector3 tangent0 = (points[i + 1] - points[i > 0 ? i - 1 : i]) * (i > 0 ? 0.5f : 1f);
		Vector3 tangent1 = (points[i + 1 < last ? i + 2 : i + 1] - points[i]) * (i + 1 < last ? 0.5f : 1f);
		float u2 = u * u, u3 = u2 * u;
		return points[i] * (2f * u3 - 3f * u2 + 1f) + tangent0 * (u3 - 2f * u2 + u) + points[i + 1] * (3f * u2 - 2f * u3) + tangent1 * (u3 - u2);
	}

	internal static Quaternion Squad(Quaternion[] rotations, float t)
	{
		int last = rotations.Length - 1;
		if (last == 0)
		{
			return rotations[0];
		}
		int i;
		float u = Segment(last, t, out i);
		return Quaternion.Slerp(rotations[i], rotations[i + 1], u);
	}

	// The segment that t falls in (of the given count) and the fraction along it.
	static float Segment(int segments, float t, out int index)
	{
		float s = Mathf.Clamp01(t) * segments;
		index = Mathf.Min(Mathf.FloorToInt(s), segments - 1);
		return s - index;
	}
}
