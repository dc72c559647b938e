using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AiBehavior {
	public GameAI ai;

	public static AiBehavior Create(string aiType)
	{
		string typeName = aiType + "AiBehavior";
		Debug.Log ("Creating AI "+typeName);
		return  (AiBehavior)Activator.CreateInstance (Type.GetType(typeName));
	}
	
	public string TypeName { get {
			string s = GetType().Name;
			return s.Substring(0,s.Length-"AiBehavior".Length); } }

	// return true if performed an action
	public virtual bool TryPlayCard()
	{
		if (ai.PlayCards(gc=>true))
			return true;
		return false;
	}
	
	// return true if performed an action
	public virtual bool TryPlayCardAfterAcquire()
	{
		return false;
	}
	public virtual bool OverrideEndTurn()
	{
		return false;
	}
	public virtual void EndTurn()
	{
	}
	
	public virtual IEnumerator StartTurnCoroutine()
	{
		yield return null;
	}

	public virtual GameCard ChooseDiscardFromHand()
	{
		return ai.game.currentPlayer.hand[0];
	}
	
	// ai should call ctx.ScrapCard()
	public virtual  GameCard ChooseScrapFromHand(GameContext ctx)
	{
		return ai.game.currentPlayer.hand[0];
	}
	
	// ai should call ctx.ScrapCard() if should scrap
	// return new card if so, otherwise
	public virtual GameCard TryScrapRedraw(GameContext ctx, List<GameCard> cards, int count)
	{
		return cards[0];
	}

	// buy a card?
	// return null or the card to acquire
	public virtual GameCard TryAcquire(int trade)
	{
		return null;
	}

	public virtual ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
	{
		return choices[0];
	}

	public virtual GameCard TryScrapHandDiscard(GameContext ctx)
	{
		return null;
	}
		
	public virtual GameCard TryScrapTradeRow(GameContext ctx)
	{
		return null;
	}

	public virtual GameCard TryRecycleCard(GameContext ctx, int count)
	{
		return null;
	}

	public virtual GameCard AcquireShipToTop(GameContext ctx)
	{
		return null;
	}
	
	public virtual GameCard AcquireCardForFree(GameContext ctx,int maxcost)
	{
		return null;
	}
	
	public virtual GameCard SalvageCard(GameContext ctx)
	{
		return null;
	}



	// return substituted ability if have 2+ combat and
	//  plan to play card with other ability for more combat
	public virtual CardAbility SubstituteCardAbility(GameCard gc,CardAbility ab)
	{
		return null;
	}



 	public virtual bool TrySpendCombat(int attackThreshold)
	{
		var game = ai.game;
		
		if (game.currentPlayer.combat == 0)
			return false;
		
		// attack outpost if possible
		
		var outposts = GameAI.FilterCards(game.otherPlayer.RealBases, gc => gc.def.isOutpost && game.currentPlayer.combat >= gc.def.health);
		if (outposts.Count > 0) {
			outposts.Sort((x,y) => y.def.health.CompareTo(x.def.health));
			game.AttackCard(outposts[0]);
			return true;
		}
		
		// make sure all outposts destroyed (even if can't now) before attacking authority
		
		if (GameAI.FilterCards(game.otherPlayer.RealBases, gc => gc.def.isOutpost).Count > 0)
			return false;

		// attack authority if possible
		
		if (game.otherPlayer.authority - game.currentPlayer.combat <= attackThreshold) {
			game.AttackCard(null);
			return true;
		}
		
		// attack enemy base, picking one we can.

		var enemyBases = GameAI.FilterCards(game.otherPlayer.RealBases, gc => game.currentPlayer.combat >= gc.def.health);
		if (enemyBases.Count > 0) {
			enemyBases.Sort((x,y) => y.def.health.CompareTo(x.def.health));
			game.AttackCard(enemyBases[0]);
			return true;
		}
		
		game.AttackCard(null);
		return true;
	}
		

	public virtual bool TrySpendCombat()
	{
		return TrySpendCombat(0);
	}
}
