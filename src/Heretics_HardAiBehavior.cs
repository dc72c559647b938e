/// <summary>
/// Applies the same Defense Center rule to the hard AI: combat when it helps kill bases or in a
/// Level32CampaignSetter campaign, otherwise authority. All other choices are forwarded.
/// </summary>
public class Heretics_HardAiBehavior : HardAiBehavior
{
    public Heretics_HardAiBehavior()
    {
    }

    public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
    {
        if (ctx.card.def.name == "Defense Center")
        {
            if (ai.IsCombatUsefulToKillBases(ai.player, ai.player.combat, 2)
                || (ctx.card.game.Campaign != null && ctx.card.game.Campaign is Level32CampaignSetter))
                return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
            return ChoiceItem.SelectChoice1(choices, typeof(AddAuthorityAbility));
        }
        return base.SelectChoice(choices, ctx);
    }
}
