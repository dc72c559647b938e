using System;
using UnityEngine;

// From turn 16 on, a random gambit is added along with each card the normal mode adds.
public class SardiusHardCampaignSetter : SardiusCampaignSetter {

    public override string CalcAddedCard(GameState game) {
        int calcTurn = game.Turn;
        if (calcTurn >= 16 && calcTurn % 4 == 0) {
            GameCardDef rndDef = CardDefs.Instance.Gambits[UnityEngine.Random.Range(0, CardDefs.Instance.Gambits.Count)];
            return base.CalcAddedCard(game) + "," + rndDef.name;
        }
        return base.CalcAddedCard(game);
    }
}
