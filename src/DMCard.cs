/*
 * Base for UI cards that redraw when game state changes. While the component is enabled, it
 * listens for hero, gold and stage-clear notifications and answers each one by calling the
 * subclass's Refresh. Registration happens in OnEnable and removal in OnDisable, so a disabled
 * card gets no updates until it is enabled again.
 */
using UnityEngine;

public abstract class DMCard : MonoBehaviour {
	public DMCollectionView collectionView;

	public abstract void Refresh();

	void OnEnable() {
		registerObserver();
	}

	void OnDisable() {
		unregisterObserver();
	}

	void registerObserver() {
		NotificationCenter.defaultCenter.RegisterObserver(
			DMGameManager.HeroDidChangeNotification,
			updateCard);

		NotificationCenter.defaultCenter.RegisterObserver(
			DMGameManager.GoldDidChangeNotification,
			updateCard);


		NotificationCenter.defaultCenter.RegisterObserver(
			DMGameManager.GoldDidChangeNotification,
			updateCard);

		NotificationCenter.defaultCenter.RegisterObserver(
			DMStage.DMStageDidClearNotification,
			updateCard);
	}

	void unregisterObserver() {
		NotificationCenter.defaultCenter.RemoveObserver(
			DMGameManager.HeroDidChangeNotification,
			updateCard);

		NotificationCenter.defaultCenter.RemoveObserver(
			DMGameManager.GoldDidChangeNotification,
			updateCard);


		NotificationCenter.defaultCenter.RemoveObserver(
			DMGameManager.GoldDidChangeNotification,
			updateCard);

		NotificationCenter.defaultCenter.RemoveObserver(
			DMStage.DMStageDidClearNotification,
			updateCard);
	}

	/// <summary>
	/// The notification's contents are ignored, and every subscribed event leads to a full redraw.
	/// </summary>
	void updateCard(Notification notification) {
		Refresh();
	}
}
