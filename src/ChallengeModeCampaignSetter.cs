/*
 * Challenge rules: in every card definition, target-base destruction becomes 3 combat and discard
 * effects become draw-and-discard of the same value. The AI also skips its end-of-turn discard and
 * redraw.
 */
using UnityEngine;


public class ChallengeModeCampaignSetter : CampaignSetter {

    public override void SetupCardDefs() {
        base.SetupCardDefs();
        // Runs after Init so the rewrites apply to the freshly built definitions.
        foreach (var def in CardDefs.Instance.cardDefs.Values) {
            SubstituteDef(def);
        }

    }
    public override CardAbility SubstituteCardAbility(GameCardDef def, CardAbility ab) {
        // Exact type matches only; anything else goes to the base, which recurses into sequences.
        if (ab.GetType() == typeof(DestroyTargetBaseAbility)) {
            return new AddCombatAbility(3);
        }
        if (ab.GetType() == typeof(DiscardCardAbility)) {
            var d = (DiscardCardAbility)ab;
            return new DrawAndDiscardAbility(d.value, false);
        }

        return base.SubstituteCardAbility(def, ab);
    }

    public override void EndTurn(GameState game) {
        if (game.currentPlayer.IsAi) {
        } else {
            base.EndTurn(game);
        }
    }
}
