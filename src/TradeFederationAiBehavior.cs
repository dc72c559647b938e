using UnityEngine;

/// <summary>
/// Marks Federation cards and all bases as favored, reading its rankings from the control ranking
/// file.
/// </summary>
public class TradeFederationAiBehavior : FactionAiBehavior
{
    public TradeFederationAiBehavior()
    {
    }

    public override string GetRankingXmlFilename()
    {
        return "control_ai_ranking";
    }

    protected override bool IsFavored(GameCardDef def)
    {
        // A base from any faction counts as favored, alongside Federation cards of any type.
        return def.faction == "Federation" || def.cardType == CardType.Base;
    }
}
