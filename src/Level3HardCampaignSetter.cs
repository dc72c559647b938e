/*
 * Same survival scenario, but the target is raised to turn 40.
 */
using UnityEngine;

public class Level3HardCampaignSetter : Level3CampaignSetter
{
	public Level3HardCampaignSetter() {
		this.SurviveTurn = 40;
	}
}
