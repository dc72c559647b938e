/*
 * Lays a list of cards out in a grid on a plane, starting from the saved ZoomDiscard0 transform,
 * and records each card's previous destination so Unzoom can tween the cards back. The up and down
 * scroller buttons shift the whole grid one row at a time when there are more rows than fit. In
 * modal mode, destroying the zoomed cards is queued as an animation after the return tweens.
 * Zooming is refused while the plane is already shown or the UI is animating.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityExtensions;

public class DiscardPlane : MonoBehaviour {
		public AppUi Ui;
		SaveTransform mZoomDiscard0;
		List<SaveTransform> mOldLocs;
		List<GameCard> mZoomCards;
		public ButtonScript UpScroller;
		public ButtonScript DownScroller;
		int mScrollPos;
		public GuiLabel Label;
		
		public bool ModalMode = false;
	
		public float xSpace = 0.5f;
		public float ySpace = 1.5f;

		public static int NumRows = 2;
		public static int NumCols = 5;
	
		void Start () {
				mZoomDiscard0 = SaveTransform.SaveLoc (Ui, "ZoomDiscard0");
				UpScroller.Visible = false;
				DownScroller.Visible = false;
				Visible = false;
				Label.text = string.Empty;
		}
	
		void ShowScrollers ()
		{
				// The row index is zero-based. Seven cards give (7-1)/5 = row 1, so at scroll 0
				// with NumRows 2 the down button stays hidden, because 1 - 0 < 2.
				UpScroller.Visible = mScrollPos > 0;
				int nRows = (mZoomCards.Count - 1) / NumCols;
				DownScroller.Visible = (nRows - mScrollPos) >= NumRows;
		}
	
		public void ScrollUp ()
		{
				ScrollBy (-1);
		}
	
		public void ScrollDown ()
		{
				ScrollBy (1);
		}
	
		void ScrollBy (int delta)
		{
				mScrollPos += delta;
				Ui.BeginAnim (0);
				for (int i = 0; i < mZoomCards.Count; i++) {
						GameCard gc = mZoomCards [i];
						// Each scroll step moves every card 1.5 units along z from its grid slot.
						GetZoomDiscardLoc (i).Offset (0, 0, 1.5f * mScrollPos).TweenTo (gc, 0.5f);
				}
				Ui.CommitAnim ();
				ShowScrollers ();
		}
	
		void Update ()
		{
		}

		public void OnMouseDown() {
			// Unzooms only when no IMGUI control holds the mouse, so clicks on GUI buttons over
			// the plane are ignored.
			if(GUIUtility.hotControl == 0) {
				Unzoom();
			}
		}

		public bool Visible {
			get { return this.renderer.enabled; }
			set {
					this.renderer.enabled = value;
					this.collider.enabled = value;
			}
		}
		
		public SaveTransform GetZoomDiscardLoc (int i)
		{
				// With five columns, index 7 falls in column 2, row 1, which gives x = 1.0 and z =
				// -1.5 with the default spacing.
				float x = xSpace * (i % NumCols);
				float y = -(i / NumCols) * ySpace;
				return mZoomDiscard0.Offset (x, 0, y);
		}
		
		void ZoomCardsImpl(string alabel, List<GameCard> cards) {
			mScrollPos = 0;
			Visible = true;

			mOldLocs = new List<SaveTransform>();
			// Copies the list so that later changes to the caller's list do not change what Unzoom
			// restores.
			mZoomCards = new List<GameCard>(cards);
			
			Ui.BeginAnim (0);
			for (int i = 0; i < cards.Count; i++) {
				GameCard fgc = cards [i];
				mOldLocs.Add (CardScript.Get(fgc).DestLoc);
				GetZoomDiscardLoc (i).TweenTo (fgc, 0.5f);
			}
			Ui.CommitAnim ();
			ShowScrollers();
			Label.text = alabel;
		}
	
		public void ZoomCards (string alabel, List<GameCard> cards)
		{
				if (Visible || Ui.IsAnimating())
						return;
				ModalMode = false;
				Debug.Log ("ZoomCards() called");
				
				ZoomCardsImpl(alabel, cards);
		}

		public void ZoomCardsModal (string alabel, List<GameCard> cards)
		{
				if (Visible || Ui.IsAnimating())
						return;
				ModalMode = true;
				Debug.Log ("ZoomCardsModal() called");
				
				ZoomCardsImpl(alabel, cards);
		}
	
		public void Unzoom ()
		{
				if (!Visible)
						return;

				Ui.BeginAnim (0);
				for (int i = 0; i < mZoomCards.Count; i++) {
						GameCard fgc = mZoomCards [i];
						mOldLocs [i].TweenTo (fgc, 0.5f);
				}
				Ui.CommitAnim ();
				if(ModalMode) {
					Ui.AddAnim(new DelegateAnim(delegate(){
						Debug.Log ("DESTROYING UnzoomModal! " + mZoomCards.Count);
						foreach(GameCard gc in mZoomCards) {
							Destroy(gc.gameObject);
						}
					}));
				}
				Visible = false;
				UpScroller.Visible = false;
				DownScroller.Visible = false;
				Label.text = string.Empty;
		}
}
