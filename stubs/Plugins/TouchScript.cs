// Stand-in for the TouchScript plug-in's FlickGesture: watches the first touch and, when it ends within half a second
// of its start having moved far enough, sets the flick vector (pixels) and time (seconds) and raises StateChanged.
using System;
using TouchScript.Events;
using UnityEngine;

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public Gestures.Gesture.GestureState State;
	}
}

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Possible,
			Recognized,
			Failed
		}

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		protected void RaiseStateChanged(GestureState state)
		{
			if (StateChanged != null)
			{
				StateChanged(this, new GestureStateChangeEventArgs { State = state });
			}
		}
	}

	public class FlickGesture : Gesture
	{
		const float MaxTime = 0.5f;
		const float MinDistance = 100f;
		bool tracking;
		Vector2 startPosition;
		float startTime;

		public Vector2 ScreenFlickVector { get; private set; }

		public float ScreenFlickTime { get; private set; }

		void Update()
		{
			if (Input.touchCount == 0)
			{
				return;
			}
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				tracking = true;
				startPosition = touch.position;
				startTime = Time.time;
			}
			else if (touch.phase == TouchPhase.Canceled)
			{
				tracking = false;
			}
			else if (touch.phase == TouchPhase.Ended && tracking)
			{
				tracking = false;
				Vector2 flick = touch.position - startPosition;
				float duration = Time.time - startTime;
				if (duration <= MaxTime && flick.magnitude >= MinDistance)
				{
					ScreenFlickVector = flick;
					ScreenFlickTime = duration;
					RaiseStateChanged(GestureState.Recognized);
				}
			}
		}
	}
}
