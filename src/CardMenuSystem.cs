/*
 * Shows a pop-up menu of card images for a choice. ShowMenu spawns one copy per option over the
 * source card on the menu camera, tweens each copy to a preset slot, and pushes a
 * PromptCardChoiceInputHandler that routes clicks back here. CardClicked maps the clicked copy to
 * its index and hands it to the stored callback after HideMenu tears the menu down. Slot layouts
 * are read once in Start, so Start must run before ShowMenu.
 */
using UnityEngine;
using System.Collections.Generic;
using Launchie;

public class CardMenuSystem:MonoBehaviour
{	
	public Camera mMenuCamera;
	public GameObject cancelPlane;
	public GameObject cardPrefab;
	public AppUi	ui;
	
	object	mData;
	SaveTransform[][] mLocs;
	
	List<GameObject>	mGameObjects;
	List<Holoville.HOTween.IHOTweenComponent>	mTweeners;
	PromptCallback	mCallback;

	public void Start()
	{		
		// Jagged table indexed first by option count and then by option. Row i holds i slots named
		// "MenuLoc{i}-{j}", so row 3 reads MenuLoc3-0 to MenuLoc3-2. Row 0 is empty and there is
		// no row past 4, so a menu holds at most four options.
		mLocs = new SaveTransform[5][];
		for (int i=0; i<5;i++)
		{
			mLocs[i] = new SaveTransform[i];
			for (int j=0; j<i; j++)
			{
				string name = "MenuLoc"+i+"-"+j;
				mLocs[i][j] = SaveTransform.SaveLoc(ui, name);
			}
		}
	}
	
	public bool IsSelectableGameObject(GameObject gobj)
	{
		// mGameObjects is first set by ShowMenu, so this must not be called before a menu has been
		// shown.
		for (int i=0; i<mGameObjects.Count; i++)
		{
			if (gobj==mGameObjects[i])
			{
				return true;
			}
		}
		return false;
	}
	public void ShowMenu(GameCard srcCard, object adata, Texture2D[] choices, PromptCallback callback, bool cancellable)
	{
		Debug.Log("Showing card menu system");
		mCallback = callback;
		mData = adata;
		
		mMenuCamera.enabled = true;

		cancelPlane.collider.enabled = true;
		cancelPlane.renderer.enabled = true;
		ui.EnableGrayScale = true;
		
		// Takes the source card's screen point from the main camera and projects it back through
		// the menu camera, so the copies start where the card appears on screen.
		Vector3 pos = Camera.main.WorldToScreenPoint(srcCard.gameObject.transform.position);
		pos = mMenuCamera.ScreenToWorldPoint(pos);
		
		mGameObjects = new List<GameObject>();
		mTweeners = new List<Holoville.HOTween.IHOTweenComponent>();
		
		for (int i=0; i<choices.Length; i++)		
		{
			var go = (GameObject)GameObject.Instantiate(cardPrefab, pos, srcCard.gameObject.transform.rotation); 
			go.transform.localScale = srcCard.gameObject.transform.localScale;
			go.layer = 10; // UI Layer
			var cs = go.GetComponent<CardScript>();
			cs.ui = ui;
			cs.SetFront(choices[i]);
			// A landscape card's slot is turned 90 degrees about Y to match its orientation.
			SaveTransform loc = mLocs[choices.Length][i];
			if (srcCard.def.IsLandscape)
			{
				loc = loc.RotateY(90);
			}
			
			// This has to be delayed until next frame, otherwise
			// the tween end position is messed up.
			StartCoroutine(AppUtils.OnNextFrame(delegate() { 
				// go and loc are declared inside the loop, so each delayed closure tweens its own
				// copy to its own slot.
				mTweeners.Add(loc.CreateTweener(go, 0.2f));
			}));
			
			
			cs.DestLoc = loc;			
			mGameObjects.Add(go);
		}
		
		ui.PushInputHandler(new PromptCardChoiceInputHandler(ui, adata, callback, cancellable));
	}

	public bool CardClicked(CardScript cs)
	{
		// An empty list means the next-frame callbacks have not run yet. Clicks are ignored until
		// every tween exists and has finished.
		if (mTweeners.Count==0)
		{
			return false;
		}
		foreach (var t in mTweeners)
		{
			if (!t.isEmpty && !t.isComplete)
			{
				return false;
			}
		}
		
		for (int i=0; i<mGameObjects.Count; i++)
		{
			if (cs.gameObject==mGameObjects[i])
			{
				// The menu is torn down and its handler popped before the callback runs, so
				// anything the callback pushes sits above the handler that was below this menu.
				ui.cardMenuSystem.HideMenu(false);
				ui.PopInputHandler();
				// The result is the option's position in the choices array passed to ShowMenu.
				mCallback(mData, i);			
				return true;
			}
		}
		return false;
	}
	
	public void HideMenu(bool cancel)
	{
		cancelPlane.renderer.enabled = false;
		cancelPlane.collider.enabled = false;
		
		mMenuCamera.enabled = false;
		ui.EnableGrayScale = false;

		ui.CancelPlayCard(cancel);
        
		foreach (var go in mGameObjects)
		{
			GameObject.Destroy(go);
		}
	}

}
