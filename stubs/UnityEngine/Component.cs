// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: component lookups, enabled state, coroutines
// (WaitForSeconds, StopCoroutine by name) and Invoke by name, run by the engine's frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return owner.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool awakened;
		internal bool started;
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value != isEnabled)
				{
					isEnabled = value;
					if (awakened && owner.activeInHierarchy)
					{
						Engine.SendMessage(this, value ? "OnEnable" : "OnDisable");
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			Engine.coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines)
			{
				if (c.owner == this && c.routine.GetType().Name.StartsWith("<" + methodName + ">"))
				{
					c.done = true;
				}
			}
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { target = this, methodName = methodName, time = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.target == this && i.methodName == methodName);
		}
	}

	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal float resumeTime;
		internal int frame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Advance()
		{
			try
			{
				done = done || !routine.MoveNext();
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
			}
			frame = Time.frameCount;
			// Only WaitForSeconds delays a coroutine here. Any other yielded value, a Coroutine
			// included, resumes it on the next frame, unlike Unity, which waits for a yielded
			// Coroutine to finish.
			WaitForSeconds wait = done ? null : routine.Current as WaitForSeconds;
			resumeTime = wait != null ? Time.time + wait.seconds : Time.time;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
