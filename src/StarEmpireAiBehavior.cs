/*
 * Marks every Star Empire card as favored and reads its rankings from the aggro ranking file.
 */
using UnityEngine;

public class StarEmpireAiBehavior : FactionAiBehavior
{
    public StarEmpireAiBehavior()
    {
    }

    public override string GetRankingXmlFilename()
    {
        return "aggro_ai_ranking";
    }

    /// <summary>
    /// The faction string must match "Star Empire" exactly for a card to get the +10 ranking bonus.
    /// </summary>
    protected override bool IsFavored(GameCardDef def)
    {
        return def.faction == "Star Empire";
    }
}
