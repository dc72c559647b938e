// The enemy gains trade (and optionally combat) increasing with the turn count.
// The player may scrap from their hand or discard pile, or from the enemy's discard pile.
public abstract class ColossusCampaignSetter : CampaignSetter {

    public override void EndTurn(GameState game) {
        if (game.otherPlayer.IsAi) {
            // Integer division: turn 5 gives 5/2+1 = 3. The AI's trade is set, not added to, and
            // this runs when the AI is the player not ending the turn.
            game.SetTrade(game.otherPlayer, (game.Turn / 2) + 1);

            if (IncreaseCombat) {
                game.SetCombat(game.otherPlayer, (game.Turn / 2) + 1);
            }
        }
        // The default discard and redraw for the player ending the turn still follow.
        base.EndTurn(game);
    }

    public abstract bool IncreaseCombat { get; }


    /// <summary>
    /// An AI owner gets the size of its discard pile if that is not empty, else 1 if its hand holds
    /// another card, else 0. A human owner checks, in order, its own discard pile (its size), the
    /// opponent's discard pile (1) and its hand (1).
    /// </summary>
    public override int GetCardCountToScrap(GameContext ctx) {
        if (ctx.card.owner.IsAi) {
            if (ctx.card.owner.discard.Count > 0) {
                return ctx.card.owner.discard.Count;
            }

            foreach (var c in ctx.card.owner.hand) {
                if (c != ctx.card) {
                    return 1;
                }
            }
        } else {
            if (ctx.card.owner.discard.Count > 0) {
                return ctx.card.owner.discard.Count;
            }

            if (ctx.card.game.otherPlayer.discard.Count > 0) {
                return 1;
            }

            foreach (var c in ctx.card.owner.hand) {
                if (c != ctx.card) {
                    return 1;
                }
            }
        }
        return 0;
    }

    public override GameCardFilterDelegate GetPreInputSelector(GameContext ctx, out string text) {
        text = "Scrap a card from your hand or discard pile\nor from your opponent's discard pile.";
        // Accepts any card except the one doing the scrapping that sits in the current player's
        // hand or discard pile, or in the other player's discard pile.
        return (GameCard gc) => (gc != ctx.card) && 
            (
                (gc.owner == gc.game.currentPlayer && (gc.loc == CardLoc.Hand || gc.loc == CardLoc.Discard)) || 

                (gc.owner == gc.game.otherPlayer && (gc.loc == CardLoc.Discard)));
    }


    /// <summary>
    /// Only on a human turn and for a card owned by the opponent: gc is swapped by reference for
    /// the first card in the opponent's discard pile with the same definition name. Returning false
    /// leaves the scrapping itself to the caller, now acting on that card.
    /// </summary>
    public override bool ScrapCard(GameState gs, ref GameCard gc) {
        if (!gs.currentPlayer.IsAi) {
            if (gc.owner != gs.currentPlayer) {
                var name = gc.def.name;
                int ind = gs.otherPlayer.discard.FindIndex(c => c.def.name == name);
                if (ind != -1) {
                    var holderCard = gs.otherPlayer.discard[ind];
                    gc = holderCard;
                }
            }
        }
        return false;
    }
}
