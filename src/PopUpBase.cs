/*
 * Runs a pop-up panel of Buttons: each frame Update reads the mouse in top-left coordinates and
 * HandleButtons turns left-button down, up and hold states into Press, Release and Hold calls on
 * the buttons under the pointer. pressedButton and heldButton carry state between frames, the
 * first set on mouse down and the second following the pointer while the button is held.
 * SetActiveLayer enables and shows only buttons whose layer mask matches, and Draw paints the
 * background and every button during repaint events.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpBase : MonoBehaviour {

	public enum HoldEvent {
		OnHold, OnHoldEnter, OnHoldExit, None
	}

	public Texture2D background;
	protected List<Button> buttons = new List<Button>();
	public Rect area;
	public bool active;
	private Button pressedButton;
	private Button heldButton;
	
	// input
	protected Vector2 mousePosition;
	protected Vector2 previousMousePosition;
	
	// layers stuff
	public int activeLayer = int.MaxValue;
	
	public PopUpCloseHandler OnClosePopup;

	public virtual void Update () {
		if (!this.active)
			return;
		
		previousMousePosition = mousePosition;
		// Input.mousePosition has its origin at the bottom-left, so y is flipped to match the
		// top-left rects buttons use.
		this.mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		
		HandleButtons(mousePosition, previousMousePosition);
	}
	
	public virtual void SetupButtons () {
	}
	
	public void SetActiveLayer (int layer) {
		// Example: layer 2 gives mask 4, so a button with layer 5 (bits 0 and 2) stays active and
		// one with layer 1 is hidden.
		activeLayer = (1 << layer);
		for (int i=0; i<buttons.Count; i++) {
			if (IsButtonOnActiveLayer(buttons[i])) {
				buttons[i].active = true;
				buttons[i].hidden = false;
			} else {
				buttons[i].active = false;
				buttons[i].hidden = true;				
			}
		}
	}
	
	public bool IsButtonOnActiveLayer (Button b) {
		return ((activeLayer & b.layer) != 0);
	}
	
	public void HandleButtons (Vector2 mousePosition, Vector2 previousMousePosition) {
		
		// Check to see if it was the button press  
		if (this.active) {
			if (this.buttons.Count == 0)
				return;
			
			if (Input.GetMouseButtonDown(0)) {
				// The first active button in list order under the pointer wins where areas
				// overlap.
				for (int i=0; i<this.buttons.Count; i++) {
					Button b = this.buttons[i];
					if (b.Area.Contains(mousePosition) && b.active) {
						b.Press(true);
						pressedButton = b;
						heldButton = b;
						break;
					}
				}
			} else if (Input.GetMouseButtonUp(0)) {
				if (pressedButton != null) {
					if (pressedButton.Area.Contains(mousePosition) && pressedButton.active) {
						pressedButton.Release(true);
					} else {
						pressedButton.Release(false);
					}
				}
				if (heldButton != null) {
					// If heldButton is the same active button, the release above already cleared
					// its isPressed, so this call fires no callbacks.
					heldButton.Release(false);
				}
				// After a drag, the button under the finger gets a release in its area, so lifting
				// over a new button fires its release-in-area callback; the pressed button had its own.
				foreach (Button button in this.buttons) {
					if (button.Area.Contains(mousePosition) && button.active) {
						if (button != pressedButton)
							button.Release(true);
						break;
					} 
				}
				pressedButton = null;
				heldButton = null;
			} else if (Input.GetMouseButton(0)) { // if still holding
				foreach (Button button in this.buttons) {
					if (!button.active)
						continue;
					
					HoldEvent eventState = HoldEvent.None;
					if (button.Area.Contains(mousePosition)) {	
						// Comparing this frame's and last frame's pointer positions tells staying
						// inside, entering and leaving apart.
						if (button.Area.Contains(previousMousePosition)) {
							eventState = HoldEvent.OnHold;
						} else {
							eventState = HoldEvent.OnHoldEnter;	
						}
					} 
					
					else if (button.Area.Contains(previousMousePosition)) {
						eventState = HoldEvent.OnHoldExit;	
					} 
					
					if (eventState == HoldEvent.OnHoldEnter) {	
						if (heldButton != null && heldButton != button) {
							heldButton.HoldExit();
							heldButton.Release(false);
						}
						heldButton = button;
						heldButton.HoldEnter();
						// Enter and hold stop the scan at the first matching button, while an exit
						// does not, so a button left this frame and one entered later in the list
						// are both handled.
						break;
					} else if (eventState == HoldEvent.OnHold) {
						if (heldButton != null && heldButton != button) {
							heldButton.HoldExit();
							heldButton.Release(false);
						}
						heldButton = button;
						heldButton.Hold();
						break;
					} else if (eventState == HoldEvent.OnHoldExit) {
						if (button == heldButton) {
							// Release runs while isPressed is still set, so onReleaseCallBack
							// fires before the hold-exit handlers.
							heldButton.Release(false);
							heldButton.HoldExit();
							heldButton = null;
						}
					}
				}
			}
		}
	}
	
	public virtual void Draw() {
		if (Event.current.type!= EventType.Repaint) {
			return;
		} else {
			if (background)
				Graphics.DrawTexture(this.area, background);
			
			foreach (Button button in buttons) {
				button.Draw();
			}
		}
	}
	
}
