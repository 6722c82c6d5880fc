using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

/// <summary>
/// This class is responsible for Google Play Games Services - including: leaderboards and achievements.
/// </summary>
public class DMGameServices : MonoBehaviour
{
    /// <summary>
    /// The iOS highest stage board identifier.
    /// </summary>
    public const string iOSHighestStageBoardID = "YOUR_IOS_LEADERBOARD_ID";

    /// <summary>
    /// The android highest stage board identifier.
    /// </summary>
    public const string AndroidHighestStageBoardID = "YOUR_ANDROID_LEADERBOARD_ID";

    public static readonly string[] SavedTriggers = new string[] { "fever", "tap_fairy", "critical", "upgrade", "kill_boss", "watch_ad" };
    public static Dictionary<string, int> Count = new Dictionary<string, int>();

    public static void LoadData()
    {
        foreach (var trigger in SavedTriggers)
        {
            string key = AchievementKeyPrefix + trigger;

            // Counts are stored as ulong but held as int. The cast keeps only the low 32 bits, so
            // a stored value above int.MaxValue comes back wrong.
            Count[trigger] = (int)DMSave.LoadULong(key, 0);
        }
    }

    public static void SaveData()
    {
        foreach (var trigger in SavedTriggers)
        {
            if (!Count.ContainsKey(trigger))
                continue;

            int count = Count[trigger];
            
            string key = AchievementKeyPrefix + trigger;

            // A negative count cast to ulong is saved as a very large number.
            DMSave.SaveULong(key, (ulong)count);
        }
    }

    /// <summary>
    /// The achievement key prefix.
    /// </summary>
    public const string AchievementKeyPrefix = "achievement_";

    /// <summary>
    /// Gets a value indicating whether the player is logged in or not.
    /// </summary>
    /// <value><c>true</c> if the player is logged in; otherwise, <c>false</c>.</value>
    public static bool IsLoggedIn
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    /// <summary>
    /// Gets the highest stage board identifier.
    /// </summary>
    /// <value>The highest stage board identifier.</value>
    public static string HighestStageBoardID
    {
        get
        {
            return AndroidHighestStageBoardID;
        }
    }

    /// <summary>
    /// Gets the achievement key the android platform.
    /// </summary>
    /// <value>The achievement key.</value>
    public static string AchievementKey
    {
        get
        {
            return "id_android";
        }
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
	void Start()
    {
        // Activate must run before Authenticate so that Social calls go to Play Games.
        Prepare();

        LogIn();
    }

    /// <summary>
    /// Prepares the Google Play platform.
    /// </summary>
    public void Prepare()
    {
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Logs the user into the platform.
    /// </summary>
    public void LogIn(bool willShowLeaderboard = false)
    {
        Social.localUser.Authenticate((bool success) => {
            if (success)
                ReportHighestStage();
            if (success && willShowLeaderboard)
                Social.ShowLeaderboardUI();
        });
    }

    /// <summary>
    /// Reports the stage the player has cleared to the platform leaderboard.
    /// </summary>
    public void ReportHighestStage()
    {
        if (!IsLoggedIn)
            return;

        int stage = DMGameManager.Instance.MaxStage;

        try
        {
            Social.ReportScore(stage, HighestStageBoardID, (bool success) => {});
        }
        catch
        {
        }
    }

    /// <summary>
    /// Shows the highest stage leaderboard UI.
    /// </summary>
    public void ShowHighestStage()
    {
        // When logged out, LogIn starts here, and a successful sign-in reports the stage and then
        // opens the leaderboard UI.
        if (IsLoggedIn)
            Social.ShowLeaderboardUI();
        else
            LogIn(true);
    }

    #region Achievement Handling
    public static void CheckAchievement(string trigger)
    {
        switch (trigger)
        {
            case "fever":
            case "tap_fairy":
            case "critical":
            case "kill_boss":
                checkAndIncreaseAchievementForGoal(trigger);
                break;

            case "upgrade":
            case "watch_ad":
                checkAndIncreaseAchievementForGoal(trigger);
                SaveData();
                break;

            case "clear_stage":
                // "clear_stage" and "unlock_hero" are not in SavedTriggers. They compare a live
                // game value with the goal and keep no count of their own; SaveData here writes
                // the other counters.
                checkAchievementWithValueForGoal(trigger, DMGameManager.Instance.Stage);
                SaveData();
                break;

            case "unlock_hero":
                // The goal is 2, so the report goes out only when the purchased hero count is
                // exactly 2.
                checkAchievementWithValueForGoal(trigger, DMGameManager.Instance.PurchasedHeroes.Count, 2);
                SaveData();
                break;
        }
    }

    static void checkAndIncreaseAchievementForGoal(string trigger, int goal = 1)
    {
        int count = GetAchievement(trigger);

        // Adding one and clamping cannot keep this from going negative: at int.MaxValue the sum
        // wraps to int.MinValue before Clamp sees it, and Clamp then returns 0.
        count = Mathf.Clamp(count + 1, 0, int.MaxValue);
        SetAchievement(trigger, count);

        checkAchievementWithValueForGoal(trigger, count, goal);
    }

    public static int GetAchievement(string trigger)
    {
        if (Count.ContainsKey(trigger))
            return Count[trigger];

        return 0;
    }

    public static void SetAchievement(string trigger, int value)
    {
        // Only triggers already in Count are stored. LoadData fills every SavedTriggers entry, so
        // before it has run, increments are dropped and the count stays 0.
        if (Count.ContainsKey(trigger))
            Count[trigger] = value;
    }

    static void checkAchievementWithValueForGoal(string trigger, int value, int goal = 1)
    {
        // Only an exact match reports, so each goal fires once, on the call that reaches it. A
        // value that skips past the goal, such as a stage jump from 4 to 6 against a goal of 5,
        // never reports.
        if (value == goal)
            reportAchievement(trigger);
    }

    static void reportAchievement(string trigger)
    {
        // Check if trigger is good or not
        // If so, get the achievement id out, pass to game services
        DMCSVTable achievementTable = DMTableManager.Instance.AchievementTable;

        // If no row has a matching trigger, the id stays empty and is still passed to
        // ReportProgress.
        string achievementID = string.Empty;
        for (int i = 0; i < achievementTable.NumberOfItems; i++)
        {
            string tableTrigger = achievementTable.ValueForKey(i, "trigger");

            if (trigger.Equals(tableTrigger))
            {
                achievementID = achievementTable.ValueForKey(i, DMGameServices.AchievementKey);
                break;
            }
        }

        // The table lookup runs even when logged out, and the report is then dropped. Since the
        // goal only matches once, an achievement reached while logged out is not sent later.
        if (!IsLoggedIn)
            return;

        Social.ReportProgress(achievementID, 100f, (bool result) => {});
    }
    #endregion
}
