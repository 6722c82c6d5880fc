/*
 * Shows one of three after-stage offers, a rewarded ad, a hero sale or a free gold gift, on the
 * panel named by the static Mode string. A stage-clear or game-over notification runs DecideMode,
 * which clears per-round state, picks Mode and calls Refresh. Refresh hides all three panels and
 * fills in the chosen one. While enabled, the component listens for the ad-shown notification and
 * refreshes each frame the gift timer's availability flips. The button handlers pay out gold, buy
 * or select the hero, advance the timers and refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class DMAfterGamePanel : MonoBehaviour {
    static DMAfterGamePanel _instance;
    /// <summary>
    /// Static, so every instance shares it. Refresh shows no panel for any value other than reward,
    /// sale or gift, such as the empty string Reset sets.
    /// </summary>
    public static string Mode = "reward";

    public Transform RewardPanel, CharacterSalePanel, FreeGiftPanel;

    public Button RewardButton;
    public Text RewardAmountText;

    public Button GetGiftButton;
    public Text GiftAmountText;

    public Text FreeGiftAvailableText;
    public Text FreeGiftNotAvailableText;

    public Text HeroName;
    public Text HeroDescription;
    public Text HeroPrice;
    public Image HeroImage;

    public Button BuyButton, SelectButton;

    /// <summary>
    /// Set once an ad has been shown or the free gift claimed; it dims the reward and gift buttons
    /// until the next Reset.
    /// </summary>
    bool hasRewarded;
    /// <summary>
    /// Null means availability has not been seen since the last Reset.
    /// </summary>
    bool? previousCanGetFreeGift;
    /// <summary>
    /// Hero offered by the sale panel; 0 means none has been taken from the timer yet.
    /// </summary>
    int heroID;

    public static DMAfterGamePanel Instance {
        get {
            return _instance;
        }
    }

    void Awake () {
        // Registered in Awake rather than OnEnable, so the mode is still decided when a stage ends
        // while the panel is inactive.
        _instance = this;
        NotificationCenter.defaultCenter.RegisterObserver("DMStageDidClearNotification", prepare);
        NotificationCenter.defaultCenter.RegisterObserver("DMStageDidGameOverNotification", prepare);
    }

    void OnDestroy () {
        NotificationCenter.defaultCenter.RemoveObserver("DMStageDidClearNotification", prepare);
        NotificationCenter.defaultCenter.RemoveObserver("DMStageDidGameOverNotification", prepare);
    }

    void OnEnable () {
        NotificationCenter.defaultCenter.RegisterObserver("DMAdDidShowNotification", rewarded);
        Refresh();
    }

    void OnDisable () {
        NotificationCenter.defaultCenter.RemoveObserver("DMAdDidShowNotification", rewarded);
    }

    void rewarded (Notification notification) {
        hasRewarded = true;
        Refresh();
    }

    void prepare (Notification notification) {
        DecideMode();
    }

    void Update () {
        if (DMTimer.Instance.CanGetFreeGift) {
            var amount = DMGameManager.Instance.FreeGiftGold;
            GiftAmountText.text = amount.ToString("N0") + " " + SmartLocalization.LanguageManager.Instance.GetTextValue("Label.Gold");
        }
        else {
            var format = SmartLocalization.LanguageManager.Instance.GetTextValue("Label.FreeGiftInTime");
            FreeGiftNotAvailableText.text = string.Format(format, DMTimer.Instance.TimeLeftStringForFreeGift);
        }

        var canGetFreeGift = DMTimer.Instance.CanGetFreeGift;
        // Refreshes on the first frame after Reset and whenever availability flips, e.g. when the
        // countdown runs out the gift panel swaps its countdown text for the claim button.
        if (previousCanGetFreeGift != canGetFreeGift || previousCanGetFreeGift == null) {
            previousCanGetFreeGift = canGetFreeGift;
            Refresh();
        }
    }

    void Reset () {
        hasRewarded = false;
        previousCanGetFreeGift = null;
        Mode = string.Empty;
        heroID = 0;
    }

    public void DecideMode () {
        // Without the ad singleton nothing is reset. With no timer the state is reset but Mode
        // stays empty, so the next Refresh shows no panel.
        if (DMAd.Instance == null) {
            return;
        }
        Reset();

        var timer = DMTimer.Instance;
        if (!timer) {
            return;
        }

        // An available gift wins, then a hero sale, then a coin flip for the rewarded ad if one is
        // ready. Anything else falls back to the gift panel, which then shows its countdown.
        // Random.Range(0, 2) yields 0 or 1 because its integer maximum is exclusive.
        if (timer.CanGetFreeGift) {
            Mode = "gift";
        }
        else if (timer.CanBuyHeroSale) {
            Mode = "sale";
        }
        else if (Random.Range(0, 2) == 0 && DMAd.Instance.IsReadyForRewarded) {
            Mode = "reward";
        }
        else {
            Mode = "gift";
        }
        Refresh();
    }

    public void Refresh () {
        hideAll();
        switch (Mode) {
            case "reward": showReward(); break;
            case "sale": showSale(); break;
            case "gift": showGift(); break;
        }
    }

    void hideAll () {
        RewardPanel.gameObject.SetActive(false);
        CharacterSalePanel.gameObject.SetActive(false);
        FreeGiftPanel.gameObject.SetActive(false);
    }

    void showReward () {
        RewardPanel.gameObject.SetActive(true);

        var group = RewardButton.GetComponent<CanvasGroup>();
        RewardButton.interactable = !hasRewarded;
        if (group) {
            group.alpha = hasRewarded ? 0.5f : 1.0f;
        }

        ulong amount = DMGameManager.Instance.AdRewardGold;
        RewardAmountText.text = amount.ToString("N0") + " " + SmartLocalization.LanguageManager.Instance.GetTextValue("Label.Gold");
    }

    void showSale () {
        CharacterSalePanel.gameObject.SetActive(true);
        var timer = DMTimer.Instance;
        var heroTable = DMTableManager.Instance.HeroTable;

        var newHeroID = timer.AvailableHero;
        // The hero stays fixed at the first non-null id the timer offers after Reset, so a
        // purchase does not swap the card.
        if (newHeroID != null && heroID == 0) {
            heroID = (int)newHeroID;
        }

        HeroName.text = heroTable.ValueForKey(heroID, "name");

        string localizedKey = heroTable.ValueForKey(heroID, "localization_key");
        string description = heroTable.ValueForKey(heroID, "description");
        string amount = heroTable.ValueForKey(heroID, "amount");

        // A non-empty localization key replaces the table description with localized text. A
        // non-empty amount then fills the {0} placeholder, e.g. amount 10 turns {0} into 10.
        if (localizedKey.Length > 0) {
            description = SmartLocalization.LanguageManager.Instance.GetTextValue(localizedKey);
        }
        if (amount.Length > 0) {
            description = string.Format(description, amount);
        }
        HeroDescription.text = description;

        var spritePath = heroTable.ValueForKey(heroID, "sprite");
        HeroImage.sprite = Resources.Load<Sprite>(spritePath);

        bool purchased = DMGameManager.Instance.PurchasedHeroes.Contains(heroID);


        // An owned hero gets the select button, disabled if it is already the active hero.
        // Otherwise the buy button shows the price and is enabled only when gold covers it.
        if (purchased) {
            SelectButton.gameObject.SetActive(true);
            BuyButton.gameObject.SetActive(false);
            var canSelect = !(DMGameManager.Instance.Hero == heroID);

            var tr = SelectButton.GetComponent<RectTransform>();
            if (tr != null) {
                DMAnimation.EnableTo(tr, canSelect);
            }
        }
        else {
            SelectButton.gameObject.SetActive(false);
            BuyButton.gameObject.SetActive(true);
            HeroPrice.text = DMGameManager.GoldForHero(heroID, true).ToString("N0") + " " + SmartLocalization.LanguageManager.Instance.GetTextValue("Label.Gold");
            var canBuy = DMGameManager.Instance.Gold >= DMGameManager.GoldForHero(heroID, true);
            var tr = BuyButton.GetComponent<RectTransform>();
            if (tr != null) {
                DMAnimation.EnableTo(tr, canBuy);
            }

        }
    }

    void showGift () {
        FreeGiftPanel.gameObject.SetActive(true);
        var timer = DMTimer.Instance;
        GetGiftButton.gameObject.SetActive(timer.CanGetFreeGift);
        FreeGiftAvailableText.gameObject.SetActive(timer.CanGetFreeGift);
        FreeGiftNotAvailableText.gameObject.SetActive(!timer.CanGetFreeGift);

        // hasRewarded is shared with the reward path, so once claimed, the gift button stays
        // dimmed until the next Reset.
        var enable = !hasRewarded;
        var tr = GetGiftButton.GetComponent<RectTransform>();
        if (tr) {
            DMAnimation.EnableTo(tr, enable);
        }

        var group = GetGiftButton.GetComponent<CanvasGroup>();
        if (group) {
            group.alpha = enable ? 1.0f : 0.5f;
        }
    }

    public void GetWatchReward () {
        ulong amount = DMGameManager.Instance.AdRewardGold;
        getGoldAmountFromButtonName(amount, "button-reward");

        DMAnalytics.Instance.ReportGotAdReward();
    }

    void getGoldAmountFromButtonName (ulong amount, string buttonName) {
        // GameObject.Find only returns active objects; if the button is not found, the gold is
        // added without a position.
        GameObject button = GameObject.Find(buttonName);
        if (button) {
            DMGameManager.Instance.AddGoldAmountWithPosition(amount, button.transform.position);
        }
        else {
            DMGameManager.Instance.AddGoldAmount(amount);
        }

    }

    public void PressedWatchButton () {
        // hasRewarded is set by the ad-shown notification, not here.
        DMAd.Instance.ShowRewarded();
        DMAd.Instance.PostponeNormal();
    }

    public void PressedGetGiftButton () {
        var amount = DMGameManager.Instance.FreeGiftGold;
        getGoldAmountFromButtonName(amount, "button-get-gift");
        // Set before Refresh so the gift button dims at once.
        hasRewarded = true;
        DMTimer.Instance.GoNextFreeGift(true);
        Refresh();

        DMAnalytics.Instance.ReportGotFreeGift();
    }

    public void PressedBuyButton () {
        ulong price = DMGameManager.GoldForHero(heroID, true);
        if (DMGameManager.Instance.Gold >= price) {
            DMGameManager.Instance.Gold -= price;
            var set = DMGameManager.Instance.PurchasedHeroes;
            set.Add(heroID);
            // Assigned back so that, if PurchasedHeroes is a property, its setter sees the added
            // hero.
            DMGameManager.Instance.PurchasedHeroes = set;

            DMSoundManager.PlayEffect("Audio/levelup");
            DMGameServices.CheckAchievement("unlock_hero");
            DMTimer.Instance.GoNextHeroSale();
            // heroID is kept, so this Refresh finds the hero owned and shows the select button
            // instead of buy.
            Refresh();
        }
    }

    public void PressedSelectButton () {
        DMGameManager.Instance.Hero = heroID;
        DMSoundManager.PlayEffect("Audio/click");
        // Refresh now disables the select button, since this hero is the active one.
        Refresh();
    }
}
