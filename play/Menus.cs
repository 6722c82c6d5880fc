// The menus of the main scene: the heroes, upgrade and store panels with their card templates, and
// the after-game panel shown on the clear and game-over screens.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Menus
{
    /// <summary>
    /// This builds the shared skeleton of a scrolling list: a caption, a ScrollRect whose content
    /// is a child named name + " Content", and the view component of type T with an empty cards
    /// list. The view comes back through the out parameter so the caller can fill in its card
    /// template.
    /// </summary>
    static RectTransform collection<T>(string name, string captionKey, Transform canvas, out T view) where T : DMCollectionView
    {
        RectTransform panel = Build.Rect(name, canvas);
        Build.Label(name + " caption", panel, captionKey);
        // The content rect is created as a child of the panel and assigned in the same step, so
        // the ScrollRect scrolls that child.
        panel.gameObject.AddComponent<ScrollRect>().content = Build.Rect(name + " Content", panel);
        view = panel.gameObject.AddComponent<T>();
        view.cards = new List<DMCard>();
        return panel;
    }

    public static RectTransform HeroesPanel(Transform canvas)
    {
        DMHeroesView view;
        RectTransform panel = collection("Heroes Panel", "Label.Heroes", canvas, out view);
        // The template is made with a null path, and the returned object is kept as the view's
        // heroCard. Unlike the stat and store cards, the hero card carries its own Image on the
        // root.
        view.heroCard = Engine.Prefab(null, go => {
            go.AddComponent<Image>();
            DMHeroCard card = go.AddComponent<DMHeroCard>();
            card.heroImage = Build.Image("hero image", go.transform);
            card.checkMark = Build.Image("check mark", go.transform);
            card.nameLabel = Build.Label("name", go.transform);
            card.descriptionLabel = Build.Label("description", go.transform);
            card.goldLabel = Build.Label("price", go.transform);
            card.purchaseButton = Build.Button("purchase", go.transform, card, "PressedPurchaseButton", null, "Label.Purchase");
            // Build.Button puts the caption Text on the button's own object, so GetComponent finds
            // the label that captions this button.
            card.purchaseButtonLabel = card.purchaseButton.GetComponent<Text>();
            card.selectButton = Build.Button("select", go.transform, card, "PressedSelectButton", null, "Label.Select");
            card.selectButtonLabel = card.selectButton.GetComponent<Text>();
        });
        return panel;
    }

    public static RectTransform UpgradePanel(Transform canvas)
    {
        DMUpgradeView view;
        RectTransform panel = collection("Upgrade Panel", "Label.Upgrade", canvas, out view);
        view.statCard = Engine.Prefab(null, go => {
            DMStatCard card = go.AddComponent<DMStatCard>();
            card.statImage = Build.Image("stat image", go.transform);
            card.titleLabel = Build.Label("stat", go.transform);
            card.levelLabel = Build.Label("level", go.transform);
            card.valueLabel = Build.Label("value", go.transform);
            card.additionalValueLabel = Build.Label("next", go.transform);
            // The upgrade button gets no key, so no DMText is added and its caption changes only
            // through buttonLabel. The card keeps both the label and the RectTransform of this one
            // object.
            Button button = Build.Button("upgrade-stat", go.transform, card, "PressedUpgradeButton");
            card.buttonLabel = button.GetComponent<Text>();
            card.upgradeButton = (RectTransform)button.transform;
        });
        return panel;
    }

    public static RectTransform StorePanel(Transform canvas)
    {
        DMStoreView view;
        RectTransform panel = collection("Store Panel", "Label.Store", canvas, out view);
        view.storeCard = Engine.Prefab(null, go => {
            DMStoreCard card = go.AddComponent<DMStoreCard>();
            card.itemImage = Build.Image("item image", go.transform);
            card.descriptionLabel = Build.Label("description", go.transform);
            card.goldLabel = Build.Label("price", go.transform);
            // Only the buy-gold button's RectTransform is kept; the store card holds no reference
            // to its Button or caption Text.
            card.purchaseButton = (RectTransform)Build.Button("buy-gold", go.transform, card, "PressedPurchaseButton", null, "Label.Purchase").transform;
        });
        return panel;
    }

    public static void AfterGamePanel(Transform parent)
    {
        // The after-game panel has three sub-panels under one root: reward, hero sale and free
        // gift. Every button calls a method on the DMAfterGamePanel.
        RectTransform root = Build.Rect("After Game Panel", parent);
        DMAfterGamePanel panel = root.gameObject.AddComponent<DMAfterGamePanel>();

        panel.RewardPanel = Build.Rect("Reward Panel", root);
        panel.RewardButton = Build.Button("button-reward", panel.RewardPanel, panel, "PressedWatchButton", null, "Label.WatchAd");
        panel.RewardAmountText = Build.Label("reward amount", panel.RewardPanel);

        // The field is CharacterSalePanel, but the object is named "Hero Sale Panel".
        panel.CharacterSalePanel = Build.Rect("Hero Sale Panel", root);
        Build.Label("hero sale", panel.CharacterSalePanel, "Label.HeroSale");
        panel.HeroName = Build.Label("hero name", panel.CharacterSalePanel);
        panel.HeroDescription = Build.Label("hero description", panel.CharacterSalePanel);
        panel.HeroPrice = Build.Label("hero price", panel.CharacterSalePanel);
        panel.HeroImage = Build.Image("hero image", panel.CharacterSalePanel);
        panel.BuyButton = Build.Button("buy", panel.CharacterSalePanel, panel, "PressedBuyButton", null, "Label.Buy");
        panel.SelectButton = Build.Button("select", panel.CharacterSalePanel, panel, "PressedSelectButton", null, "Label.Select");

        panel.FreeGiftPanel = Build.Rect("Free Gift Panel", root);
        Build.Label("free gift", panel.FreeGiftPanel, "Label.FreeGift");
        panel.GetGiftButton = Build.Button("button-get-gift", panel.FreeGiftPanel, panel, "PressedGetGiftButton", null, "Label.GetGift");
        panel.GiftAmountText = Build.Label("gift amount", panel.FreeGiftPanel);
        // Of the two free-gift texts, only the available one has a key. The "later" text gets no
        // DMText, so its content comes only from whatever sets FreeGiftNotAvailableText.
        panel.FreeGiftAvailableText = Build.Label("free gift available", panel.FreeGiftPanel, "Label.FreeGiftAvailable");
        panel.FreeGiftNotAvailableText = Build.Label("free gift later", panel.FreeGiftPanel);
    }
}
