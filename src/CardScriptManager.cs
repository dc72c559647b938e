/*
 * Each frame, casts a ray from the main camera through the mouse and sends enter and exit to the
 * MouseHandlerScript it hits, so at most one handler is hovered at a time.
 */
using UnityEngine;

public class CardScriptManager : MonoBehaviour
{
	public AppUi	ui;
		
    MouseHandlerScript mLastHit;

	void exitLastHit()
	{
		if (mLastHit != null)
		{
			mLastHit.HandleMouseExit();
			mLastHit = null;
		}
	}
	
	public void Update()
    {
		RaycastHit hitInfo;		
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo))
		{
			// A hit on an object without the component counts as no handler, so the previous
			// handler still gets its exit.
			var hit = hitInfo.collider.gameObject.GetComponent<MouseHandlerScript>();
			if (hit != mLastHit) 
			{
				exitLastHit();			
				mLastHit = hit;
				if (mLastHit != null)
				{
					mLastHit.HandleMouseEnter();
				}
			}
			
		}
		else
		{
			exitLastHit();
		}
		    
    }
}
