/// <summary>
/// Scrap ability whose selection prompt takes its text from the static message and accepts only
/// selectableCard, so scripts set both before the card is played.
/// </summary>
public class TutorialScrapHandDiscardAbility : ScrapHandDiscardAbility {
	
	public static GameCard selectableCard;
	
	static GameCardFilterDelegate hl;
	
	public static string message = "Scrap a card from your hand or discard pile";
	
	public override CardAbilityPreInput GetPreInputs(GameContext ctx) {
		return new SelectCardPreInput(this, message, 1,
			delegate(GameCard gc) { return gc == selectableCard; }) {
				action = "Scrap", MinCount = 1, ZoomTint = true,
		};
	}
}
