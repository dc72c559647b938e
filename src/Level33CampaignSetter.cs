/*
 * Keeps a name-to-cost snapshot of every card definition, taken at game creation. Until the human
 * buys a Machine Cult ship in a turn, such ships in the center row cost 0 on their definitions.
 * That first purchase restores center-row costs, and the end of turn restores them again and
 * re-applies the discount if the next player is human. The AI instead takes the most expensive
 * Blob ship in the center row for free.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


// Machine cult ships cost nothing for the player to acquire.
//
// The machine cult cards cost nothing only once per turn; after the player purchases
// one the costs are reset.

public class Level33CampaignSetter : CampaignSetter {
    bool playerBought = false;
    private List<DefaultCardCost> defaultCosts = new List<DefaultCardCost>();

    public Level33CampaignSetter() { }


    public class DefaultCardCost {
        public string name;
        public int tradeCost;
    }

    public override void OnGameCreated(GameState gs) {
        foreach (var nameDef in CardDefs.Instance.cardDefs) {
            defaultCosts.Add(new DefaultCardCost() { name = nameDef.Key, tradeCost = nameDef.Value.tradeCost });
        }
        UpdateCardCosts(gs, gs.currentPlayer);
    }

    public override void OnPostCardAcquired(GameState gs, GameCard acquiredCard) {
        if (!gs.currentPlayer.IsAi){
            if(acquiredCard.def.faction == "Machine Cult" && !acquiredCard.def.IsBase)
            {
                //resets the trade costs when you acquire a card
                ResetTradeCosts(gs);
                
                // The bought card has left the center row, so the reset above does not cover it;
                // its definition cost is restored from the snapshot here.
                acquiredCard.def.tradeCost = defaultCosts.Find(c => c.name == acquiredCard.def.name).tradeCost;
                playerBought = true;
            }

            if (!playerBought) {
                // Re-applies zero costs to any new center-row cards while the discount is still
                // unused.
                UpdateCardCosts(gs, gs.currentPlayer);
            }
        }
    }

    public override void EndTurn(GameState game) {
        playerBought = false;
        ResetTradeCosts(game);
        // Targets the player about to play, so the discount only applies if that player is human.
        UpdateCardCosts(game, game.otherPlayer);
        base.EndTurn(game);
    }

    private void ResetTradeCosts(GameState game)
    {
         // Costs live on the definitions, so restoring relies on the snapshot taken in
         // OnGameCreated.
         Array.ForEach(game.centerRow, c => c.def.tradeCost = defaultCosts.Find(card => card.name == c.def.name).tradeCost);
    }
    
    private void UpdateCardCosts(GameState game, GamePlayer currentPlayer) {
        if (!currentPlayer.IsAi) {
            Array.ForEach(game.centerRow, c =>
            {
                if (c.def.faction == "Machine Cult" && !c.def.IsBase)
                    c.def.tradeCost = 0;
            });
        }
    }

    // the ai acquires the most expensive Blob ship for free
    public override bool TryAiAcquire(GameState game) {
        var blobFighters = new List<GameCard>(Array.FindAll(game.centerRow,
            c => c.def.faction == "Blob" && !c.def.IsBase));

        if (blobFighters.Count > 0) {
            var sel = blobFighters[0];

            foreach (GameCard c in blobFighters)
            {
                // Using >= means the last card of the highest cost wins ties.
                if (c.def.tradeCost >= sel.def.tradeCost) {
                    sel = c;
                }
            }

            var tcost = sel.def.tradeCost;
            // The cost is zeroed only for the AcquireCard call and put back afterwards.
            sel.def.tradeCost = 0;
            game.AcquireCard(sel);
            sel.def.tradeCost = tcost;

            return true; 
        }

        return false;
    }


    public override bool IsSaveable() {
        // Games in this mode are not saved.
        return false;
    }
}
