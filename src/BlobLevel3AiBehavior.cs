/*
 * Defines a scripted opponent that never buys cards and draws one extra card every turn, or two
 * from turn 21. It plays everything it can, and on a choice it always prefers combat.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BlobLevel3AiBehavior : DarwinAiBehavior
{
	/// <summary>
	/// One action per call, in this order: play any hand card, activate any available ally ability,
	/// activate any base action.
	/// </summary>
	public override bool TryPlayCard() {
		// play cards and activate 
		
		if (ai.PlayCards(delegate(GameCard gc) { return true; })) {
			return true;
		}
		
		if (ai.ActivateAlly(delegate(GameCard gc) { return true; })) {
			return true;
		}
	
		if (ai.ActivateBases(delegate(GameCard gc) { return true; })) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returning null makes GameAI.TryAcquire report failure, so this behavior never buys from the
	/// trade row.
	/// </summary>
	public override GameCard TryAcquire(int trade) {
		return null;
	}
	
	public override System.Collections.IEnumerator StartTurnCoroutine() {
		ai.game.DrawCard(ai.player);
		
		// From turn 21 a second extra card is drawn.
		if (ai.game.Turn >= 21) {
			ai.game.DrawCard(ai.player);
		}
		
		yield return ai.StartCoroutine(ai.game.Ui.WaitAnim());
	}
	
	public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx) {
		List<object> considers = new List<object>(choices);
		
		return (ChoiceItem) ObjectConsiderRec.ConsiderObjects(considers, delegate(object obj) {
			ChoiceItem ci = (ChoiceItem)obj;
			Type t = ci.Ability.GetType();

			// Combat is rated 10 against 1 for everything else.
			if (t == typeof(AddCombatAbility)) {
				return 10.0f;
			}

			return 1.0f;
		});
	}
}
