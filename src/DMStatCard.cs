/*
 * Card for upgrading one player stat, chosen by the Stat code (HP, ATT, DEF, CHC, GC or MOV).
 * Refresh shows the level, the current value, and either the next upgrade's cost and gain or MAX.
 * The upgrade button is enabled only when the upgrade is affordable and below the cap. Pressing it
 * spends the gold and upgrades the stat.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;

public class DMStatCard : DMCard {
	public Image statImage;
	public Text titleLabel;
	public Text levelLabel;
	public Text valueLabel;
	public Text buttonLabel;
	public Text additionalValueLabel;
	public RectTransform upgradeButton;

	public string Stat;
	public string Title;
	public float Value;

	bool reachedMaxLevel {
		get {
			int maxLevel = 0;

			// An unknown stat code leaves maxLevel at 0, so any level of 0 or more counts as
			// maxed.
			switch (Stat) {
			case "HP": maxLevel = DMPlayer.MaxHPLevel; break;
			case "ATT": maxLevel = DMPlayer.MaxATTLevel; break;
			case "DEF": maxLevel = DMPlayer.MaxDEFLevel; break;
			case "CHC": maxLevel = DMPlayer.MaxCHCLevel; break;
			case "GC": maxLevel = DMPlayer.MaxGCLevel; break;
			case "MOV": maxLevel = DMPlayer.MaxMOVLevel; break;
			}

			return maxLevel <= Level;
		}
	}

	public int Level {
		get { return DMGameManager.Instance.GetStatLevel(Stat); }
	}
	
	public ulong Gold {
		get {
			// A maxed stat costs 0. Otherwise the row for the next level is read; for example,
			// level 4 with ATT reads row 5, column "gold_ATT".
			if (reachedMaxLevel) {
				return 0;
			}

			string key = "gold_" + Stat;

			return (ulong)DMTableManager.Instance.CharacterLevelTable.IntValueForKey(Level + 1, key);
		}
	}

	bool hasEnoughGold {
		get { return DMGameManager.Instance.Gold >= Gold; }
	}

	public void LoadForStat(string stat) {
		Stat = stat;
		Refresh();
	}

	public override void Refresh() {
		DMGameManager gm = DMGameManager.Instance;

		Title = Stat.ToUpper();

		titleLabel.text = gm.NameForStat(Stat);
		levelLabel.text = Level.ToString();
		valueLabel.text = gm.StringValueForStat(gm.CurrentValue(Stat), Stat);

		if (reachedMaxLevel) {
			buttonLabel.text = string.Empty;
			additionalValueLabel.text = "MAX";
		}
		else {
			buttonLabel.text = string.Format(
				"{0} {1}",
				Gold.ToString("N0"),
				LanguageManager.Instance.GetTextValue("Label.Gold"));

			additionalValueLabel.text =
				"+" + gm.StringValueForStat(gm.AdditionalValue(Stat), Stat);
		}

		string spriteName = "UI/Sprites/book-" + Stat;

		Sprite statSprite = Resources.Load<Sprite>(spriteName);

		if (statSprite) {
			statImage.sprite = statSprite;
		}

		// The button is looked up from the RectTransform field on every refresh.
		Button button = upgradeButton.GetComponent<Button>();
		button.interactable = hasEnoughGold && ! reachedMaxLevel;
	}
	
	public void PressedUpgradeButton() {
		DMGameManager gm = DMGameManager.Instance;
		if (gm.Gold >= Gold) {
			gm.Gold -= Gold;
			gm.UpgradeStat(Stat);
			
			DMSoundManager.PlayEffect("Audio/levelup");
			DMGameServices.CheckAchievement("upgrade");
			
			DMAnalytics.Instance.ReportUpgradedStat(Stat, Level);
		}
	}
}
