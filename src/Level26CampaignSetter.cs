/*
 * Turns on the AI loop flag and sends every acquired card except Explorer straight to hand.
 */
using UnityEngine;

public class Level26CampaignSetter : CampaignSetter {

    public override bool AiLoopMain() {
        return true;
    }

    public override bool AcquireToHand(GameState gs, GameCard gc) {
        return gc.def.name != "Explorer";
    }
}
