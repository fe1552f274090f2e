/*
 * Sends custom Unity Analytics events for closing, starting and resuming the game and for loot box
 * use. Each event carries a small dictionary of named parameters taken directly from the
 * arguments.
 */
using System.Collections.Generic;
using Misc.Singletons;
using UnityEngine.Analytics;

public class UnityAnalyticsManager : Singleton<UnityAnalyticsManager>
{
	/// <summary>
	/// Sends the session and total play times as given, along with the last unlocked monkey as a
	/// string plus its counter.
	/// </summary>
	public void CloseGameEvent(double sesionPlayTime, double totalPlayTime, string lastUnlockedMonkey, int
		lastUnlockedMonkeyCounter)
	{
		IDictionary<string, object> eventData = new Dictionary<string, object>
		{
			{"sesion_playtime", sesionPlayTime},
			{"total_playtime", totalPlayTime},
			{"last_unlocked_monkey", lastUnlockedMonkey},
			{"last_unlocked_monkey_counter", lastUnlockedMonkeyCounter}
		};

		Analytics.CustomEvent("Close Game", eventData);
	}

	/// <summary>
	/// Uses the same parameter names as the resume event, but under its own event name, with
	/// inactive_time in place of the session time that the close event sends.
	/// </summary>
	public void InitializeGameEvnt(double inactive_time, double totalPlayTime, string lastUnlockedMonkey, int lastUnlockedMonkeyCounter)
	{
		IDictionary<string, object> eventData = new Dictionary<string, object>
		{
			{"inactive_time", inactive_time},
			{"total_playtime", totalPlayTime},
			{"last_unlocked_monkey", lastUnlockedMonkey},
			{"last_unlocked_monkey_counter", lastUnlockedMonkeyCounter}
		};
		
		Analytics.CustomEvent("Initialize Game", eventData);
	}

	public void ResumeGameEvent(double inactive_time, double totalPlayTime, string lastUnlockedMonkey, int lastUnlockedMonkeyCounter)
	{
		IDictionary<string, object> eventData = new Dictionary<string, object>
		{
			{"inactive_time", inactive_time},
			{"total_playtime", totalPlayTime},
			{"last_unlocked_monkey", lastUnlockedMonkey},
			{"last_unlocked_monkey_counter", lastUnlockedMonkeyCounter}
		};
		
		Analytics.CustomEvent("Resume Game", eventData);
	}

	/// <summary>
	/// Sends only the time separation value passed in; its unit is whatever the caller uses.
	/// </summary>
	public void UseLootBoxEvent(double timeSeparation)
	{
		IDictionary<string, object> eventData = new Dictionary<string, object>
		{
			{"time_separation", timeSeparation}
		};
		
		Analytics.CustomEvent("Use LootBox", eventData);
	}
}
