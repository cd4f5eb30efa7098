/*
 * Holds a screen rectangle, two textures and optional callbacks for a clickable element, and turns
 * Press, Hold, HoldEnter, HoldExit and Release calls from an input handler into those callbacks.
 * The private isPressed flag links the calls: Press, Hold and HoldEnter set it, Release fires its
 * click responses only while it is set and then clears it, and it picks the texture GetTexture
 * returns. ClipArea trims both the drawn rectangle and the matching part of the source texture
 * rect, and Draw uses that trimmed pair while clipped is set. ChildButton places its rectangle
 * relative to a parent button's area.
 */
using UnityEngine;

public class Button {
	public delegate void ButtonResponse(Button button);
	public delegate void ClickEvent();
	/// <summary>
	/// Parameterless handlers run before the matching ButtonResponse callbacks, which receive this
	/// button.
	/// </summary>
	private ClickEvent OnClick;
	private ClickEvent OnRelease;
	private ClickEvent OnHold; 
	private ClickEvent OnHoldEnter; 
	private ClickEvent OnHoldExit; 
	/// <summary>
	/// buttonResponse runs only on a release inside the area, onReleaseCallBack on any release of a
	/// pressed button, and onReleaseInAreaCallBack on any release inside the area even if the
	/// button was not pressed.
	/// </summary>
	private ButtonResponse buttonResponse;
	private ButtonResponse onClickCallBack;
	private ButtonResponse onReleaseCallBack;
	private ButtonResponse onReleaseInAreaCallBack;
	private ButtonResponse onHoldCallback;
	private ButtonResponse onHoldEnterCallback;
	private ButtonResponse onHoldExitCallback;
	private Texture2D buttonTexture;
	private Texture2D pressedTexture;
	private bool isPressed = false;
	public Rect area;
	protected Rect clippedArea;
	/// <summary>
	/// Normalized texture coordinates (0..1) of the part of the texture to draw; the default covers
	/// the whole texture.
	/// </summary>
	protected Rect source = new Rect(0, 0, 1, 1);
	protected Rect clippedSource = new Rect(0,0,1,1);
	protected bool clipped;
	public bool active = true;
	public bool hidden = false;
	/// <summary>
	/// layer is a bit mask tested against PopUpBase.activeLayer, so 1 is bit 0 and a value of 5
	/// would put the button on layers 0 and 2.
	/// </summary>
	public int layer = 1; // default layer is layer 0
	public int ID = -1;
	public bool isChild = false;
	
	public Button(Rect area, ClickEvent OnClick, ClickEvent OnRelease, Texture2D buttonTexture, Texture2D pressedTexture = null) {
		this.area = area;
		this.clippedArea = area;
		this.OnClick = OnClick;
		this.OnRelease = OnRelease;
		this.buttonTexture = buttonTexture;
		this.pressedTexture = pressedTexture;
}
	
	public virtual Rect Area {
		get {
			return area;
		}
	}
	
	public virtual Vector2 Position {
		get {
			return new Vector2(area.x, area.y);
		}
	}
	
	public void SetSourceRect (Rect source) {
		this.source = source;
	}
	
	public void SetOnHold(ClickEvent OnHold) {
		this.OnHold = OnHold;
	}
	
	public void SetOnHoldEnter(ClickEvent OnHoldEnter) {
		this.OnHoldEnter = OnHoldEnter;
	}
	
	public void SetOnHoldExit(ClickEvent OnHoldExit) {
		this.OnHoldExit = OnHoldExit;
	}
	
	public void SetButtonResponse(ButtonResponse buttonResponse) {
		this.buttonResponse = buttonResponse;
	}
	
	public void SetClickResponseCallback(ButtonResponse clickResponse) {
		this.onClickCallBack = clickResponse;
	}
	
	/// <summary>
	/// Unlike SetClickResponseCallback, this chains the new delegate after any existing ones, so
	/// each added callback runs on every click.
	/// </summary>
	public void AddClickResponseCallback(ButtonResponse clickResponse) {
		if (this.onClickCallBack == null)
			this.onClickCallBack = clickResponse;
		else
			this.onClickCallBack += clickResponse;
	}
	
	public void SetReleaseResponseCallback(ButtonResponse releaseResponse) {
		this.onReleaseCallBack = releaseResponse;
	}
	
	public void SetReleaseInAreaResponseCallback(ButtonResponse releaseResponse) {
		this.onReleaseInAreaCallBack = releaseResponse;
	}
	
	public void SetOnHoldCallBack(ButtonResponse OnHold) {
		this.onHoldCallback = OnHold;
	}
	
	public void SetOnHoldEnterCallback(ButtonResponse OnHoldEnter) {
		this.onHoldEnterCallback = OnHoldEnter;
	}
	
	public void SetOnHoldExitCallBack(ButtonResponse OnHoldExit) {
		this.onHoldExitCallback = OnHoldExit;
	}
	
	/// <summary>
	/// Click handlers run only when initiallyInArea is true; without it the press just changes the
	/// texture and arms a later Release. Inactive buttons ignore the call.
	/// </summary>
	public void Press(bool initiallyInArea = false) {
		if (this.active) {
			this.isPressed = true;
			if (initiallyInArea) {
				if (this.OnClick != null)
					this.OnClick();
				if (this.onClickCallBack != null)
					this.onClickCallBack(this);
			}

		}
	}
	
	public void HoldEnter() {
		if (this.active) {
			this.isPressed = true;
			if (this.OnHoldEnter != null)
				this.OnHoldEnter();
			if (this.onHoldEnterCallback != null)
				this.onHoldEnterCallback(this);
		}
	}
	
	public void Hold() {
		if (this.active) {
			this.isPressed = true;
			if (this.OnHold != null)
				this.OnHold();
			if (this.onHoldCallback != null)
				this.onHoldCallback(this);
		}
	}
	
	/// <summary>
	/// Clearing isPressed here means a Release called afterwards fires none of its pressed-only
	/// callbacks.
	/// </summary>
	public void HoldExit() {
		if (this.active) {
			this.isPressed = false;
			if (this.OnHoldExit != null)
				this.OnHoldExit();
			if (this.onHoldExitCallback != null)
				this.onHoldExitCallback(this);
		}
	}
	
	/// <summary>
	/// Changes only the pressed state, and so the texture, firing no callbacks and ignoring active.
	/// </summary>
	public void PressWithoutResponse() {
		this.isPressed = true;
	}
	
	public void Release(bool wasInArea = true) {
		
		if (this.isPressed && this.active) {
			if (wasInArea) {
				if (this.OnRelease != null)
					this.OnRelease();
				if (this.buttonResponse != null) {
					this.buttonResponse(this);
				}
			}
			// Runs whether or not the release was in the area, as long as the button was pressed.
			if (onReleaseCallBack != null)
				onReleaseCallBack(this);
			
			this.isPressed = false;
		}
		// Checked outside the isPressed test, so this fires when the pointer is lifted over a
		// button that was never pressed, which PopUpBase uses after a drag.
		if (this.active && wasInArea && this.onReleaseInAreaCallBack != null)
			this.onReleaseInAreaCallBack(this);
	}
	
	public void ReleaseWithoutResponse() {
		this.isPressed = false;
	}

	public Texture2D GetTexture()
	{
		if (this.isPressed && this.pressedTexture != null)
			return this.pressedTexture;
		return this.buttonTexture;
	}

	public void SetTexture(Texture2D tex) {
		this.buttonTexture = tex;
	}
	
	public void SetTexturePressed(Texture2D tex) {
		this.pressedTexture = tex;
	}
	
	public void ClipArea(float leftClip = 0, float rightClip = 0, float topClip = 0, float bottomClip = 0)
	{
		// All-zero clips are treated as no clipping.
		if (leftClip == 0 && rightClip == 0 && topClip == 0 && bottomClip == 0) {
			DeClipArea();
			return;
		} else
			this.clipped = true;
		
		// Screen rects grow downward, so topClip moves y. Example: area (0,0,100,50) with leftClip
		// 10 and rightClip 20 gives (10,0,70,50).
		this.clippedArea = new Rect(this.area.x + leftClip, this.area.y + topClip, this.area.width - rightClip - leftClip, this.area.height - bottomClip - topClip);
	
		float pixelLeftClipRatio = leftClip/this.area.width;
		float pixelWidthClippedRatio = 1.0f - (leftClip + rightClip)/this.area.width;
		// Texture source rects have their origin at the bottom-left, so the bottom clip, not the
		// top one, offsets the source y.
		float pixelBottomClipRatio = bottomClip/this.area.height;
		float pixelHeightClippedRatio = 1.0f - (topClip + bottomClip)/this.area.height;
		
		// Same example with source (0,0,1,1): ratios 0.1 and 0.7 give source x 0.1 and width 0.7,
		// so the visible image is not squashed.
		this.clippedSource = new Rect(
			this.source.x + pixelLeftClipRatio*this.source.width, 
			this.source.y + pixelBottomClipRatio*this.source.height, 
			this.source.width*pixelWidthClippedRatio, 
			this.source.height*pixelHeightClippedRatio);
	}
	
	public void DeClipArea()
	{
		this.clipped = false;
		// clippedSource is left as is; Draw ignores it while clipped is false.
		this.clippedArea = this.area;
	}
	
	public virtual void Draw()
	{
		if (this.hidden)
			return;
		
		Texture2D texture = this.GetTexture();
		if (texture) {
			if (clipped) {
				Graphics.DrawTexture(clippedArea, texture, clippedSource, 0,0,0,0);
			} else {
				Graphics.DrawTexture(area, texture, source, 0,0,0,0);
			}
		}
	}
}

public class ChildButton : Button {

	private Button parent = null;
	private bool extendParent = false;

		
	/// <summary>
	/// area is in the parent's coordinate space and the parent is read on each access, so moving
	/// the parent moves the child.
	/// </summary>
	public ChildButton(Button parent, Rect area, ClickEvent OnClick, ClickEvent OnRelease, Texture2D buttonTexture, Texture2D pressedTexture = null) : base (area, OnClick, OnRelease, buttonTexture, pressedTexture){
		this.parent = parent;
		this.isChild = true;
	}
	
	public override Rect Area {
		get {
			// PopUpBase hit-tests with Area, so the child's clickable region follows its parent.
			return this.GetRelativeRect();
		}
	}
	
	public override Vector2 Position {
		get {
			if (this.parent != null)
				return new Vector2(parent.area.x + area.x, parent.area.y + area.y);
			else
				return new Vector2(area.x, area.y);
		}
	}
	
	/// <summary>
	/// Example: local (5,5,20,20) under a parent at (100,40) gives (105,45,20,20).
	/// </summary>
	public Rect GetRelativeRect () {
		Rect retVal = clipped ? clippedArea : area;
		if (this.parent != null) {
			retVal.x += this.parent.area.x;
			retVal.y += this.parent.area.y;
		}
		return retVal;
	} 

	public override void Draw()
	{
		// A hidden parent also hides the child.
		if (this.hidden || this.parent.hidden)
			return;
		
		Texture2D texture = this.GetTexture();
		if (texture) {
			if (clipped) {
				Graphics.DrawTexture(this.Area, texture, clippedSource, 0,0,0,0);
			} else {
				Graphics.DrawTexture(this.Area, texture, source, 0,0,0,0);
			}
		}
	}
}
