using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// If you wish to change game rules, inherit from this class and override
// some of its methods.
public class CampaignSetter {

    // always called for every game, no matter what mode it is in.
    public virtual void SetupCardDefs() {
        CardDefs.Instance.Init();
    }

    // always called for every game, no matter what mode it is in.
    public virtual void CreateTradeDeck(GameState owner, List<GameCard> deck, SelectedExpansions exp) {
        CardDefs.Instance.CreateStartDeck(owner, deck, exp);
        deck.Shuffle(owner.rand);
    }
    
    public void SubstituteDef(GameCardDef def) {
        def.actionAbility = SubstituteCardAbility(def, def.actionAbility);
        def.playAbility = SubstituteCardAbility(def, def.playAbility);
        def.allyAbility = SubstituteCardAbility(def, def.allyAbility);
        def.scrapAbility = SubstituteCardAbility(def, def.scrapAbility);
    }

    // override to replace a card ability with another one;
    // sequences are walked into so that each part can be replaced.
    public virtual CardAbility SubstituteCardAbility(GameCardDef def, CardAbility ab) {
        if (ab.GetType() == typeof(SeqAbility)) {
            var seq = (SeqAbility)ab;
            var abs = new List<CardAbility>();
            foreach (var seqab in seq.mAbilties) {
                    abs.Add(SubstituteCardAbility(def, seqab));
            }
            return new SeqAbility(abs.ToArray());
        }
        return ab;
    }

    // discards the current player's cards and draws a new hand.
    public virtual void EndTurn(GameState game) {
        game.DiscardPlayerCards(game.currentPlayer, 0);
        game.DrawCards(game.currentPlayer, 5);
    }


    // ------ state independent
    // these functions are not really dependant on game state so they are not passed the
    // GameState argument.

    public virtual System.Collections.IEnumerator StartGameCoroutine() {
        yield return null;
    }

    public virtual bool IsSaveable() {
        return true;
    }

    // returning 'true' puts the acquired card into the player's hand.
    public virtual bool AcquireToHand(GameState gs, GameCard gc) {
        return false;
    }




    // ------ ai methods

    public virtual bool AiLoopMain() { return false; }

    // this method is called when it's AI's turn. If an acquisition happens then return true
    public virtual bool TryAiAcquire(GameState game) { return false; }


    // Scrap methods.

    public virtual GameCardFilterDelegate GetPreInputSelector(GameContext ctx, out string text) { text = string.Empty; return null; }
    public virtual int GetCardCountToScrap(GameContext ctx) { return 0; }


    // return true if the card was scrapped by the campaign setter, otherwise the card does its own scrapping
    public virtual bool ScrapCard(GameState gs, ref GameCard gc) { return false; }





    // ------  Stat altering methods.

    public virtual void OnGameCreated(GameState gs) { }

    public virtual void OnPostCardAcquired(GameState gs, GameCard acquiredCard) { }

    public virtual bool IsCombatApplicable(GameState gs, int damage) { return true; }

    // determines if changing a value 'pv' of player 'p' to 'newValue' is applicable
    public virtual bool IsChangeApplicable(GamePlayer p, PlayerVar pv, int newValue) { return true; }
}
