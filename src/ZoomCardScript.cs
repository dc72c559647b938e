/*
 * Shows one enlarged card at a time by tweening this object between an offscreen pose and a saved
 * zoom pose over half a second; clicking its collider hides it.
 */
using UnityEngine;

public class ZoomCardScript : MonoBehaviour {

	SaveTransform mStartLoc;
	SaveTransform mEndLoc;

	public AppUi ui;
	public Renderer cardRenderer;
	public Collider UnzoomCollider;

	GameCard mCard;

	public bool frozen;

	public static ZoomCardScript Instance;
	
	// Use this for initialization
	void Start () {
		UnzoomCollider.enabled = false;
		// The start pose is the zoom pose shifted by (-10,0,0), and the object begins there.
		mEndLoc = new SaveTransform(ui,transform,"zoom");
		mStartLoc = mEndLoc.Offset(-10,0,0);
		mStartLoc.MoveTo(gameObject.transform);
		Instance = this;
	}
	
	public void ZoomCard(GameCard gc) {
		// Ignored while a card is shown; Base cards are turned 90 degrees about Y.
		if (mCard == null && gc != null) {
			Debug.Log("Showing Zoom Card "+gc);
			mCard = gc;
			SaveTransform st = mEndLoc;
			if (gc.def.cardType == CardType.Base) {
				st = st.RotateY(90);
			}
			st.CreateTweener(gameObject,0.5f);
			cardRenderer.enabled = true;
			cardRenderer.material.mainTexture = (Texture)Resources.Load("hires/"+gc.def.name);
			UnzoomCollider.enabled = true;
		}
	}
	
	public void UnzoomCard() {
		if (frozen) return;
		Debug.Log("Hiding Zoom Card");
		mCard = null;
		mStartLoc.CreateTweener(gameObject,0.5f);
		UnzoomCollider.enabled = false;
	}
	
	public bool IsZoomed { get { return mCard != null; } }
	
	public void OnMouseDown() { UnzoomCard(); }
}
