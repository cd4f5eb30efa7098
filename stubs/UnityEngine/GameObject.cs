// Stand-in for UnityEngine.GameObject: name, tag, layer, active state and components. A GameObject built while the
// engine builds a prefab asset belongs to no scene and gets no messages; one built for a scene is awakened when the
// build ends, or later when it first becomes active.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> builder;
		internal bool isAsset;
		internal bool keepOnLoad;
		bool active = true;
		/// <summary>
		/// Any string is accepted as a tag and any int as a layer. Unity rejects tags not defined
		/// in the project and layers outside 0 to 31.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset > 0;
			AddComponent<Transform>();
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return active && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (value == active)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			active = value;
			if (wasActive != activeInHierarchy)
			{
				Engine.ActiveChanged(this, value);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.owner = this;
			components.Add(component);
			if (component is Behaviour)
			{
				Engine.Awaken(component as Behaviour);
			}
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found) where T : Component
		{
			if (!go.active)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (c is T && !c.destroyed)
				{
					found.Add((T)c);
				}
			}
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, found);
			}
		}
	}
}
