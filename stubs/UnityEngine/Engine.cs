// Stand-in for Unity's player loop, which the host drives: it registers the scene builders, prefabs and resources,
// loads scenes, and runs one frame per Step in Unity's order: Start, FixedUpdate, physics contacts, Update,
// coroutines, Invoke, animation, visibility, OnGUI (Repaint), destroys, then a pending scene load. A builder's objects
// are filled before any message, as if built inactive; when it returns, those that are active get Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal struct Invocation
		{
			public MonoBehaviour target;
			public string methodName;
			public float time;
		}

		internal static int buildingAsset;
		static int building;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<GameObject> built = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		internal static int pendingLevel = -1;

		public static void RegisterScene(int index, Action build)
		{
			scenes[index] = build;
		}

		// A prefab is an asset: built once to be read, in no scene, given no messages; Instantiate builds it again.
		public static GameObject RegisterPrefab(string resourceName, Func<GameObject> build)
		{
			buildingAsset++;
			GameObject prefab;
			try
			{
				prefab = build();
			}
			finally
			{
				buildingAsset--;
			}
			prefab.builder = build;
			if (resourceName != null)
			{
				resources[resourceName] = prefab;
			}
			return prefab;
		}

		public static void RegisterResource(string name, Object asset)
		{
			resources[name] = asset;
		}

		internal static Object Load(string name)
		{
			Object asset;
			return resources.TryGetValue(name, out asset) ? asset : null;
		}

		public static void LoadLevel(int index)
		{
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevel = index;
			Build(scenes[index]);
		}

		static void Build(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			AwakenBuilt();
		}

		internal static GameObject Build(Func<GameObject> builder, Vector3 position, Quaternion rotation)
		{
			GameObject root = null;
			Build(() =>
			{
				root = builder();
				root.transform.position = position;
				root.transform.rotation = rotation;
			});
			return root;
		}

		static void AwakenBuilt()
		{
			if (building > 0)
			{
				return;
			}
			GameObject[] pending = built.ToArray();
			built.Clear();
			foreach (GameObject go in pending)
			{
				if (!go.destroyed && go.activeInHierarchy)
				{
					Enable(go, true);
				}
			}
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset)
			{
				objects.Add(go);
				if (building > 0)
				{
					built.Add(go);
				}
			}
		}

		static bool Live(GameObject go)
		{
			return !go.isAsset && building == 0 && !go.destroyed;
		}

		internal static void Awaken(Behaviour behaviour)
		{
			if (Live(behaviour.gameObject) && behaviour.gameObject.activeInHierarchy)
			{
				Enable(behaviour);
			}
		}

		static void Enable(GameObject go, bool newOnly)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour && go.activeInHierarchy && !(newOnly && ((Behaviour)c).awakened))
				{
					Enable((Behaviour)c);
				}
			}
		}

		static void Enable(Behaviour behaviour)
		{
			if (!behaviour.awakened)
			{
				behaviour.awakened = true;
				SendMessage(behaviour, "Awake");
			}
			if (behaviour.enabled)
			{
				SendMessage(behaviour, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (!Live(go) || go.activeInHierarchy != nowActive)
			{
				return;
			}
			if (nowActive)
			{
				Enable(go, false);
			}
			else
			{
				foreach (Component c in go.components)
				{
					Behaviour behaviour = c as Behaviour;
					if (behaviour != null && behaviour.awakened && behaviour.enabled)
					{
						SendMessage(behaviour, "OnDisable");
					}
					Renderer renderer = c as Renderer;
					if (renderer != null)
					{
						renderer.visible = false;
					}
				}
				coroutines.RemoveAll(co => co.owner.gameObject == go);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					ActiveChanged(child.gameObject, nowActive);
				}
			}
		}

		internal static void SendMessage(Component target, string message, object argument = null)
		{
			MethodInfo method = FindMessage(target.GetType(), message);
			if (method == null || target.destroyed)
			{
				return;
			}
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static MethodInfo FindMessage(Type type, string message)
		{
			string key = type.FullName + "." + message;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null)
						?? Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == message && m.GetParameters().Length == 1);
				}
				messages[key] = method;
			}
			return method;
		}

		// The components of type T on live objects that are active in the hierarchy.
		internal static List<T> Active<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is T && !c.destroyed)
						{
							found.Add((T)c);
						}
					}
				}
			}
			return found;
		}

		internal static Object FindObjectOfType(Type type)
		{
			return Active<Component>().Find(type.IsInstanceOfType);
		}

		public static void Step(float seconds)
		{
			Time.Advance(seconds);
			bool startedAny = true;
			while (startedAny)
			{
				startedAny = false;
				foreach (MonoBehaviour b in Active<MonoBehaviour>())
				{
					if (b.awakened && b.enabled && !b.started && !b.destroyed && b.gameObject.activeInHierarchy)
					{
						b.started = startedAny = true;
						SendMessage(b, "Start");
					}
				}
			}
			// FixedUpdate runs exactly once per Step, whatever the seconds. Unity instead runs as
			// many fixed steps as the fixed timestep fits into the elapsed time.
			SendToAll("FixedUpdate");
			Physics.Step();
			// No LateUpdate is ever sent, unlike Unity, which calls it on enabled behaviours after
			// Update and the coroutines.
			SendToAll("Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
				}
				else if (!c.done && c.frame < Time.frameCount && Time.time >= c.resumeTime)
				{
					c.Advance();
				}
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.time <= Time.time && invokes.Remove(i))
				{
					SendMessage(i.target, i.methodName);
				}
			}
			foreach (Animator animator in Active<Animator>())
			{
				animator.Advance();
			}
			Renderer.UpdateVisibility();
			Graphics.drawList.Clear();
			GUI.matrix = Matrix4x4.identity;
			// OnGUI is sent once per frame, unlike Unity, which also calls it for layout and input
			// events.
			SendToAll("OnGUI");
			foreach (Object obj in destroyQueue.ToArray())
			{
				DestroyNow(obj);
			}
			destroyQueue.Clear();
			if (pendingLevel >= 0)
			{
				LoadLevel(pendingLevel);
			}
			Input.EndFrame();
		}

		static void SendToAll(string message)
		{
			foreach (MonoBehaviour b in Active<MonoBehaviour>())
			{
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					SendMessage(b, message);
				}
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component component = (Component)obj;
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			foreach (Component c in go.components)
			{
				DestroyComponent(c);
			}
			Transform parent = go.transform.parent;
			if (parent != null)
			{
				parent.children.Remove(go.transform);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component component)
		{
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null && behaviour.awakened && !behaviour.destroyed)
			{
				if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				{
					SendMessage(behaviour, "OnDisable");
				}
				SendMessage(behaviour, "OnDestroy");
			}
			component.destroyed = true;
			coroutines.RemoveAll(c => c.owner == component);
			invokes.RemoveAll(i => i.target == component);
		}

		// Quitting: every object is gone at once, with no messages, and the engine is as it was at the first start.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			built.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			resources.Clear();
			scenes.Clear();
			pendingLevel = -1;
			Graphics.drawList.Clear();
			Application.openedURLs.Clear();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Reset();
		}
	}
}
