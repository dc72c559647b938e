/// <summary>
/// Colossus variant where both the AI's trade and its combat grow with the turn count.
/// </summary>
public class ColossusHardCampaignSetter : ColossusCampaignSetter {
    public override bool IncreaseCombat { get { return true; } }

}
