/*
 * Holds the player's saved progress in one lazily created instance that loads from DMSave on first
 * access: gold, combo meter, selected and purchased heroes, tutorial flag, six stat levels, and
 * current and highest stage. Every property setter except PlayedTutorial's posts a
 * NotificationCenter message. The hero, stat and stage setters also write every field back through
 * SaveData, so changing any of them persists gold and combo as well. Stage, stat and gold helpers
 * clamp values against DMTableManager's CSV tables or MaxStage before assigning through the
 * setters. Reading Instance also makes LoadData load the ad, timer, localization, sound and
 * game-services modules.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class DMGameManager
{
    public const string HasDataKey = "has_data";
    public const string GoldKey = "gold";
    public const string ComboKey = "combo";
    public const string HeroKey = "hero";
    public const string HeroPurchasedKey = "hero_purchased";
    public const string PlayedTutorialKey = "played_tutorial";
    /// <summary>
    /// The six stat keys serve as save keys, as the stat identifiers that GetStatLevel,
    /// SetStatLevel and the other stat helpers switch on, and as the column names CurrentValue
    /// reads from the character level table.
    /// </summary>
    public const string HPKey = "HP";
    public const string ATTKey = "ATT";
    public const string DEFKey = "DEF";
    public const string CHCKey = "CHC";
    public const string GCKey = "GC";
    public const string MOVKey = "MOV";
    public const string StageKey = "stage";
    public const string MaxStageKey = "max_stage";


    public const string GoldDidChangeNotification = "GoldDidChangedNotification";
    public const string ComboDidChangeNotification = "ComboDidChangeNotification";
    public const string HeroDidChangeNotification = "HeroDidChangeNotification";
    public const string StatsDidChangeNotification = "GoldDidChangedNotification";
    public const string StageDidChangeNotification = "StageDidChangeNotification";

    public const int DefaultHeroID = 1;
    /// <summary>
    /// Multiplier GoldForHero applies to a hero's price when a discount is requested.
    /// </summary>
    public const float DiscountRate = 0.5f;

    /// <summary>
    /// Cap applied only inside AddGoldAmount; assigning Gold directly does not check it.
    /// </summary>
    public const ulong MaxGoldValue = 9999999999;
    /// <summary>
    /// When Combo reaches this value, IncreaseCombo sets it back to 0 and starts a combo.
    /// </summary>
    public const float MaxComboValue = 800;


    // MARK: - Private Properties

    ulong _gold = 0;
    float _combo = 0;
    int _hero = 0;
    /// <summary>
    /// Filled by LoadData; it holds DefaultHeroID alone when no set has been saved yet.
    /// </summary>
    HashSet<int> _purchasedHeroes;
    bool _playedTutorial = false;

    // My Character's Level
    int _hp = 0;
    int _att = 0;
    int _def = 0;
    int _chc = 0;
    int _gc = 0;
    int _mov = 0;
    int _stage = 1;
    /// <summary>
    /// Plain field: assigning it posts nothing and saves nothing, so HandleClearStage saves
    /// explicitly after raising it.
    /// </summary>
    public int MaxStage = 1;

    #region Getters and Setters

    /// <summary>
    /// The setter notifies but does not save; gold reaches storage only when a hero, stat or stage
    /// change, or an explicit SaveData call, writes all fields.
    /// </summary>
    public ulong Gold
    {
        get { return _gold; }
        set
        {
            _gold = value;
            OnChangeGold();
        }
    }

    public float Combo
    {
        get { return _combo; }
        set
        {
            _combo = value;
            OnChangeCombo();
        }
    }

    public int Hero
    {
        get { return _hero; }
        set
        {
            _hero = value;
            OnChangeHero();
        }
    }

    public HashSet<int> PurchasedHeroes
    {
        get{ return _purchasedHeroes;}
        set
        {
            _purchasedHeroes = value;
            OnChangeHero();
        }
    }

    /// <summary>
    /// Unlike the other setters, this one neither saves nor posts a notification.
    /// </summary>
    public bool PlayedTutorial
    {
        get { return _playedTutorial; }
        set { _playedTutorial = value; }
    }

    public int HP
    {
        get { return _hp; }
        set
        {
            _hp = value;
            OnChangeStats();
        }
    }

    public int ATT
    {
        get { return _att; }
        set
        {
            _att = value;
            OnChangeStats();
        }
    }

    public int DEF
    {
        get { return _def; }
        set
        {
            _def = value;
            OnChangeStats();
        }
    }

    public int CHC
    {
        get { return _chc; }
        set
        {
            _chc = value;
            OnChangeStats();
        }
    }

    public int GC
    {
        get { return _gc; }
        set
        {
            _gc = value;
            OnChangeStats();
        }
    }

    public int MOV
    {
        get { return _mov; }
        set
        {
            _mov = value;
            OnChangeStats();
        }
    }

    public int Stage
    {
        get { return _stage; }
        set
        {
            _stage = value;
            OnChangeStage();
        }
    }

    public void OnChangeGold()
    {
        NotificationCenter.defaultCenter.PostNotification(this, GoldDidChangeNotification);
    }

    public void OnChangeCombo()
    {
        NotificationCenter.defaultCenter.PostNotification(this, ComboDidChangeNotification);
    }

    public void OnChangeHero()
    {
        // Saving before posting means storage already holds the new values when observers are
        // notified.
        SaveData();
        NotificationCenter.defaultCenter.PostNotification(this, HeroDidChangeNotification);
    }

    public void OnChangeStats()
    {
        SaveData();
        NotificationCenter.defaultCenter.PostNotification(this, GoldDidChangeNotification);
    }

    public void OnChangeStage()
    {
        SaveData();
        NotificationCenter.defaultCenter.PostNotification(this, StageDidChangeNotification);
    }
    #endregion

    #region Singleton Stuffs

    // MARK: - Singleton Stuffs

    static DMGameManager _instance = null;

    public static DMGameManager Instance
    {
        get
        {
            // LoadData runs first so every field holds a saved value or its default. Reset runs
            // only when the has-data flag was never written, such as on a first launch; it marks
            // the save as existing and flags DMTimer, while the fields keep LoadData's defaults.
            if (_instance == null)
            {
                _instance = new DMGameManager();
                _instance.LoadData();

                if(!DMSave.HasKey(HasDataKey))
                    _instance.Reset();
            }

            return _instance;
        }
    }
    #endregion

    #region Save Management

    public void Reset()
    {
        // Touches no player fields; it only records that save data exists and asks DMTimer to
        // reset.
        DMSave.SaveBool(HasDataKey, true);
        DMTimer.SetNeedsReset();
    }

    public void LoadData()
    {
        // Each key falls back to a default when absent: gold and combo to 0, hero and the
        // purchased set to DefaultHeroID, and stat levels and both stage values to 1.
        _gold = DMSave.LoadULong(GoldKey);
        _combo = DMSave.LoadFloat(ComboKey);
        _hero = DMSave.LoadInt(HeroKey, DefaultHeroID);
        _purchasedHeroes = DMSave.LoadIntSet(HeroPurchasedKey, DefaultHeroID);
        _playedTutorial = DMSave.LoadBool(PlayedTutorialKey);
        _hp = DMSave.LoadInt(HPKey, 1);
        _att = DMSave.LoadInt(ATTKey, 1);
        _def = DMSave.LoadInt(DEFKey, 1);
        _chc = DMSave.LoadInt(CHCKey, 1);
        _gc = DMSave.LoadInt(GCKey, 1);
        _mov = DMSave.LoadInt(MOVKey, 1);
        _stage = DMSave.LoadInt(StageKey, 1);
        MaxStage = DMSave.LoadInt(MaxStageKey, 1);


        // The other modules load their own saved state here, so the first read of Instance also
        // initialises them.
        DMAd.LoadData();
        DMTimer.LoadData();
        DMLocalization.LoadData();
        DMSoundManager.LoadData();
        DMGameServices.LoadData();
    }

    public void SaveData()
    {
        // Writes every field, including gold and combo, whose own setters never save.
        DMSave.SaveULong(DMGameManager.GoldKey, this.Gold);
        DMSave.SaveFloat(DMGameManager.ComboKey, this.Combo);
        DMSave.SaveInt(DMGameManager.HeroKey, this.Hero);
        DMSave.SaveIntSet(DMGameManager.HeroPurchasedKey, this.PurchasedHeroes);
        DMSave.SaveBool(DMGameManager.PlayedTutorialKey, this.PlayedTutorial);

        DMSave.SaveInt(DMGameManager.HPKey, this.HP);
        DMSave.SaveInt(DMGameManager.ATTKey, this.ATT);
        DMSave.SaveInt(DMGameManager.DEFKey, this.DEF);
        DMSave.SaveInt(DMGameManager.CHCKey, this.CHC);
        DMSave.SaveInt(DMGameManager.GCKey, this.GC);
        DMSave.SaveInt(DMGameManager.MOVKey, this.MOV);
        DMSave.SaveInt(DMGameManager.StageKey, this.Stage);
        DMSave.SaveInt(DMGameManager.MaxStageKey, this.MaxStage);
    }
    #endregion

    #region Stage Management

    // MARK: - Stage Management

    public void ChangeStage(int amount)
    {
        // Example: Stage 3 with MaxStage 5 becomes 5 for amount +4 and 1 for amount -10.
        Stage = Mathf.Clamp(Stage + amount, 1, MaxStage);
    }

    public void HandleClearStage()
    {
        // check for achievement
        DMGameServices.CheckAchievement("clear_stage");

        // Example: at Stage 4 with MaxStage 4, MaxStage becomes 5, so the old level 4 is reported
        // and everything is saved. Replaying stage 2 with MaxStage 5 leaves MaxStage at 5, and
        // nothing is reported.
        int achievedLevel = MaxStage;
        MaxStage = Mathf.Max(Stage+1, MaxStage);
        if (MaxStage != achievedLevel) {
            DMAnalytics.Instance.ReportAchievedLevel(achievedLevel);
            DMGameManager.Instance.SaveData();
        }
    }
    #endregion

    #region Stage Management

    public void IncreaseStage()
    {
        // Bounded by the stage table's row count instead of MaxStage. Example: with 30 rows, Stage
        // 30 stays 30.
        Stage = Mathf.Clamp(Stage + 1, 1, DMTableManager.Instance.StageTable.NumberOfItems);
    }
    #endregion

    #region Character Management

    // MARK: - Stat

    public int GetStatLevel(string stat)
    {
        // An unrecognised stat name falls through and yields level 0.
        int level = 0;

        switch(stat)
        {
            case HPKey: level = HP; break;
            case ATTKey: level = ATT; break;
            case DEFKey: level = DEF; break;
            case CHCKey: level = CHC; break;
            case GCKey: level = GC; break;
            case MOVKey: level = MOV; break;
        }
        return level;
    }

    public void SetStatLevel(string stat, int value)
    {
        // Unrecognised names change nothing. Each case goes through a stat setter, which saves all
        // data and posts a notification.
        switch(stat)
        {
            case HPKey: HP = value; break;
            case ATTKey:ATT = value; break;
            case DEFKey:DEF = value; break;
            case CHCKey:CHC = value; break;
            case GCKey:GC = value; break;
            case MOVKey:MOV = value; break;
        }
    }

    public void UpgradeStat(string stat)
    {
        int currentLevel = GetStatLevel(stat);
        // Example: with 50 table rows, level 12 becomes 13 and level 50 stays 50. The setter still
        // runs at the cap, so it saves and notifies.
        int targetLevel = Mathf.Min(currentLevel+1, DMTableManager.Instance.CharacterLevelTable.NumberOfItems);
        SetStatLevel(stat, targetLevel);
    }

    public string NameForStat(string stat)
    {
        string name = string.Empty;

        switch(stat)
        {
            case HPKey: name = "Stat.HP"; break;
            case ATTKey:name = "Stat.Attack"; break;
            case DEFKey:name = "Stat.Defense"; break;
            case CHCKey:name = "Stat.CriticalHitChance"; break;
            case GCKey:name = "Stat.GoldChance"; break;
            case MOVKey:name = "Stat.Movement"; break;
        }
        return LanguageManager.Instance.GetTextValue(name);
    }

    public string UnitForStat(string stat)
    {
        string unit = string.Empty;

        switch(stat)
        {
            case CHCKey: unit = "%"; break;
            case GCKey: unit = "%"; break;
            case MOVKey: unit = "X"; break;
        }
        return unit;
    }

    public float CurrentValue(string stat)
    {
        int currentLevel = GetStatLevel(stat);
        DMCSVTable characterLevelTable = DMTableManager.Instance.CharacterLevelTable;
        // The level is used as the row key and the stat name as the column.
        return characterLevelTable.FloatValueForKey(currentLevel, stat);
    }

    public float AdditionalValue(string stat)
    {
        int currentLevel = GetStatLevel(stat);
        DMCSVTable characterLevelTable = DMTableManager.Instance.CharacterLevelTable;
        // At the top level there is no next row to compare. Example: values 100 at level 3 and 120
        // at level 4 give 20.
        if (currentLevel == characterLevelTable.NumberOfItems){
            return 0;
        }
        else{
            return characterLevelTable.FloatValueForKey(currentLevel+1, stat) - characterLevelTable.FloatValueForKey(currentLevel, stat);
        }
    }

    public string StringValueForStat(float value, string stat)
    {
        string valueString = string.Empty;
        switch(stat)
        {
            // Critical hit chance shows two decimals, so 12.5 becomes "12.50%". Other stats round
            // to whole numbers with the culture's group separators, so 1500 HP shows as "1,500".
            case CHCKey: valueString = value.ToString("N2"); break;
            default: valueString = value.ToString("N0"); break;
        }
        valueString += UnitForStat(stat);

        return valueString;
    }

    #endregion

    #region Gold Management

    /// <summary>
    /// Both rewards grow with the stage. Example: at Stage 6, AdRewardGold is 1000 + 5×20 = 1100
    /// and FreeGiftGold is 3000 + 5×200 = 4000.
    /// </summary>
    public ulong AdRewardGold { get { return (ulong)(1000 + (Stage - 1) * 20); } }
    public ulong FreeGiftGold { get { return (ulong)(3000 + (Stage - 1) * 200); } }

    public ulong GoldForMultiplier(float multiplier)
    {
        int goldForMultiplier = DMTableManager.Instance.StageTable.IntValueForKey(Stage, GoldKey);
        // The float-to-ulong cast truncates. Example: a table value of 45 with multiplier 2.5
        // gives 112.5, returned as 112.
        return (ulong)(goldForMultiplier * multiplier);
    }

    public void AddGoldAmount(ulong amount)
    {
        try {
            // checked turns ulong wraparound into an exception, which saturates Gold to
            // ulong.MaxValue before the cap below. Example: 9,999,999,000 + 5,000 is capped to
            // 9,999,999,999. On these paths the setter runs twice and posts twice.
            Gold = checked(Gold + amount);
        }
        catch {
            Gold = ulong.MaxValue;
        }

        if (Gold > MaxGoldValue) {
            Gold = MaxGoldValue;
        }
    }

    public void AddGoldAmountWithPosition(ulong amount, Vector3 position = new Vector3() )
    {
        // The default argument is the zero vector, so a position exactly at the origin takes the
        // same path as no position.
        if (position == new Vector3()) {
            AddGoldAmount(amount);
            DMSoundManager.PlayEffect("Audio/keepcoin");
        }
        else {
            // On this path the amount goes to DMPoppingGold and is not added to Gold here.
            DMPoppingGold.GeneratePoppingGoldAtPosition(position, amount);
            DMSoundManager.PlayEffect("Audio/getcoin");
        }

    }

    #endregion
    #region Hero Management

    public static ulong GoldForHero(int heroID, bool isDiscount=false)
    {
        ulong price = 0;
        int classID = DMTableManager.Instance.HeroTable.IntValueForKey(heroID, "class");
        // A class id outside 1–6 leaves the price at 0.
        switch(classID)
        {
            case 1:
            price = 4000;
            break;
            case 2:
            price = 8000;
            break;
            case 3:
            price = 40000;
            break;
            case 4:
            price = 80000;
            break;
            case 5:
            price = 160000;
            break;
            case 6:
            price = 320000;
            break;
        }
        if (isDiscount) {
            // Example: class 3 with a discount gives 40000 × 0.5 = 20000.
            price = (ulong)(price * DiscountRate);
        }
        return price;
    }
    #endregion

    #region Combo Management
    public void IncreaseCombo(float amount)
    {
        float speedMultiplier = DMStage.CurrentSpeedMultiplier;
        // Combo gain is divided by the current speed multiplier, so at speed 2 an amount of 10
        // adds 5. A zero or negative multiplier leaves the amount unscaled, which avoids dividing
        // by zero.
        if (speedMultiplier > 0f) {
            amount /= DMStage.CurrentSpeedMultiplier;

        }
        Combo += amount;
        // Combo is not saved by its setter, and each assignment here posts a change notification.
        if (Combo >= MaxComboValue) {
            Combo = 0;
            DMStage.Instance.BeginCombo();
        }
    }
    #endregion
}
