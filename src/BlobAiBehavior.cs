/*
 * Marks every Blob card as favored and reads its rankings from the aggro ranking file.
 */
using UnityEngine;

public class BlobAiBehavior : FactionAiBehavior
{
    public BlobAiBehavior()
    {
    }

    public override string GetRankingXmlFilename()
    {
        return "aggro_ai_ranking";
    }

    /// <summary>
    /// Matches on the faction string exactly, so a card from any other faction gets no bonus.
    /// </summary>
    protected override bool IsFavored(GameCardDef def)
    {
        return def.faction == "Blob";
    }
}
