/// <summary>
/// Base class for triggered card effects; its hooks do nothing, and ModifyPlayerCombat returns 0.
/// </summary>
public class TriggerAbility
{
  public TriggerAbility()
  {
  }
  public virtual void CardPlayed(GameCard gc)
  {
  }

  public virtual int ModifyPlayerCombat(GameState game, int combat)
  {
    return 0;
  }
}
