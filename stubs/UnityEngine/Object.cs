// Stand-in for UnityEngine.Object: Unity's null (a destroyed object equals null and is false), Destroy at the end
// of the frame, DontDestroyOnLoad, FindObjectOfType and Instantiate of prefabs the host registered with their builders.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceID;
		internal readonly int instanceID = ++lastInstanceID;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			return this == (other as Object) && (other == null || other is Object);
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				Engine.QueueDestroy(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.FindObjectOfType(type);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)Engine.FindObjectOfType(typeof(T));
		}

		public static Object Instantiate(Object original)
		{
			GameObject prefab = PrefabOf(original);
			return Engine.Build(prefab.builder, prefab.transform.position, prefab.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Build(PrefabOf(original).builder, position, rotation);
		}

		static GameObject PrefabOf(Object original)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original is Component ? ((Component)original).gameObject : original as GameObject;
			// Unity clones any object, including scene objects. This stub rebuilds only a
			// GameObject that carries a builder and throws NotSupportedException for anything
			// else.
			if (go == null || go.builder == null)
			{
				throw new NotSupportedException("Only prefabs registered with their builder can be instantiated: " + original.name);
			}
			return go;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
