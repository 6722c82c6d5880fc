/*
 * Calls the game's managers directly rather than through the screen, checking table lookups, stage
 * limits, upgrades, gold caps and prices, free-gift and hero-sale timers, fever thresholds and the
 * player's stats. The static constructor runs once before the first test, loads one scene with a
 * stage, player and timer and steps 40 frames; every test then shares those instances and statics
 * such as DMTimer.FreeGiftTime and Time.timeScale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that rest on the tables: progress, gold, heroes, timers, fever and the hero's stats.
/// The game's managers are single instances, so each test sets the state it reads.
/// </summary>
public class GameRuleTests
{
    static DMStage stage;

    static GameRuleTests()
    {
        TestSetup.NewSaveFolder();
        // In the Google Play Games plugin, Activate installs PlayGamesPlatform as Social.Active,
        // which the Social members in this program read without a null check.
        PlayGamesPlatform.Activate();
        Engine.LoadScene(() => {
            stage = new GameObject("Stage").AddComponent<DMStage>();
            new GameObject("Player").AddComponent<DMPlayer>();
            new GameObject("Timer").AddComponent<DMTimer>();
        });
        // Past the first hit interval, so the hero can hit.
        for (int i = 0; i < 40; i++) Engine.Frame();
    }

    static DMGameManager game { get { return DMGameManager.Instance; } }

    [Fact]
    public void EveryTableLoadsWithTheColumnsTheScriptsRead()
    {
        DMTableManager tables = DMTableManager.Instance;
        Assert.Equal(60, tables.CharacterLevelTable.NumberOfItems);
        Assert.Equal(10, tables.CharacterLevelTable.IntValueForKey(60, "MOV"));
        Assert.True(tables.CharacterLevelTable.IntValueForKey(2, "gold_GC") > tables.CharacterLevelTable.IntValueForKey(1, "gold_GC"));
        Assert.True(tables.MonsterLevelTable.FloatValueForKey(20, "hp") > tables.MonsterLevelTable.FloatValueForKey(1, "hp"));
        Assert.Equal(1, tables.HeroTable.IntValueForKey(DMGameManager.DefaultHeroID, "class"));
        List<string> specials = new List<string>();
        // Stage rows are read from key 1 to NumberOfItems, while the store row below is read at
        // key 0.
        for (int i = 1; i <= tables.StageTable.NumberOfItems; i++) specials.Add(tables.StageTable.ValueForKey(i, "special"));
        foreach (string special in new[] { "no potion", "2x speed", "100 kill", "no control", "boss" }) Assert.Contains(special, specials);
        Assert.Equal("Monsters/Pig_Gold", tables.MonsterTable.ValueForKey(DMResourceManager.PigMonsterID, "prefab"));
        Assert.True(tables.AITable.BoolValueForKey(3, "patrol"));
        Assert.Equal("star", tables.ItemTable.ValueForKey(DMGenerator.StarID, "behaviour"));
        Assert.Equal("gold_10000", tables.StoreTable.ValueForKey(0, DMStoreManager.ProdIDKey));
        Assert.Equal(8, tables.AchievementTable.NumberOfItems);
        Assert.True(tables.SpawnTable.MedianValueForKey(1f, "monster5") > tables.SpawnTable.MedianValueForKey(0f, "monster5"));
    }

    [Fact]
    public void StagesStayWithinOneAndMaxStageAndClearingRaisesMaxStage()
    {
        game.MaxStage = 3;
        game.Stage = 2;
        // From stage 2 with max 3, a step of 5 would reach 7 and stops at 3; a step of -9 from 3
        // would reach -6 and stops at 1.
        game.ChangeStage(5);
        Assert.Equal(3, game.Stage);
        game.ChangeStage(-9);
        Assert.Equal(1, game.Stage);

        // Clearing raises MaxStage only when the cleared stage is the max: 3 at max 3 gives 4,
        // while 1 at max 4 leaves it.
        game.Stage = 3;
        game.HandleClearStage();
        Assert.Equal(4, game.MaxStage);
        game.Stage = 1;
        game.HandleClearStage();
        Assert.Equal(4, game.MaxStage);
    }

    [Fact]
    public void UpgradesStopAtTheLastLevel()
    {
        game.SetStatLevel(DMGameManager.HPKey, 5);
        game.UpgradeStat(DMGameManager.HPKey);
        Assert.Equal(6, game.HP);
        // Level 60 is the last row of the character level table, so the upgrade does nothing and
        // AdditionalValue reports 0.
        game.SetStatLevel(DMGameManager.HPKey, 60);
        game.UpgradeStat(DMGameManager.HPKey);
        Assert.Equal(60, game.HP);
        Assert.Equal(0f, game.AdditionalValue(DMGameManager.HPKey));
    }

    [Fact]
    public void GoldSaturatesAtTheCapAndPricesFollowTheClass()
    {
        game.Gold = DMGameManager.MaxGoldValue - 5;
        game.AddGoldAmount(10);
        Assert.Equal(DMGameManager.MaxGoldValue, game.Gold);
        // ulong.MaxValue - 1 + 5 would wrap around in unchecked arithmetic; the cap must still
        // come out, so gold already above the cap is brought down to it too.
        game.Gold = ulong.MaxValue - 1;
        game.AddGoldAmount(5);
        Assert.Equal(DMGameManager.MaxGoldValue, game.Gold);

        // Hero 1 costs 4000 and half that with the sale flag, hero 9 costs 80000 on sale, and an
        // id such as 99 costs 0.
        Assert.Equal(4000UL, DMGameManager.GoldForHero(1));
        Assert.Equal(2000UL, DMGameManager.GoldForHero(1, true));
        Assert.Equal(80000UL, DMGameManager.GoldForHero(9, true));
        Assert.Equal(0UL, DMGameManager.GoldForHero(99));

        game.Stage = 11;
        Assert.Equal(1200UL, game.AdRewardGold);
        Assert.Equal(5000UL, game.FreeGiftGold);
    }

    [Fact]
    public void StatValuesAreWrittenWithTheirUnits()
    {
        // The invariant culture fixes '.' as the decimal point and ',' as the group separator, so
        // 1234.4 prints as 1,234 whatever the machine's culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("12.50%", game.StringValueForStat(12.5f, DMGameManager.CHCKey));
        Assert.Equal("1,234", game.StringValueForStat(1234.4f, DMGameManager.HPKey));
        Assert.Equal("21%", game.StringValueForStat(21f, DMGameManager.GCKey));
        Assert.Equal("3X", game.StringValueForStat(3f, DMGameManager.MOVKey));
    }

    [Fact]
    public void FreeGiftCooldownGrowsWithEachGift()
    {
        DMTimer timer = DMTimer.Instance;
        DMTimer.NumberOfFreeGifts = 0;
        // Each pass makes a gift available by setting its time a second in the past, takes it, and
        // expects the next one 0.5, 1, 3 and then 6 hours later, staying at 6 after that;
        // precision 2 compares hours to two decimal places.
        foreach (float hours in new[] { 0.5f, 1f, 3f, 6f, 6f })
        {
            DMTimer.FreeGiftTime = DateTime.Now.AddSeconds(-1);
            Assert.True(timer.CanGetFreeGift);
            timer.GoNextFreeGift();
            Assert.False(timer.CanGetFreeGift);
            Assert.Equal(hours, (DMTimer.FreeGiftTime - DateTime.Now).TotalHours, 2);
        }
        // A gift passed over at the end of a game keeps the shorter cooldown.
        DMTimer.NumberOfFreeGifts = 1;
        DMTimer.FreeGiftTime = DateTime.Now.AddSeconds(-1);
        timer.GoNextFreeGift(false);
        Assert.Equal(1, DMTimer.NumberOfFreeGifts);
    }

    [Fact]
    public void HeroSaleOffersTheLowestClassAndWaitsItsInterval()
    {
        DMTimer timer = DMTimer.Instance;
        // Owning hero 1 gives hero 2; owning 1 and 2 accepts either 3 or 4, so the choice between
        // those two is not fixed.
        game.PurchasedHeroes = new HashSet<int> { 1 };
        Assert.Equal(2, timer.AvailableHero);
        game.PurchasedHeroes = new HashSet<int> { 1, 2 };
        Assert.Contains(timer.AvailableHero.Value, new[] { 3, 4 });

        DMTimer.HeroSaleTime = DateTime.Now.AddSeconds(-1);
        Assert.True(timer.CanBuyHeroSale);
        timer.GoNextHeroSale();
        Assert.False(timer.CanBuyHeroSale);
        // IntervalSale is compared with TotalHours, so it is a number of hours.
        Assert.Equal(DMTimer.IntervalSale, (DMTimer.HeroSaleTime - DateTime.Now).TotalHours, 2);
    }

    [Fact]
    public void FeverNeedsTheNextThresholdWhilePlayingAtFullSpeed()
    {
        Assert.Equal(5f, stage.FeverPointForLevel(0));
        Assert.Equal(10f, stage.FeverPointForLevel(1));
        Assert.Equal(DMStage.MaxFeverPoint, stage.FeverPointForLevel(20));

        stage.Reset();
        stage.IsPlaying = true;
        stage.AddFeverPoint(25f);
        Assert.Equal(10f, stage.FeverGuide);
        // CanFever needs FeverPoint at or above FeverGuide: 9.9 fails and 10 passes, and it also
        // fails below full time scale or when not playing.
        stage.FeverPoint = 9.9f;
        Assert.False(stage.CanFever);
        stage.FeverPoint = 10f;
        Assert.True(stage.CanFever);
        // Time.timeScale is a static shared with every other test, so it goes back to 1 at once.
        Time.timeScale = 0.1f;
        Assert.False(stage.CanFever);
        Time.timeScale = 1f;
        stage.IsPlaying = false;
        Assert.False(stage.CanFever);
    }

    [Fact]
    public void HeroStatsAddTheHeroBonusAndTheStageBonus()
    {
        foreach (string stat in new[] { DMGameManager.HPKey, DMGameManager.ATTKey, DMGameManager.CHCKey }) game.SetStatLevel(stat, 1);
        game.SetStatLevel(DMGameManager.GCKey, 21);
        game.SetStatLevel(DMGameManager.MOVKey, 5);
        game.MaxStage = 11;
        DMPlayer player = DMPlayer.Instance;

        // LoadStat is called after each Hero change, since the player's stats are the values read
        // at that call.
        game.Hero = 9;
        player.LoadStat();
        // HP 100 and attack 10, raised 30% and 10%, then 4 HP and 2 attack per stage past the first.
        Assert.Equal(170f, player.MaxHP, 3);
        Assert.Equal(31f, player.Attack, 3);
        Assert.Equal(3f, player.MovementTime, 3);

        game.Hero = 2;
        player.LoadStat();
        Assert.Equal(1.3f, player.GoldMultiplier, 3);
        game.Hero = 3;
        player.LoadStat();
        Assert.Equal(0.15f, player.CriticalRatio, 3);
    }
}
