/*
 * Decides when the engine's ad service shows an ad. The no-ads flag is static: LoadData reads it
 * from the save, RemoveAds sets it and saves it, and ShowNormal shows nothing while it is set.
 * Until LoadData runs, the flag reads false. A rewarded ad counts only when its result is
 * Finished; that result calls GetWatchReward on the after-game panel, checks the watch_ad
 * achievement and posts DMAdDidShowNotification, while a skipped or failed one does nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows normal ads between games and rewarded ads on request; buying gold removes normal ads.
/// </summary>
public class DMAd : MonoBehaviour {
	public const string RemoveAdsKey = "remove_ads";
	public const string RewardedPlacement = "rewardedVideo";
	public const string DMAdDidShowNotification = "DMAdDidShowNotification";

	private static DMAd _instance;
	private static bool hasRemovedAds;
	/// <summary>
	/// Cleared by the one ShowNormal call it skips, so calling PostponeNormal twice before an ad
	/// still skips only one ad.
	/// </summary>
	private bool willPostponeNormal;

	public static DMAd Instance {
		get {
			return _instance;
		}
	}

	public static void LoadData() {
		hasRemovedAds = DMSave.LoadBool(RemoveAdsKey);
	}

	void Awake() {
		_instance = this;
	}

	public bool IsReadyForRewarded {
		get {
			return Advertisement.IsReady(RewardedPlacement);
		}
	}

	/// <summary>
	/// A postponed normal ad is skipped once.
	/// </summary>
	public void ShowNormal() {
		if(willPostponeNormal) {
			willPostponeNormal = false;
			return;
		}
		if(!hasRemovedAds && Advertisement.IsReady()) {
			Advertisement.Show();
		}
	}

	public void PostponeNormal() {
		willPostponeNormal = true;
	}

	public void ShowRewarded() {
		if(IsReadyForRewarded) {
			Advertisement.Show(RewardedPlacement, new ShowOptions { resultCallback = handleRewardedResult });
		}
	}

	private void handleRewardedResult(ShowResult result) {
		if(result == ShowResult.Finished) {
			DMAfterGamePanel.Instance.GetWatchReward();
			DMGameServices.CheckAchievement("watch_ad");
			NotificationCenter.defaultCenter.PostNotification(this, DMAdDidShowNotification);
		}
	}

	public void RemoveAds() {
		hasRemovedAds = true;
		DMSave.SaveBool(RemoveAdsKey, true);
	}
}
