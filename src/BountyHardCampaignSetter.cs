/*
 * Bounty variant whose added cards start one cost higher: turn 1 yields cost 2, and the cap of 8
 * is reached at turn 25.
 */
using System;
using UnityEngine;


public class BountyHardCampaignSetter : BountyCampaignSetter {

    public BountyHardCampaignSetter() { }

    public override GameCardDef CalcCreateCard(GameState game) {
        int calcTurn = game.Turn;
        int costLimit = Math.Min(8, (calcTurn - 1) / 4 + 2);
        return GetRandomCardByCost(costLimit);
    }
}
