/*
 * Sends game events to the engine's analytics service through one shared instance, made the first
 * time it is asked for. Each Report method builds a new dictionary of named values under a fixed
 * event name and hands it to the private report, the only place that calls Analytics.CustomEvent.
 * An event without values sends an empty dictionary, not null.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Hands each game event, with its values, to the analytics service.
/// </summary>
public class DMAnalytics {
	private static DMAnalytics _instance;

	public static DMAnalytics Instance {
		get {
			// This is a plain class, not a MonoBehaviour, so it is made on first use and needs no
			// scene object to exist.
			if(_instance == null)
				_instance = new DMAnalytics();
			return _instance;
		}
	}

	private void report(string eventName, Dictionary<string, object> values) {
		Analytics.CustomEvent(eventName, values);
	}

	public void ReportAchievedLevel(int level) {
		report("achieved_level", new Dictionary<string, object>() { { "level", level } });
	}

	public void ReportCompletedTutorial() {
		report("completed_tutorial", new Dictionary<string, object>());
	}

	public void ReportStageBegin(int stage) {
		report("stage_begin", new Dictionary<string, object>() { { "stage", stage } });
	}

	public void ReportStageEnd(int stage, bool isClear) {
		report("stage_end", new Dictionary<string, object>() { { "stage", stage }, { "clear", isClear } });
	}

	public void ReportGotAdReward() {
		report("got_ad_reward", new Dictionary<string, object>());
	}

	public void ReportGotFreeGift() {
		report("got_free_gift", new Dictionary<string, object>());
	}

	public void ReportUnlockedHero(int heroID) {
		report("unlocked_hero", new Dictionary<string, object>() { { "hero", heroID } });
	}

	public void ReportUpgradedStat(string stat, int level) {
		report("upgraded_stat", new Dictionary<string, object>() { { "stat", stat }, { "level", level } });
	}
}
