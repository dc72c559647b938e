/*
 * Input handler for tutorial prompts: it allows actions only on the listed cards, shows its
 * messages while it is on the stack, and pops itself once the player does the allowed action.
 * Scripts push it and wait for it to leave the stack, so each branch that succeeds calls
 * PopInputHandler. When zoomOnly is set, the listed cards can only be zoomed, and dragging,
 * clicking and double clicking are refused.
 */
using UnityEngine;

public class TutorialInputHandler : InputHandler {
	public AppUi ui;
	
	public bool zoomOnly;
	public bool IsPlayerAttackable;
	public bool AllowPlayAll;
	
	public string message, message2, okText;
	
	/// <summary>
	/// Empty by default, so a handler built with only a message allows no card actions.
	/// </summary>
	public GameCard[] playableCards = new GameCard[] {};
		
	public override bool HasPlayAll() { return AllowPlayAll; }
	
	public bool IsPlayableCard(GameCard gc) {
		foreach (GameCard g in playableCards)
			if (g == gc)
				return true;
		return false;
	}
	
	public override bool IsDraggable(GameCard gc) {
		return !zoomOnly && IsPlayableCard(gc);
	}
	
	public override bool IsZoomable(CardScript cs) {
		GameCard gc = cs.card;
		return zoomOnly && IsPlayableCard(gc);
	}
	
	public override bool CardDoubleClicked(GameCard gc) {
		if (zoomOnly)
			return false;
		if (!IsPlayableCard(gc))
			return false;
		// Only a listed opponent base can be attacked here, and the handler pops after the attack.
		if (gc.owner == gc.game.remotePlayer && gc.loc == CardLoc.Base) {
			gc.game.AttackCard(gc);
			ui.PopInputHandler();
			return true;
		}
		return false;
	}
	
	public override bool CardDragging(CardScript cs, out SaveTransform cardpos) {
		GameCard gc = cs.card;
		// While a hand card hovers over the hand zone, or a row card over the acquire zone, the
		// card is held at its destination spot instead of using the base drag behaviour.
		if (gc.loc == CardLoc.Hand && ui.MouseZone() == "HandDropZone") {
			cardpos = cs.DestLoc;
			return true;
		} else if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow) {
			if (ui.MouseZone() == "AcquireDropZone") {
				cardpos = cs.DestLoc;
				return true;
			}
		}
		return base.CardDragging(cs, out cardpos);
	}
	
	public override bool CardDragged(CardScript cs, Vector2 mouseDiff) {
		GameCard gc = cs.card;
		if (gc.loc == CardLoc.Hand && ui.MouseZone() != "HandDropZone") {
			// Popping before PlayCard makes sure this handler is the one removed, even if playing
			// the card pushes another handler, such as a selection prompt.
			ui.PopInputHandler();
			ui.PlayCard(gc, PlayCardMode.Play);
			return true;
		} 
		if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow) {
			if (ui.MouseZone() != "AcquireDropZone") {
				// The handler pops only if the acquire succeeds, so a failed acquire leaves the
				// prompt up for another try.
				if (ui.game.AcquireCard(gc)) {
					ui.PopInputHandler();
					return true;
				}
			}
		}
		return false;
	}
	
	public override bool CardClicked(CardScript cs) {
		if (zoomOnly)
			return false;
		GameCard gc = cs.card;
		if (gc == null)
			return false;
		if (IsPlayableCard(gc) && gc.owner == gc.game.localPlayer) {
			if (gc.loc == CardLoc.Base || gc.loc == CardLoc.Played) {
				ui.PopInputHandler();
				cs.ShowCardMenu();
				return true;
			}
		}
		return false;
	}
	
	public override CardTintStyle CardTint(CardScript cs) {
		return IsPlayableCard(cs.card) ? CardTintStyle.Bright : CardTintStyle.Dark;
	}
	
	public override bool ZoomTint(CardScript cs) {
		return IsPlayableCard(cs.card) ? true : false;
	}
	
	public override void Update() {
		// The opponent glows only while attacks on the player are allowed and there is combat to
		// spend.
		if (IsPlayerAttackable && ui.game.currentPlayer.combat > 0) {
			ui.OppPlayerScript.GlowOn();
			ui.OppPlayerScript.ZoomGlow();
		} else
			ui.OppPlayerScript.GlowOff();
	}
	
	public override void PlayerDoubleClicked(GamePlayer pl) {
		if (pl == ui.game.remotePlayer && IsPlayerAttackable) {
			ui.game.AttackCard(null);
			ui.PopInputHandler();
		}
	}
	
	public override void OnPop() {
		if (message != null)
			GameObject.Find("MsgBox1").GetComponent<MessageBoxScript>().Hide();
		if (message2 != null)
			GameObject.Find("MsgBox2").GetComponent<MessageBoxScript>().Hide();
	}
	
	public override void OnPush() {
		if (message != null) {
			MessageBoxScript mbs = GameObject.Find("MsgBox1").GetComponent<MessageBoxScript>();
			mbs.ShowMessage(message, okText);
		}
		if (message2 != null) {
			MessageBoxScript mbs = GameObject.Find("MsgBox2").GetComponent<MessageBoxScript>();
			mbs.ShowMessage(message2, okText);
			// Wires the OK button to pop the handler stack; this is how a message2 prompt is
			// dismissed.
			mbs.okBtn.target = ui.gameObject;
			mbs.okBtn.targetMessage = "PopInputHandler";
		}
	}
	
}
