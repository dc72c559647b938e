using System;
using UnityEngine;

// In "Sardius mode" a new card is added to the board every 4 turns (start of turn 4)
//  In the order that they are added on the page: Frontier Fleet, Political Maneuver,
//  Smuggling Run, Rise to Power, Bold Raid, Unlikely Alliance, Surprise Assualt.
public class SardiusCampaignSetter : CampaignSetter {
    int turn = 0;


    public virtual string CalcAddedCard(GameState game) {
        int calcTurn = game.Turn;
        Debug.Log("Calculating added card for turn=" + calcTurn);
        if (calcTurn % 4 != 0) {
            return null;
        }

        var adjTurn = calcTurn / 2;
        switch (adjTurn) {
        case 2: return "Frontier Fleet";
        case 4: return "Political Maneuver";
        case 6: return "Smuggling Run";
        case 8: return "Rise to Power";
        case 10: return "Bold Raid";
        case 12: return "Unlikely Alliance";
        case 14: return "Surprise Assault";
        default:
                GameCardDef rndDef = CardDefs.Instance.Gambits[UnityEngine.Random.Range(0, CardDefs.Instance.Gambits.Count)];
                return rndDef.name;
        }
    }

    public override void EndTurn(GameState game) {
        if (game.currentPlayer.IsAi) {
            string name = this.CalcAddedCard(game);
            if (name != null) {
                var names = name.Split(',');
                foreach (var n in names) {
                    game.ShowMessage("Adding " + n);
                    game.CreateCardIntoGame(n, game.currentPlayer, game.currentPlayer.mPermanents, CardLoc.Base);
                }
            }
        }
        base.EndTurn(game);
    }
}
