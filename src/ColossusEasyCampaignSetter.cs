/// <summary>
/// Colossus variant where only the AI's trade grows with the turn count.
/// </summary>
public class ColossusEasyCampaignSetter : ColossusCampaignSetter {
    public override bool IncreaseCombat { get { return false; } }

}
