/*
 * Shows one hero from the hero table as a card and lets the player select or buy it. Refresh reads
 * the row for heroID, builds the description and cost labels, and then sets the image, check mark,
 * buttons and background. These follow three states: already purchased, gated by a positive
 * "stage" value, or sold for gold. Buying subtracts the cost and adds the hero to the purchased
 * list, and selecting writes heroID to the game manager.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;

public class DMHeroCard : DMCard {
	public Image heroImage;
	public Image checkMark;
	public Button purchaseButton;
	public Button selectButton;
	public Text nameLabel;
	public Text descriptionLabel;
	public Text purchaseButtonLabel;
	public Text goldLabel;
	public Text selectButtonLabel;
	public int heroID;

	bool isSelected {
		get { return DMGameManager.Instance.Hero == heroID; }
	}

	/// <summary>
	/// A hero is unlocked once the highest reached stage is strictly above its table stage; for
	/// example, stage 5 needs a MaxStage of 6 or more.
	/// </summary>
	bool isUnlocked {
		get {
			DMCSVTable heroTable = DMTableManager.Instance.HeroTable;
			int stage = heroTable.IntValueForKey(heroID, "stage");
			return DMGameManager.Instance.MaxStage > stage;
		}
	}

	/// <summary>
	/// Heroes with a table stage of 0 or less are not stage-gated and are offered for gold instead.
	/// </summary>
	bool isUnlockable {
		get {
			DMCSVTable heroTable = DMTableManager.Instance.HeroTable;
			int stage = heroTable.IntValueForKey(heroID, "stage");
			return 0 < stage;
		}
	}

	bool hasPurchased {
		get {
			return DMGameManager.Instance.PurchasedHeroes.Contains(heroID);
		}
	}

	public ulong GoldRequired {
		get { return DMGameManager.GoldForHero(heroID, false); }
	}

	public override void Refresh() {
		DMCSVTable heroTable = DMTableManager.Instance.HeroTable;

		string name = heroTable.ValueForKey(heroID, "name");
		string localizationKey = heroTable.ValueForKey(heroID, "localization_key");
		string description = heroTable.ValueForKey(heroID, "description");
		string amount = heroTable.ValueForKey(heroID, "amount");

		// A localization key replaces the raw table description, and a non-empty amount is then
		// substituted into whichever text was chosen.
		if (0 < localizationKey.Length) {
			description = LanguageManager.Instance.GetTextValue(localizationKey);
		}
		
		if (0 < amount.Length) {
			description = string.Format(description, amount);
		}

		// Locked stage-gated heroes show the unlock message, formatted with the required stage, in
		// place of the description.
		if (isUnlockable && ! isUnlocked) {
			int stage =
				DMTableManager.Instance.HeroTable.IntValueForKey(heroID, "stage");
				
			string message = LanguageManager.Instance.GetTextValue("Hero.UnlockLevel");
				
			description = string.Format(message, stage);
		}

		nameLabel.text = name;

		descriptionLabel.text = description;

		goldLabel.text = string.Format(
			"{0} {1}",
			GoldRequired.ToString("N0"),
			LanguageManager.Instance.GetTextValue("Label.Gold"));

		refreshHeroImage();
		refreshCheckMark();
		refreshButtons();
		refreshBackground();
	}

	void refreshHeroImage() {
		DMCSVTable heroTable = DMTableManager.Instance.HeroTable;

		string spriteName = heroTable.ValueForKey(heroID, "sprite");

		Sprite sprite = Resources.Load<Sprite>(spriteName);

		if (isUnlockable && ! isUnlocked) {
			sprite = Resources.Load<Sprite>("UI/Sprites/hero-locked");
		}

		if (sprite) {
			heroImage.sprite = sprite;
		}
	}

	void refreshCheckMark() {
		if (isSelected) {
			checkMark.gameObject.SetActive(true);
		}
		else {
			checkMark.gameObject.SetActive(false);
		}
	}

	void refreshButtons() {
		selectButton.gameObject.SetActive(false);
		purchaseButton.gameObject.SetActive(false);

		// Purchased heroes get a select button that is disabled while they are selected.
		// Stage-gated heroes get a select button that is enabled only once unlocked. All other
		// heroes show the purchase button, enabled when gold covers the cost.
		if (hasPurchased) {
			selectButton.gameObject.SetActive(true);
			selectButton.interactable = ! isSelected;
		}
		else if (isUnlockable) {
			selectButton.gameObject.SetActive(true);
			selectButton.interactable = isUnlocked;
		}
		else {
			purchaseButton.gameObject.SetActive(true);
			bool enoughGold = GoldRequired <= DMGameManager.Instance.Gold;
			purchaseButton.interactable = enoughGold;
		}
	}

	void refreshBackground() {
		string backgroundName = "enabled";

		// The disabled panel is used for unbought gold heroes and for locked stage-gated heroes.
		if (! isUnlockable && ! hasPurchased) {
			backgroundName = "disabled";
		}

		if (isUnlockable && ! isUnlocked) {
			backgroundName = "disabled";
		}

		string spriteName = "UI/Sprites/panel-card-" + backgroundName;

		Sprite background = Resources.Load<Sprite>(spriteName);

		if (background) {
			GetComponent<Image>().sprite = background;
		}
	}

	public void PressedSelectButton() {
		DMGameManager.Instance.Hero = heroID;
		DMSoundManager.PlayEffect("Audio/click");
	}

	public void PressedPurchaseButton() {
		// Gold is checked again here so that the unsigned subtraction below cannot wrap around.
		if (DMGameManager.Instance.Gold >= GoldRequired) {
			DMGameManager.Instance.Gold -= GoldRequired;

			// The hero is added to the fetched list, which is then assigned back through the
			// property rather than only changed in place.
			var heroes = DMGameManager.Instance.PurchasedHeroes;

			heroes.Add(heroID);

			DMGameManager.Instance.PurchasedHeroes = heroes;

			DMSoundManager.PlayEffect("Audio/levelup");
			
			DMGameServices.CheckAchievement("unlock_hero");
			DMAnalytics.Instance.ReportUnlockedHero(heroID);
		}
	}
}
