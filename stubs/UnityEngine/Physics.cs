// Stand-in for UnityEngine.Physics, Collider, Rigidbody, Collision and RaycastHit, plainly: every collider is an
// axis-aligned box around its object's box (centre, size); each step, colliders that begin to overlap, one of the two
// objects having a Rigidbody, send OnTriggerEnter (either is a trigger) or OnCollisionEnter to the scripts on both
// objects. No solver moves anything; a Rigidbody only turns by the torque given to it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public bool isTrigger;
		public bool enabled = true;

		internal void GetBounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int corner = 0; corner < 8; corner++)
			{
				Vector3 local = center + new Vector3((corner & 1) == 0 ? -size.x : size.x, (corner & 2) == 0 ? -size.y : size.y, (corner & 4) == 0 ? -size.z : size.z) * 0.5f;
				Vector3 p = transform.TransformPoint(local);
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 min, max;
			GetBounds(out min, out max);
			float near = 0f, far = distance;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = Axis(ray.origin, axis), direction = Axis(ray.direction, axis);
				if (Mathf.Abs(direction) < 1e-8f)
				{
					if (origin < Axis(min, axis) || origin > Axis(max, axis))
					{
						return false;
					}
					continue;
				}
				float t1 = (Axis(min, axis) - origin) / direction, t2 = (Axis(max, axis) - origin) / direction;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			// A ray that starts inside the box hits it here at distance 0, because near stays 0.
			// Unity's raycasts do not detect a collider that the ray starts inside.
			hitInfo = new RaycastHit(this, ray.GetPoint(near), near);
			return true;
		}

		static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 angularVelocity = Vector3.zero;
		public float angularDrag = 0.05f;

		public void AddTorque(Vector3 torque)
		{
			// The torque is added straight to angularVelocity. Unity's default ForceMode.Force
			// divides by the inertia tensor and scales by the time step.
			angularVelocity += torque;
		}
	}

	public class Collision
	{
		internal Collision(Collider other)
		{
			collider = other;
		}

		public Collider collider { get; private set; }

		public GameObject gameObject
		{
			// This stub always gives the collider's object. Unity's Collision.gameObject and
			// transform give the other Rigidbody's object when there is one, which differs when
			// the collider sits on a child of that body.
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, Vector3 point, float distance) : this()
		{
			this.collider = collider;
			this.point = point;
			this.distance = distance;
		}

		public Collider collider { get; private set; }

		public Vector3 point { get; private set; }

		public float distance { get; private set; }
	}

	public static class Physics
	{
		static HashSet<long> touching = new HashSet<long>();
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();

		// The project's layer collision matrix: colliders on two ignored layers never touch.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int pair = LayerPair(layer1, layer2);
			if (ignore)
			{
				ignoredLayers.Add(pair);
			}
			else
			{
				ignoredLayers.Remove(pair);
			}
		}

		static int LayerPair(int layer1, int layer2)
		{
			return Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2);
		}

		static bool Ignored(Collider a, Collider b)
		{
			return ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer));
		}

		static List<Collider> Colliders(int layerMask)
		{
			return Engine.Active<Collider>().FindAll(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		internal static void Step()
		{
			foreach (Rigidbody body in Engine.Active<Rigidbody>())
			{
				// Nothing limits the spin here. Unity caps a Rigidbody's angular speed at its
				// maxAngularVelocity.
				float angle = body.angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;
				if (angle > 0f)
				{
					body.transform.rotation = Quaternion.AngleAxis(angle, body.angularVelocity) * body.transform.rotation;
					body.angularVelocity *= Mathf.Clamp01(1f - Time.deltaTime * body.angularDrag);
				}
			}
			List<Collider> colliders = Colliders(-1);
			int count = colliders.Count;
			Vector3[] min = new Vector3[count], max = new Vector3[count];
			bool[] moving = new bool[count];
			for (int i = 0; i < count; i++)
			{
				colliders[i].GetBounds(out min[i], out max[i]);
				moving[i] = colliders[i].GetComponent<Rigidbody>() != null;
			}
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> contacts = new List<Collider[]>();
			for (int i = 0; i < count; i++)
			{
				for (int j = 0; moving[i] && j < count; j++)
				{
					if ((moving[j] && j < i) || colliders[i].gameObject == colliders[j].gameObject || Ignored(colliders[i], colliders[j]) || !Overlap(min[i], max[i], min[j], max[j]))
					{
						continue;
					}
					int a = colliders[i].instanceID, b = colliders[j].instanceID;
					long key = ((long)Mathf.Min(a, b) << 32) | (uint)Mathf.Max(a, b);
					if (now.Add(key) && !touching.Contains(key))
					{
						contacts.Add(new Collider[] { colliders[i], colliders[j] });
					}
				}
			}
			touching = now;
			foreach (Collider[] pair in contacts)
			{
				bool trigger = pair[0].isTrigger || pair[1].isTrigger;
				for (int side = 0; side < 2; side++)
				{
					Collider self = pair[side], other = pair[1 - side];
					foreach (Component c in self.gameObject.components.ToArray())
					{
						if (c is MonoBehaviour && !self.destroyed && !other.destroyed)
						{
							Engine.SendMessage(c, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)other : new Collision(other));
						}
					}
				}
			}
		}

		static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
		{
			return minA.x < maxB.x && maxA.x > minB.x && minA.y < maxB.y && maxA.y > minB.y && minA.z < maxB.z && maxA.z > minB.z;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).FindAll(c =>
			{
				Vector3 min, max;
				c.GetBounds(out min, out max);
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				return (closest - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hitAny = false;
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit hit;
				if (c.Raycast(new Ray(origin, direction), out hit, distance) && (!hitAny || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					hitAny = true;
				}
			}
			return hitAny;
		}

		internal static void Reset()
		{
			touching.Clear();
			ignoredLayers.Clear();
		}
	}
}
