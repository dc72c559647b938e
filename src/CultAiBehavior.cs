/*
 * Marks every Machine Cult card as favored and reads its rankings from the hard ranking file.
 */
using UnityEngine;

public class CultAiBehavior : FactionAiBehavior
{
    public CultAiBehavior()
    {
    }

    public override string GetRankingXmlFilename()
    {
        return "hard_ai_ranking";
    }

    /// <summary>
    /// Matches the faction string exactly, so only cards whose faction is "Machine Cult" get the
    /// bonus.
    /// </summary>
    protected override bool IsFavored(GameCardDef def)
    {
        return def.faction == "Machine Cult";
    }
}
