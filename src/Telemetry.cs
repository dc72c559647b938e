/*
 * Sends named game events to Unity Analytics. Each public method puts its arguments into a
 * dictionary under fixed keys and passes it, with its own event name, to the private Track method.
 * Track forwards both to UnityAnalytics.CustomEvent. Callers reach the class through the shared
 * static Instance, which is its only field.
 */
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class Telemetry
{
	public static readonly Telemetry Instance = new Telemetry();

	void Track(string name, Dictionary<string, object> values)
	{
		UnityAnalytics.CustomEvent(name, values);
	}

	public void TrackLogin()
	{
		Track("Login", new Dictionary<string, object>());
	}

	public void TrackPageView(string page)
	{
		Track("PageView", new Dictionary<string, object> { { "page", page } });
	}

	public void TrackMission(string mission, bool won)
	{
		Track("Mission", new Dictionary<string, object> { { "mission", mission }, { "won", won } });
	}

	public void TrackVsAi(string level, SelectedExpansions exp, bool won)
	{
		Track("VsAi", new Dictionary<string, object> { { "level", level }, { "expansions", exp.BitField }, { "won", won } });
	}

	public void TrackGameboardTime(string mode, float seconds)
	{
		Track("GameboardTime", new Dictionary<string, object> { { "mode", mode }, { "seconds", seconds } });
	}

	public void TrackButtonClick(string button)
	{
		Track("ButtonClick", new Dictionary<string, object> { { "button", button } });
	}
}
