// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and Gyroscope: the host sets the mouse, the touches, the
// keys and the gyro for each frame; the Down and Up queries hold only on the frame of the change.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// Only these keys exist, and their numeric values differ from Unity's KeyCode, so a key stored
	/// or compared as an int does not match Unity's.
	/// </summary>
	public enum KeyCode
	{
		None,
		A,
		D,
		E,
		Q,
		S,
		W,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow
	}

	public struct Touch
	{
		public Touch(Vector2 position, TouchPhase phase)
		{
			this.position = position;
			this.phase = phase;
		}

		public Vector2 position { get; private set; }

		public TouchPhase phase { get; private set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }

		public Quaternion attitude { get; set; } = Quaternion.identity;

		public Vector3 gravity { get; set; } = Vector3.down;
	}

	public static class Input
	{
		static readonly bool[] buttons = new bool[3];
		static readonly bool[] previousButtons = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static void SetTouches(params Touch[] frameTouches)
		{
			touches = frameTouches;
		}

		public static void SetMouseButton(int button, bool down)
		{
			buttons[button] = down;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				keys.Add(key);
			}
			else
			{
				keys.Remove(key);
			}
		}

		public static bool GetMouseButton(int button)
		{
			return buttons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return buttons[button] && !previousButtons[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !buttons[button] && previousButtons[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !previousKeys.Contains(key);
		}

		internal static void EndFrame()
		{
			buttons.CopyTo(previousButtons, 0);
			previousKeys.Clear();
			previousKeys.UnionWith(keys);
		}

		internal static void Reset()
		{
			System.Array.Clear(buttons, 0, 3);
			System.Array.Clear(previousButtons, 0, 3);
			keys.Clear();
			previousKeys.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
			gyro = new Gyroscope();
		}
	}
}
