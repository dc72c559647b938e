using UnityEngine;


public class Level32CampaignSetter : CampaignSetter {

    public override bool IsCombatApplicable(GameState gs, int damage) {
        if (gs.currentPlayer.IsAi) {
            return true;
        }
        return damage >= gs.otherPlayer.authority;
    }

    // the ai's authority only changes when it drops to zero or below
    public override bool IsChangeApplicable(GamePlayer p, PlayerVar pv, int newValue) {
        if (p.IsAi && pv == PlayerVar.Authority && newValue > 0) {
            return false;
        }
        return true;
    }
}
