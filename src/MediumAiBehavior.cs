/// <summary>
/// Uses the ranking AI unchanged, with no overrides of its own.
/// </summary>
public class MediumAiBehavior : RankingAiBehavior
{
    public MediumAiBehavior()
    {
    }
}
