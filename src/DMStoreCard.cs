/*
 * Card for one store offer, chosen by Index in the store table. Refresh shows its sprite, the gold
 * amount and a dollar price with two decimals. The purchase button passes the row's product ID to
 * Soomla's store.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;

public class DMStoreCard : DMCard {
	public Image itemImage;
	public Text descriptionLabel;
	public Text goldLabel;
	public RectTransform purchaseButton;

	public int Index;

	#region DMCard method
	public override void Refresh() {
		DMCSVTable table = DMTableManager.Instance.StoreTable;

		string spriteName = table.ValueForKey(Index, "sprite");

		Sprite sprite = Resources.Load<Sprite>(spriteName);

		if (sprite) {
			itemImage.sprite = sprite;
		}

		string goldString = table.FloatValueForKey(Index, "amount").ToString("N0");

		// The format puts argument 1 first, so an amount of 1000 shows as the gold label followed
		// by "+1,000".
		string description = string.Format(
			"{1} +{0}",
			goldString,
			LanguageManager.Instance.GetTextValue("Label.Gold"));

		descriptionLabel.text = description;

		float price = table.FloatValueForKey(Index, "price");

		goldLabel.text = string.Format("${0}", price.ToString("N2"));
	}
	#endregion

	public void PressedPurchaseButton() {
		string productID = DMTableManager.Instance.StoreTable.ValueForKey(Index, DMStoreManager.ProdIDKey);

		Soomla.Store.StoreInventory.BuyItem(productID);

		DMSoundManager.PlayEffect("Audio/click");
	}
}
