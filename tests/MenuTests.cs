/*
 * Drives the built game through PlaySession, one child process per test, and checks the text
 * screens it prints after scripted clicks and waits. Each test first builds a save with SaveWith,
 * which marks data present and the tutorial played and then adds the listed keys. The gift test
 * opens the same folder twice, so its countdown must have been written to disk. Gold is compared
 * by reading the "gold N |" line from a screen before and after an action, and WaitFor reaches the
 * clear state of a played stage.
 */
using System;
using Xunit;

/// <summary>
/// The menus of the main scene and the after-game panel, used through the start.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Encodes now plus the given hours as DateTime.ToBinary text, the form the gift and sale time
    /// keys take here; later(1) is an hour ahead and later(-1) an hour ago.
    /// </summary>
    static string later(int hours) { return (DateTime.Now.AddHours(hours).ToBinary()).ToString(); }

    [Fact]
    public void FreeGiftPaysThenCountsDownAcrossARestart()
    {
        string save = PlaySession.SaveWith();
        using (PlaySession game = new PlaySession(saveFolder: save))
        {
            game.Do("click start");
            // Polls in 2-second steps for at most 60 seconds, 31 screens, and returns only the
            // first screen that shows the clear state; its gold is the baseline for the sums
            // below.
            string clear = game.WaitFor("state: clear", 60, 2f);
            Assert.Contains("gift amount: 3,000 Gold", clear);
            string gift = game.Do("click button-get-gift", "wait 2", "show");
            Assert.Equal(PlaySession.Gold(clear) + 3000, PlaySession.Gold(gift));
            // The pattern accepts 00:29:50 to 00:29:59, so the new countdown must start near
            // thirty minutes, with under ten seconds passing during the click and the two-second
            // wait.
            Assert.Matches("free gift later: Free gift in 00:29:5", gift);
            Assert.DoesNotMatch("buttons: .*button-get-gift", gift);
        }
        // A second session on the same folder is a fresh process, so the countdown in its opening
        // must come from what the first session saved.
        using (PlaySession game = new PlaySession(saveFolder: save))
        {
            Assert.Matches("free gift time: 00:29:", game.Opening);
        }
    }

    [Fact]
    public void HeroSaleSellsAtHalfPrice()
    {
        // The gift time an hour ahead and the sale time an hour in the past are the state the test
        // expects to bring up the sale offer on the clear screen.
        string save = PlaySession.SaveWith("gold=5000", "time_freegift=" + later(1), "time_herosale=" + later(-1));
        using (PlaySession game = new PlaySession(saveFolder: save))
        {
            game.Do("click start");
            string sale = game.WaitFor("state: clear", 60, 2f);
            Assert.Contains("hero name: Penny", sale);
            Assert.Contains("hero price: 2,000 Gold", sale);
            string bought = game.Do("click buy", "show");
            // The sum uses the clear screen rather than the saved 5000, so gold earned while
            // playing does not upset it.
            Assert.Equal(PlaySession.Gold(sale) - 2000, PlaySession.Gold(bought));
            Assert.Contains("hero 2 Penny", game.Do("click select", "show"));
        }
    }

    [Fact]
    public void RewardedAdPaysItsGoldOnce()
    {
        // Every hero owned and no gift ready: half the games offer the ad; the seeds are tried in turn.
        for (int seed = 1; seed < 20; seed++)
        {
            // The save is rebuilt inside the loop, so each seed starts from the same untouched
            // folder.
            string save = PlaySession.SaveWith("hero_purchased=1,2,3,4,5,6,7,8,9,10", "time_freegift=" + later(1));
            using (PlaySession game = new PlaySession(saveFolder: save, seed: seed))
            {
                game.Do("click start");
                string clear = game.WaitFor("state: clear", 60, 2f);
                // continue leaves the using block, so the session is disposed before the next seed
                // is tried.
                if (!clear.Contains("button-reward")) continue;
                Assert.Contains("reward amount: 1,000 Gold", clear);
                string reward = game.Do("click button-reward", "wait 2", "show");
                Assert.Contains("Ad shown: rewardedVideo", reward);
                Assert.Contains("ACH_WATCH_AD", reward);
                Assert.Equal(PlaySession.Gold(clear) + 1000, PlaySession.Gold(reward));
                // The second click must do nothing, so the 1,000 gold is paid once.
                Assert.Contains("button-reward does not respond", game.Do("click button-reward"));
                // The normal ad after a rewarded one is skipped once.
                Assert.DoesNotContain("Ad shown", game.Do("click main"));
                return;
            }
        }
        // Reached only when none of seeds 1 to 19 showed the reward button.
        Assert.Fail("No game offered the ad");
    }

    [Fact]
    public void HeroesAreBoughtWithGoldSelectedOrLockedByStage()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("gold=5000", "max_stage=6")))
        {
            // With max_stage=6 the list must show the lock text for stage 10 but not for stage 5,
            // which the player is past.
            string heroes = game.Do("click heroes", "wait 1", "show");
            Assert.Contains("description: Clear stage 10 to unlock", heroes);
            Assert.DoesNotContain("Clear stage 5 to unlock", heroes);
            Assert.Contains("buttons: store, main, select (disabled), purchase, purchase (disabled)", heroes);
            // The purchase takes 4,000 of the 5,000 gold, leaving 1,000, after which the same
            // button must not respond.
            Assert.Contains("gold: 1,000", game.Do("click purchase", "show"));
            Assert.Contains("purchase does not respond", game.Do("click purchase"));
            Assert.Contains("hero 2 Penny", game.Do("click select 2", "show"));
        }
    }

    [Fact]
    public void StatsUpgradeWithGoldUpToTheCap()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("gold=1000", "MOV=10")))
        {
            // MOV=10 puts Movement at level 10, shown as MAX, and one of the six upgrade buttons
            // must be disabled.
            string upgrade = game.Do("click upgrade", "wait 1", "show");
            Assert.Contains("stat: Movement\n  level: 10\n  value: 10X\n  next: MAX", upgrade);
            Assert.Contains("upgrade-stat, upgrade-stat, upgrade-stat, upgrade-stat, upgrade-stat, upgrade-stat (disabled)", upgrade);
            // The first upgrade-stat click must bring HP to level 2: gold falls from 1000 to 800,
            // a cost of 200, the value reads 120 with +20 next, and the next step costs 300.
            string upgraded = game.Do("click upgrade-stat", "show");
            Assert.Contains("gold: 800", upgraded);
            Assert.Contains("stat: HP\n  level: 2\n  value: 120\n  next: +20\n  upgrade-stat: 300 Gold", upgraded);
            Assert.Contains("ACH_UPGRADE", upgraded);
        }
    }

    [Fact]
    public void StorePurchaseIsAnsweredUnpaid()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith()))
        {
            string store = game.Do("click store", "wait 1", "show");
            Assert.Contains("description: Gold +60,000\n  price: $4.99", store);
            // Item 2 is the $4.99 pack of 60,000; the expected answer is an unpaid message, with
            // gold left at 0 from the empty save.
            string bought = game.Do("click buy-gold 2", "wait 1", "show");
            Assert.Contains("Store: purchase of gold_60000 ($4.99) was not paid", bought);
            Assert.Contains("gold: 0", bought);
        }
    }

    [Fact]
    public void SettingsStepVolumesChangeLanguageAndOpenAddresses()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith()))
        {
            game.Do("click settings", "wait 1");
            // Each click steps the sound icon 1, then 0, then 3, so after the lowest step the next
            // click wraps to the highest.
            Assert.Contains("[sound icon] icon-sound-1", game.Do("click sound", "show"));
            Assert.Contains("[sound icon] icon-sound-0", game.Do("click sound", "show"));
            Assert.Contains("[sound icon] icon-sound-3", game.Do("click sound", "show"));
            Assert.Contains("music: bg-main at volume 0.4", game.Do("click music", "show"));
            Assert.Contains("[music icon] icon-sound-1", game.Do("show"));
            Assert.Contains("Open URL: market://", game.Do("click rate"));
            Assert.Contains("Open URL: https://m.facebook.com/", game.Do("click facebook"));
            Assert.Contains("credit text: ", game.Do("click credit", "wait 1", "show"));
            game.Do("click back", "wait 1");
            Assert.Contains("prologue text: ", game.Do("click prologue", "wait 1", "show"));
            // Switching to language-ko must relabel the settings screen, checked through the sound
            // label in that language.
            game.Do("click back", "wait 1", "click languages", "wait 1", "click language-ko", "wait 1");
            Assert.Contains("sound: 효과음", game.Do("show"));
            Assert.Contains("gold 9999999999 |", game.Do("click add-gold", "show"));
        }
    }

    [Fact]
    public void DebugResetMakesTheFreeGiftReady()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("time_freegift=" + later(2))))
        {
            Assert.Contains("free gift time: 01:59:", game.Opening);
            // Two hours ahead opens as 01:59:xx; the reset in settings followed by a return to
            // main must show the countdown at zero.
            Assert.Contains("free gift time: 00:00:00", game.Do("click settings", "wait 1", "click reset", "click main", "wait 1", "show"));
        }
    }

    [Fact]
    public void RankingShowsTheHighestStage()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("max_stage=7")))
        {
            string ranking = game.Do("click ranking");
            Assert.Contains("Play Games: leaderboard", ranking);
            // The highest stage saved as max_stage=7 is the value posted to the leaderboard line.
            Assert.Contains("YOUR_ANDROID_LEADERBOARD_ID: Player 7", ranking);
        }
    }
}
