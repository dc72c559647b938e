using UnityEngine;

public class FactionAiBehavior : RankingAiBehavior
{
    /// <summary>
    /// The base class constructor runs first. This loop then adds 10 to the ranking base value of
    /// each card definition that IsFavored accepts. IsFavored is a virtual call made from a
    /// constructor, so an override runs before the derived constructor body and must not depend on
    /// fields that body sets.
    /// </summary>
    public FactionAiBehavior()
    {
        foreach (var def in CardDefs.Instance.cardDefs.Values)
        {
            if (IsFavored(def))
            {
                mRankings[def.name].BaseValue += 10;
            }
        }
    }

    protected virtual bool IsFavored(GameCardDef def)
    {
        return false;
    }
}
