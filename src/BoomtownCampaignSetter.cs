/*
 * Builds the standard card definitions, then writes three unaligned ship definitions into the
 * shared table, replacing any existing entries with the same names.
 */
using UnityEngine;


public class BoomTownCampaignSetter : CampaignSetter {

    public override void SetupCardDefs() {
        // Runs first so the entries below are written after the default table is set up.
        base.SetupCardDefs();
        var scout = new GameCardDef("Scout", CardType.Ship, "Unaligned", 0, 0);
        scout.playAbility = new AddTradeAbility(2);
        CardDefs.Instance.cardDefs[scout.name] = scout;
        var viper = new GameCardDef("Viper", CardType.Ship, "Unaligned", 0, 0);
        viper.playAbility = new AddCombatAbility(2);
        CardDefs.Instance.cardDefs[viper.name] = viper;
        // Costs 2 trade; playing it adds 3 trade and scrapping it adds 3 combat.
        var explorer = new GameCardDef("Explorer", CardType.Ship, "Unaligned", 2, 0);
        explorer.playAbility = new AddTradeAbility(3);
        explorer.scrapAbility = new AddCombatAbility(3);
        CardDefs.Instance.cardDefs[explorer.name] = explorer;
    }

}
