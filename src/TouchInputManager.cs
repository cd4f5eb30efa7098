/*
 * Reads the first touch every frame and sorts it into at most one TouchInputEvent, kept in
 * currentEvent. Because currentEvent is reset at the start of each Update, the DidSwipeOccur,
 * DidTapOccur and DidTouchStart queries only report the current frame. A Swipe collects positions
 * from the moment the touch begins. Once it holds enough points, it is classified by its dominant
 * axis. When a swipe ends, it moves to lastSwipe, so later calls can still read its start point.
 */
using UnityEngine;

public class TouchInputManager : MonoBehaviour
{
	public enum TouchInputEvent {SwipeLeft, SwipeRight, SwipeUp, SwipeDown, Swipe, TouchStart, Tap, None}; 
	
	public static TouchInputManager touchInputManager;
	
	private Vector2 lastTapLocation = new Vector2(-1.0f, -1.0f);
	private TouchInputEvent currentEvent = TouchInputEvent.None;
	
	// To determine direction we need at least this many touch points
	private int swipePointToRegister = 5;
	
	Swipe swipe;
	public Swipe lastSwipe;
	
	string info = string.Empty;
	
	void Start()
	{
		if (touchInputManager == null)
		{
			touchInputManager = this;
		}
	}
	
	void Update ()
	{
		// Clearing here makes each event last exactly one frame. Callers must poll during the
		// frame it happened.
		currentEvent = TouchInputEvent.None;
		
		if (Input.touchCount > 0)
		{
			// we are only interested in the first touch.
			Touch touch = Input.GetTouch(0);
			switch (touch.phase)
			{
			case TouchPhase.Began:
				StartSwipe(touch);
				currentEvent = TouchInputEvent.TouchStart;
				break;
			case TouchPhase.Moved:
				if (swipe != null)
				{
					SwipeMoved(touch);
				}
				break;
			case TouchPhase.Stationary:
				if (swipe != null)
				{
					SwipeMoved(touch);
				}
				break;
			case TouchPhase.Ended:
				if (swipe != null && swipe.IsTap() && currentEvent == TouchInputEvent.None)
				{
					currentEvent = TouchInputEvent.Tap;
					lastTapLocation = swipe.GetAveragePosition();
				}
				EndSwipe();
				break;
			case TouchPhase.Canceled:
				EndSwipe();
				break;
			}
		}
	}
	
	void StartSwipe(Touch t)
	{
		swipe = new Swipe(Time.time);
		swipe.swipePoints.Add(t.position);
	}

	void SwipeMoved(Touch t)
	{
		if (swipe != null)
		{						
			swipe.swipePoints.Add(t.position);
			// From the fifth point on, the swipe is evaluated on every move. A nonzero direction
			// ends it, so later moves of the same touch are ignored until a new Began.
			if (swipe.swipePoints.Count >= swipePointToRegister)
			{
				TouchInputEvent te = EvaluateSwipe(swipe);
				if (te != TouchInputEvent.None)
				{
					currentEvent = te;
					EndSwipe();
				}
			}			
		}	
	}

	void AddSwipePoint(Touch t)
	{
		if (swipe != null && swipe.swipePoints.Count < swipePointToRegister - 1)
		{
			swipe.swipePoints.Add(t.position);
		}	
	}
	
	void EndSwipe()
	{
		if (swipe != null)
		{
			lastSwipe = swipe;
			swipe = null;
		}			
	}
	
	TouchInputEvent EvaluateSwipe(Swipe s)
	{
		if (s != null)
		{
			if (s.swipePoints.Count > 0)
			{
				Vector2 direction = s.GetAverageDirection();
			
				if (direction != Vector2.zero)
				{
					float absX = Mathf.Abs(direction.x);
					float absY = Mathf.Abs(direction.y);
					
					// A tie between the axes falls to vertical. For example, direction (3, -3)
					// yields SwipeDown.
					if (absX > absY)
					{
						// horizontal
						if (direction.x > 0)
						{
							return TouchInputEvent.SwipeRight;
						} else
						{
							return TouchInputEvent.SwipeLeft;
						}
					} else
					{
						// vertical	
						if (direction.y > 0)
						{
							return TouchInputEvent.SwipeUp;							
						} else
						{
							return TouchInputEvent.SwipeDown;
						}
					}
				}
			}
		}
		return TouchInputEvent.None;		
	}

	public bool DidSwipeOccur(TouchInputEvent swipeType)
	{
		return (swipeType == currentEvent);
	}

	public bool DidTapOccur()
	{
		return (currentEvent == TouchInputEvent.Tap);
	}

	/// <summary>
	/// On the Began frame, this reads the swipe just created by StartSwipe, so the position is the
	/// new touch point.
	/// </summary>
	public bool DidTouchStart(out Vector2 touchPosition)
	{
		touchPosition = GetLastSwipeStart();
		return (currentEvent == TouchInputEvent.TouchStart);
	}
	
	public Swipe GetLastSwipe()
	{
		return lastSwipe;
	}
	
	/// <summary>
	/// Flips y against Screen.height for a top-left origin. For example, on a 1080-high screen,
	/// (100, 200) becomes (100, 880). Returns (-1, -1) when neither swipe has points.
	/// </summary>
	public Vector2 GetLastSwipeStart()
	{
		// For some reason swipe point y-axis are inverted
		if (swipe != null && swipe.swipePoints.Count >= 0) 
		{
			return new Vector2(swipe.swipePoints[0].x, Screen.height - swipe.swipePoints[0].y);
		}
		else
		{
			
			if (lastSwipe != null && lastSwipe.swipePoints.Count > 0) 
			{
				return new Vector2(lastSwipe.swipePoints[0].x, Screen.height - lastSwipe.swipePoints[0].y);
			}
			else
			{
				return new Vector2(-1, -1);
			}
		}
	}
		
}
