/*
 * Browses an array of card definitions one at a time: ZoomCards or ChangeZoomedCards spawns the
 * selected card from cardPrefab and slides it from startPos to this object's position, and
 * ScrollLeft or ScrollRight slide the current card out to one side, destroy it when its tween
 * ends, and bring the neighbour in from the other side. mDefs and mSelIdx hold the array and
 * current index, and each scroller is shown only while a neighbour exists in its direction.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public class ZoomCardScript2 : MonoBehaviour {
	public GameObject zoomPlane;
	public GameObject cardPrefab;
	public bool frozen;
	public Vector3 leftPos;
	public Vector3 rightPos;
	public Vector3	startPos;
	public Vector3 baseRotation;
	public GameObject rightScroller;
	public GameObject leftScroller;
	public bool UseCollider;
	
	
	public float tweenTime = 0.2f;
	GameObject mCenterCard;
	GameCardDef[] mDefs;
	int mSelIdx;


	public int SelectedID { get { return mSelIdx; } }

	public delegate void onSelectionChanged(int id);
	public event onSelectionChanged OnSelectionChanged;
	
	
	void Start() {
		leftScroller.SetActive(false);
		rightScroller.SetActive(false);
	}
	
	GameObject createCard(GameCardDef def, Vector3 pos)
	{
		// Landscape cards get baseRotation applied on top of this object's rotation.
		Quaternion rotation = transform.rotation;
		if (def.IsLandscape)
		{
			rotation = rotation * Quaternion.Euler(baseRotation);
		}
		GameObject o = Instantiate(cardPrefab, pos, rotation) as GameObject;
		
		Texture2D tex = Resources.Load("hires/"+def.name) as Texture2D;
		o.renderer.materials[0].mainTexture = tex;
		
		o.transform.parent = transform;
  		
		return o;
	}
	
	void UpdateScrollers()
	{
		leftScroller.SetActive(mSelIdx > 0);
		rightScroller.SetActive(mSelIdx < mDefs.Length-1);
	}
	
	public void ZoomCards(GameCardDef[] defs, GameCardDef sel) {
		for (int i=0; i<defs.Length; i++)
		{
			// Matched by reference; if sel is not in defs, the first card is shown.
			if (defs[i] == sel)
			{
				ZoomCards(defs,i);
				return;
			}
		}
		ZoomCards(defs, 0);
	}

	public void ZoomCards(GameCardDef[] defs, int idx) 
	{
		// Unlike ChangeZoomedCards, does nothing while a card is already shown.
		if (IsZoomed) return;
		
		mDefs = defs;
		mSelIdx = idx;

		mCenterCard = createCard(mDefs[mSelIdx],transform.position+startPos);
		tween(mCenterCard.transform,Vector3.zero,false);
 		UpdateScrollers();
		
		if (zoomPlane != null) zoomPlane.SetActive (true);
		if (UseCollider) collider.enabled = true;
	}
	
	
	public void ChangeZoomedCards(GameCardDef[] defs, int idx) 
	{
		
		if (mCenterCard != null) DestroyImmediate(mCenterCard);
		
		mDefs = defs;
		mSelIdx = idx;
		
		// With an empty array no card is created; only the scrollers are refreshed.
		if (defs.Length == 0) {
			UpdateScrollers();
			return;
		}
		
		mCenterCard = createCard(mDefs[mSelIdx],transform.position+startPos);
		tween(mCenterCard.transform,Vector3.zero,false);
 		UpdateScrollers();
  		
		if (zoomPlane != null) zoomPlane.SetActive (true);
		if (UseCollider) collider.enabled = true;
	}
	
	void tween(Transform t, Vector3 delta, bool destroyOnComplete)
	{
		// delta is an offset from this object's position, so Vector3.zero brings the card to the
		// centre and leftPos or rightPos send it to a side.
		TweenParms p = new TweenParms().Prop("position",transform.position+delta);

		if (destroyOnComplete)
		{
			p.OnComplete(()=> Destroy(t.gameObject));
		}
		// do this on next frame so that we don't get a Jump on position
		StartCoroutine(AppUtils.OnNextFrame(() =>
			{
				HOTween.To(t,tweenTime,p);
			}));
	}
	
	public void ScrollLeft() {
		if (mSelIdx <= 0) return;
		
		// The outgoing card leaves toward rightPos while the new one enters from leftPos;
		// ScrollRight mirrors this.
		tween (mCenterCard.transform,rightPos,true);
 		
		mSelIdx--;
		mCenterCard = createCard(mDefs[mSelIdx],transform.position+leftPos);
		tween (mCenterCard.transform,Vector3.zero,false);
 		
		// Only scrolling raises OnSelectionChanged; ZoomCards and ChangeZoomedCards set the index
		// without it.
		if (OnSelectionChanged != null) OnSelectionChanged(mSelIdx);
		UpdateScrollers();
 	}
 	
	public void ScrollRight() {		
		if (mSelIdx >= mDefs.Length-1)  return;
		
		tween (mCenterCard.transform,leftPos,true);
 		
		mSelIdx++;
		mCenterCard = createCard(mDefs[mSelIdx],transform.position+rightPos);
		tween (mCenterCard.transform,Vector3.zero,false);
 
		if (OnSelectionChanged != null) OnSelectionChanged(mSelIdx);
		UpdateScrollers();
 	}

	public void UnzoomCard() 
	{
		if (frozen) return;
		Debug.Log("Hiding Zoom Card");
		
		Destroy(mCenterCard);
		mCenterCard = null;
 		mDefs = null;
 
		
		if (zoomPlane != null) zoomPlane.SetActive (false);
		collider.enabled = false;
 		leftScroller.SetActive(false);
		rightScroller.SetActive(false);
	}
	
	public bool IsZoomed { get { return mCenterCard != null; } }
	
	public void OnMouseDown() { UnzoomCard(); }
}
