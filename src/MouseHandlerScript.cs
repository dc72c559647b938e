/*
 * Turns Unity mouse callbacks into click, double click, long press and drag events through a small
 * state machine. Subclasses override the virtual hooks, and Update2 gives them a per-frame hook.
 */
using UnityEngine;

public class MouseHandlerScript : MonoBehaviour
{
	MouseState mMouseState;
	float mLastDownTime;
	Vector3 mMouseDownPos;
	/// <summary>
	/// Starts far in the past so the first click can never count as a double click.
	/// </summary>
	float mLastUpTime = -100;
	
	public bool CardEnabled = true;
	
	bool mMouseOver;

	public bool IsMouseOver {
		get {
			return mMouseOver;
		}
	}
	public Vector3 MouseDownPos {
		get {
			return mMouseDownPos;
		}
	}

	public virtual bool IsDraggable() { 
		if (!CardEnabled)
			return false;		
		return true; 
	}
	public virtual void OnBeginDrag() { }
	public virtual void OnDrag() { }
	public virtual void OnEndDrag() { }
	
	public virtual void OnLongPress() { }
	public virtual void OnClick() { }
	public virtual void OnRightClick() { }
	public virtual void OnDoubleClick() { }
	
	public virtual void HandleMouseEnter()
	{
		mMouseOver = true;
	}
	
	public virtual void HandleMouseExit()
	{
		mMouseOver = false;
	}
	
	public void OnMouseDown()
	{
		if (!CardEnabled)
			return;		
		mMouseState = MouseState.MouseDown;
		mLastDownTime = Time.time;
		mMouseDownPos = Input.mousePosition;
	}
	
	public virtual void Update2() {}
	
	public bool IsDragging {
		get {
			return mMouseState == MouseState.Drag;
		}
	}
	
	public void Update()
	{
		if (CardEnabled)
		{
			if (mMouseState == MouseState.MouseDown)
			{
				Vector3 pos = Input.mousePosition;
				// A drag starts once the mouse has moved 2% of the screen height, about 21.6
				// pixels on a 1080-pixel screen. A press that stays put, or cannot be dragged,
				// becomes a long press after half a second.
				if ((pos-mMouseDownPos).magnitude >= 0.02f*Screen.height && IsDraggable())
				{
					mMouseState = MouseState.Drag;
					OnBeginDrag();
				}
				else if (Time.time - mLastDownTime > 0.5f)
				{
					// Once in LongPress, releasing the mouse fires neither a click nor an end
					// drag.
					mMouseState = MouseState.LongPress;
					OnLongPress();
				}
			}
			else if (mMouseState == MouseState.Drag)
			{
				OnDrag();
			}
		}
		
		// Runs every frame, even when CardEnabled is false.
		Update2();
	}
	
	public void OnMouseUp()
	{
		if (!CardEnabled)
			return;		
		if (mMouseState == MouseState.MouseDown)
		{
			mMouseState = MouseState.NoState;
			// Two releases within 0.5 seconds fire OnDoubleClick instead of a second OnClick.
			if (Time.time - mLastUpTime < 0.5f)
			{
				OnDoubleClick();
			}
			else if (GUIUtility.hotControl == 0)  // prevent buttongs from registerng
			{
				OnClick();
			}
			mLastUpTime = Time.time;
		}
		else if (mMouseState == MouseState.Drag)
		{
			mMouseState = MouseState.NoState;
			OnEndDrag();
		}
	}
}
