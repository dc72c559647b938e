using System;
using UnityEngine;

// From turn 16 on, two random gambits are added each time instead of one.
public class SardiusHardCampaignSetter : SardiusCampaignSetter {

    public override string CalcAddedCard(GameState game) {
        int calcTurn = game.Turn;
        if (calcTurn >= 16 && calcTurn % 4 == 0) {
            GameCardDef rndDef = CardDefs.Instance.Gambits[UnityEngine.Random.Range(0, CardDefs.Instance.Gambits.Count)];
            GameCardDef rndDef2 = CardDefs.Instance.Gambits[UnityEngine.Random.Range(0, CardDefs.Instance.Gambits.Count)];
            return rndDef.name + "," + rndDef2.name;
        }
        return base.CalcAddedCard(game);
    }
}
