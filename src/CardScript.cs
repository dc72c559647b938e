/*
 * Drives one card's on-screen object. Gesture callbacks from MouseHandlerScript go to the UI's top
 * input handler, which decides clicks, drags, zoom and tint. A dragged card follows the mouse or a
 * spot the handler supplies, and a refused drop tweens the card back to DestLoc, its resting
 * place. Update2 refreshes the glow tint every frame. ShowCardMenu builds action, ally or scrap
 * options into a prompt, and the answer comes back through cardCallback as a PlayCardMode.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class CardScript : MouseHandlerScript
{
	public GameCard card;
    public TextMesh textMesh;
	public Renderer cardRenderer;
	public Texture2D cardBackTex;
	public AppUi ui;
	public Detonator detonatorPrefab;
	
	bool	mHidden;

    Plane	mDragPlane;
	Vector3 mDragOffset;
	
	SaveTransform mDestLoc;
	
	Vector3	mOffset;
	IHOTweenComponent	mMyTween;
	bool	mVisible = true;
	bool	mZooming;
	
	CardTintStyle	mCurrentStyle;
	public GameObject	mGlowObj;
	public GlowScript mGlowScript;
	public GameObject GlowPrefab;
	public Vector3 glowOffset = new Vector3(0, 0.05f, 0);
	
	/// <summary>
	/// Returns null when there is no card or no object; otherwise returns the first CardScript on
	/// the object or its children.
	/// </summary>
	public static CardScript Get(GameCard gc)
	{
		if (gc==null)
		{
			return null;
		}
		if (gc.gameObject == null)
		{
			return null;
		}
		return gc.gameObject.GetComponentInChildren<CardScript>();
	}
	
	public SaveTransform DestLoc {
		get { return mDestLoc; }
		set {
			mDestLoc = value;
			// Renames the object after the card's location and index, so it can be told apart in
			// the hierarchy.
			if (card == null)
			{
				name = "CardFab : (null)";
			}
			else
			{
				name = "CardFab : "+card.loc+" "+card.LocIdx; 
			}
		}
	}
	
	void addDefs(List<GameCardDef> defs, IEnumerable<GameCard> cards)
	{
		foreach (var c in cards)
		{
			defs.Add(c.def);
		}
	}
	
	public void ZoomMe()
	{
		// Collects the defs of the whole pile the card sits in, and passes this card's def to the
		// zoomer alongside them. The hand is listed only for the local player; any other location
		// shows this card alone.
		var cl = new List<GameCardDef>();
		if (card.loc == CardLoc.CenterRow)
		{
			addDefs(cl, card.game.CenterRowCardList);
		}
		else if (card.loc == CardLoc.Discard)
		{
			addDefs(cl, card.owner.discard);
		}
		else if (card.loc == CardLoc.Played)
		{
			addDefs(cl, card.owner.played);
		}
		else if (card.loc == CardLoc.Base)
		{
			addDefs(cl, card.owner.Permanents);
		}
		else if (card.loc == CardLoc.Hand && card.owner == card.game.localPlayer)
		{
			addDefs(cl, card.owner.hand);
		}
		else 
		{
			cl.Add(card.def);
		}
		
		var zoomer = GameObject.FindObjectOfType<ZoomCardScript2>();
		zoomer.ZoomCards(cl.ToArray(), card.def);            
	}
	
	public override void OnLongPress()
	{
		if (ui.TopInputHandler.IsZoomable(this))
		{
			// A long press zooms only on mobile; right click zooms on any platform.
			if (AppUtils.IsMobile)
			{
				ZoomMe();
			}
		}
	}
	
	public override void OnRightClick()
	{
		if (ui.TopInputHandler.IsZoomable(this))
		{
			ZoomMe();
		}
	}
	
	public override void OnDoubleClick()
	{
		ui.CardDoubleClicked(card);
	} 
	
	public override void OnClick()
	{
        ui.TopInputHandler.CardClicked(this);
	}
	
	public override bool IsDraggable ()
	{
        // A card that is still tweening cannot be picked up.
        return ui.TopInputHandler.IsDraggable(card) && !IsAnimating;
	}

	public override void OnBeginDrag ()
	{
		// Finds the world point under the mouse-down position at the card's screen depth. The
		// offset from that point keeps the card from jumping to the cursor when the drag starts.
		Vector3 cardPos = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		Vector3 curPos = new Vector3(MouseDownPos.x, MouseDownPos.y, cardPos.z);
		mDragOffset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(curPos);		
		// Dragged cards move on the horizontal plane at height 3.
		mDragPlane = new Plane(new Vector3(0, 1, 0), new Vector3(0, 3, 0));
		// Setting MyTween to null kills any running tween so it does not fight the drag.
		MyTween = null;
	}
	
	public override void OnDrag ()
	{
		SaveTransform t;
		// The handler can supply a position in t to place the card at. Otherwise the card follows
		// the mouse ray on the drag plane, and if the ray misses the plane PlaneHitPoint returns
		// zero, leaving the card at the offset alone.
		if (ui.TopInputHandler.CardDragging(this, out t))
		{
			gameObject.transform.position = t.position;
		}
		else
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Vector3 point = MathUtils.PlaneHitPoint(mDragPlane, ray);
			gameObject.transform.position = point + mDragOffset;
		}
	}
	public override void OnEndDrag ()
	{
		Vector2 delta = Input.mousePosition - MouseDownPos;
		// delta is the screen distance moved since mouse down. A false result means the handler
		// refused the drop, so the card tweens back to DestLoc.
		if (!ui.TopInputHandler.CardDragged(this, delta))
		{
			ResetLoc();
		}
	}
	
	public bool IsAnimating
	{
		get {
			// Counts every HOTween tweener targeting this transform, including ones not created
			// through MyTween.
			return HOTween.GetTweenersByTarget(gameObject.transform, true).Count > 0;
		}
	}
	private IHOTweenComponent MyTween {
		get {
			return mMyTween;
		}
		set {
			// Kills the old tween before replacing it, so at most one tween made here runs on the
			// card.
			if (mMyTween!=null)
			{
				mMyTween.Kill();
			}
			mMyTween = value;			
		}
	}
	
	public void ResetLoc()
	{
		Debug.Log("CardScript.ResetLoc() card="+card.def.name);
		MyTween = DestLoc.CreateTweener(gameObject, 0.2f);
		mZooming = false;
	}
	
	public void HandleBeginAnimation()
	{
		mZooming = false;
		MyTween = null;
	}
	
	public void OnMouseOver()
	{
		// Helper here to allow right click to bring up the card menu instead of opening
		// the mac context menu.
		if (Input.GetMouseButtonDown(1))
		{
			OnRightClick();		
		}		
	}
	public bool Hidden {
		get {
			return mHidden;
		}
		set {
			// Assigning the current value again does nothing and skips a texture reload.
			if (mHidden == value)
			{
				return;
			}
			// Without a card there is no front to show, so the back texture is used even when
			// unhiding.
			if (value || card == null)
			{
				SetFront(cardBackTex);
			}
			else
			{
				LoadCardTexture();
			}			
			mHidden = value;
		}
	}

	public static CardScript GetScript(GameObject go)
	{
		return go.GetComponent<CardScript>();
	}
	
	public void LoadCardTexture()
	{		
		string name = card.def.name;
		// A card with an origDef shows that def's art rather than the art of its current def.
		if (card.origDef != null)
		{
			name = card.origDef.name;
		}
		// Art is loaded from Resources under "hires/" followed by the def name.
		var tex = Resources.Load("hires/"+name) as Texture2D;		
		SetFront(tex);
	}
	
	public void SetFront(Texture2D tex)
	{
		cardRenderer.material.SetTexture("_MainTex", tex);
	}

    public void Detonate()
    {
        Detonator d = (Detonator)GameObject.Instantiate(detonatorPrefab);
        d.transform.position = transform.position;
        d.Explode();
    }

	public void SetText(string text)
	{
		
	}
	
	public bool Visible {
		get {
			return mVisible;
		}
		set {
			mVisible = value;
			// Disabling the collider as well stops a hidden card from being hit by raycasts.
			// Hiding also clears the tint, which destroys any glow.
			cardRenderer.enabled = value;
			collider.enabled = value;
			if (!mVisible)
			{
				Tint = CardTintStyle.None;
			}
		}
	}
	
	public CardTintStyle Tint {
		get {
			return mCurrentStyle;
		}
		
		set {
			mCurrentStyle = value;
			// None destroys the glow object. Any other style creates the glow once as a child of
			// the card, then on every assignment moves it glowOffset above the card and sets its
			// style.
			if (mCurrentStyle == CardTintStyle.None)
			{
				if (mGlowObj != null)
				{
					Destroy(mGlowObj);
					mGlowObj = null;
					mGlowScript = null;
				}
			}
			else
			{
				if (mGlowObj == null) 
				{
					mGlowObj = (GameObject)GameObject.Instantiate(GlowPrefab);
					mGlowObj.transform.parent = gameObject.transform;
					mGlowObj.transform.rotation = gameObject.transform.rotation;
					mGlowObj.transform.localScale = Vector3.one;
					mGlowScript = mGlowObj.GetComponent<GlowScript>();
				}
				mGlowObj.transform.position = gameObject.transform.position + glowOffset;
				mGlowScript.GlowStyle = mCurrentStyle;
			}
		}
	}

	public override void Update2 ()
	{
        if (ui == null)
            return;
        if (card == null)
            return;

		// Hidden cards never glow.
		if (!mVisible)
		{
			Tint = CardTintStyle.None;
            return;
		}
		
		if (AppUtils.IsMobile)
		{
			// On mobile the handler's tint is used unchanged.
			Tint = ui.TopInputHandler.CardTint(this);
		}
		else
		{
            // On desktop, any style other than None becomes Hover while IsMouseOver is true. None
            // stays None, so an untinted card never shows a hover glow.
            var style = ui.TopInputHandler.CardTint(this);
            if (style != CardTintStyle.None && IsMouseOver)
            {
                style = CardTintStyle.Hover;
            }
            Tint = style;
		}
        if (mGlowScript != null)
        {
            mGlowScript.ZoomMode = ui.TopInputHandler.ZoomTint(this);          
        }
	}
	
	void cardCallback(object adata, int result)
	{
		// -1 is the cancel result: the prompt's handler is popped and nothing is played.
		if (result == -1)
		{
			ui.PopInputHandler();
			return;
		}
		
		var cdata = (CardCallbackData)adata;
		// result indexes the data list built alongside the choices, and the spec string found
		// there picks the play mode; "actionchoice1", for example, activates choice 1. A spec not
		// listed here plays nothing.
		var spec = cdata.data[result];
		if (spec == "action")
		{
			ui.PlayCard(cdata.card, PlayCardMode.Activate);
		}
		else if (spec == "scrap")
		{
			ui.PlayCard(cdata.card, PlayCardMode.Scrap);
		}
		else if (spec == "ally")
		{
			ui.PlayCard(cdata.card, PlayCardMode.Ally);
		} 
		else if (spec == "actionchoice0")
		{
			ui.PlayCard(cdata.card, PlayCardMode.Activate, 0);
		}
		else if (spec == "actionchoice1")
		{
			ui.PlayCard(cdata.card, PlayCardMode.Activate, 1);
		}
		else if (spec == "actionchoice2")
		{
			ui.PlayCard(cdata.card, PlayCardMode.Activate, 2);
		}
	}
	
	void LoadTexture(List<Texture2D> dest, string texname)
	{
		var tex = (Texture2D)Resources.Load(texname);
		// A missing texture is logged and skipped, so dest can end up with fewer entries than the
		// names requested.
		if (tex == null)
		{
			Debug.Log(texname + " Not Loaded");
		}
		if (tex != null)
		{
			dest.Add(tex);
		}
	}
	
	void ShowMenu(GameCard gc, List<string> choices, List<string> data, List<string> textures)
	{
		// choices, data and textures are parallel lists. The data list travels in CardCallbackData
		// so cardCallback can turn the picked index back into a spec.
		var cdata = new CardCallbackData(gc, data);
		var callback = new PromptCallback(cardCallback);

		ui.PromptChoice(gc, gc.def.name, choices.ToArray(), cdata, 
		    callback, textures.ToArray(), true);		
	} 
	
	void addChoices(GameCard gc, ChoiceAbility ab, List<string> choices, List<string> data, List<string> textures)
	{
		// Adds one option per ability choice, with spec "actionchoice{j}" and texture "menu/<def
		// name>-choice{j}". cardCallback plays only actionchoice0 through actionchoice2.
		for (int j=0; j<ab.Choices.Length; j++)		
		{
			choices.Add("Action: "+ab.Choices[j].Title);
			data.Add("actionchoice"+j);
			textures.Add("menu/"+gc.def.name+"-choice"+j);
		}		
	}
	
	public void ShowCardMenu()
	{				
		var gc = card;	

		var choices = new List<string>();
		var data = new List<string>();
		var textures = new List<string>();
		
		if (gc.IsActionAvailable())
		{
			// A conditional ability whose action is a choice also expands into one option per
			// choice. Any other action becomes a single action option.
			var cond = gc.def.actionAbility as ConditionalAbility;
			
			if (gc.def.actionAbility is ChoiceAbility)
			{
				addChoices(gc, gc.def.actionAbility as ChoiceAbility, 
				           choices, data, textures);
			}
			else if (cond != null && cond.Action is ChoiceAbility)
			{
				addChoices(gc, cond.Action as ChoiceAbility, 
				           choices, data, textures);
			}
			else
			{
				choices.Add("Action: "+gc.def.ActionAbilityMsg);
				data.Add("action");			
				textures.Add("menu/"+gc.def.name+"-action");
			}
		}
			
		if (gc.game.IsAllyAvailable(gc))
		{
			choices.Add("Ally: "+gc.def.AllyAbilityMsg);			
			data.Add("ally");
			textures.Add("menu/"+gc.def.name+"-ally");
		}
		
		// If an action or ally option exists, the menu opens with just those, so scrap is offered
		// only when neither is available. A card with an available ally and a scrap ability
		// therefore shows a single option, ally.
		if (choices.Count > 0)
		{
			ShowMenu(gc, choices, data, textures);
			return;
		}
		
		if (gc.def.HasScrapAbility())
		{
			choices.Add("Scrap: "+gc.def.ScrapAbilityMsg);
			data.Add("scrap");
			textures.Add("menu/"+gc.def.name+"-scrap");
		}
		// When no option applies at all, no menu opens.
		if (choices.Count > 0)
		{
			ShowMenu(gc, choices, data, textures);	
		}
	}
	
}
