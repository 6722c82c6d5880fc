/*
 * Plays the game end to end through PlaySession, sending text commands such as click, key, tap,
 * swipe, hold, wait, show and pause-app, and matching the returned text with substrings and
 * regular expressions. Each test builds a save folder with PlaySession.SaveWith, setting stage,
 * max stage or stat levels, or starts without one, and disposes its session in a using block.
 * strongSave and feverReady prepare runs that reach the end of a stage or have fever ready, and
 * several tests compare numbers read from the screen with PlaySession.Number.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The run on the main scene, played through the start as a person would.
/// </summary>
public class MainSceneTests
{
    /// <summary>
    /// Stat levels put into a save by strongSave, so runs on later stages last until their clear.
    /// </summary>
    static readonly string[] strong = { "HP=40", "ATT=40", "DEF=20" };

    static string strongSave(int stage)
    {
        return PlaySession.SaveWith("stage=" + stage, "max_stage=" + stage, strong[0], strong[1], strong[2]);
    }

    /// <summary>
    /// A stage played until the fever button lights up.
    /// </summary>
    static PlaySession feverReady()
    {
        // The session is returned undisposed; each caller owns it and wraps it in using.
        PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("stage=4", "max_stage=4", "ATT=30"));
        game.Do("click start");
        // (?m) lets ^ and $ match at line breaks, so fever must be the last entry of the buttons
        // line.
        game.WaitFor("(?m)^buttons: .*fever$", 40);
        return game;
    }

    [Fact]
    public void LaunchShowsTheMainScreen()
    {
        // The gift time is stored as DateTime.ToBinary an hour ahead, so the countdown reads 00:59
        // and some seconds.
        string save = PlaySession.SaveWith("stage=5", "max_stage=5", "time_freegift=" + DateTime.Now.AddHours(1).ToBinary());
        using (PlaySession game = new PlaySession(saveFolder: save))
        {
            string screen = game.Opening;
            Assert.Contains("state: main", screen);
            Assert.Contains("stage: 5", screen);
            Assert.Contains("gold: 0", screen);
            // 100 base HP plus 4 for each of the 4 stages past the first gives 16.
            Assert.Contains("hp: 100+16", screen);
            // Attack 10 and its stage bonus 8, scaled by 1 + 2 x the 5% critical chance.
            Assert.Contains("attack: 11+9", screen);
            Assert.Matches("free gift time: 00:59:", screen);
            Assert.Contains("background: desert-background, desert-middle", screen);
            Assert.Contains("[2x speed]", screen);
            Assert.Contains("title art: title-en", screen);
            Assert.Contains("music: bg-main", screen);
        }
    }

    [Fact]
    public void HeldStageButtonsStepWithinOneAndMaxStage()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("max_stage=3")))
        {
            // Holding plus for 2 s must end at stage 3, the max stage; three holds of minus end at
            // 1.
            string screen = game.Do("hold stage-plus 2", "show");
            Assert.Contains("stage: 3", screen);
            // GUILayout.Button draws its text in brackets, so this is the stage 3 special shown as
            // a button.
            Assert.Contains("[no potion]", screen);
            Assert.Contains("stage: 1", game.Do("hold stage-minus 0.6", "hold stage-minus 0.6", "hold stage-minus 0.6", "show"));
        }
    }

    [Fact]
    public void PlayingAStageSpawnsFightsAndPaysGold()
    {
        // Stage 3 at level 1: the hero takes more hits than the pool holds numbers of a colour.
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("stage=3", "max_stage=3")))
        {
            game.Do("click start");
            Assert.Contains("state: play", game.WaitFor("monster \\d+: lane", 15));
            string screen = game.WaitFor("numbers: .*White", 20);
            // Current HP below max HP means the hero has been hit by now.
            Assert.True(PlaySession.Number(screen, @"hero: lane \S+ HP (\d+)/") < PlaySession.Number(screen, @"hero: lane \S+ HP \d+/(\d+)"));
            Assert.Matches("ending condition: \\d+%", screen);
            // Each hit on the hero shows a new number, also after the first ten.
            int hits = 0;
            // A Red number not on the previous screen counts as a new hit; removing one matched
            // entry at a time keeps duplicates apart, so [Red 5] followed by [Red 5, Red 5] counts
            // one hit. The loop ends at clear or game over.
            for (List<string> shown = new List<string>(); !Regex.IsMatch(screen, "state: (clear|gameover)"); screen = game.Do("wait 0.25", "show"))
            {
                List<string> reds = new List<string>();
                foreach (Match red in Regex.Matches(screen, @"Red \d+"))
                {
                    reds.Add(red.Value);
                    if (!shown.Remove(red.Value)) hits++;
                }
                shown = reds;
            }
            Assert.True(hits > 10, hits + " hits");
            Assert.True(PlaySession.Gold(screen) > 0);
        }
    }

    [Fact]
    public void FirstRunAsksForTwoLaneChangesBeforePlayCounts()
    {
        // Started without a save folder, unlike the other tests, and the tutorial runs.
        using (PlaySession game = new PlaySession())
        {
            game.Do("click start");
            game.WaitFor("titles: .*SwipeToMove", 10);
            // The first lane change must not yet start the stage; only after the second, by swipe,
            // do completed_tutorial and stage_begin stage=1 appear.
            Assert.DoesNotContain("stage_begin", game.Do("wait 2", "key UpArrow"));
            game.WaitFor("titles: .*NiceJob", 2);
            string done = game.Do("wait 2", "swipe down", "wait 3");
            Assert.Contains("completed_tutorial", done);
            Assert.Contains("stage_begin stage=1", done);
        }
    }

    [Fact]
    public void FeverKillsTheMonstersHealsAndSendsTheFairy()
    {
        using (PlaySession game = feverReady())
        {
            string fever = game.Do("click fever", "wait 0.5", "show");
            Assert.Contains("ACH_FEVER", fever);
            Assert.Matches("numbers: .*Green", fever);
            // Every monster on screen when the fever struck is dead.
            Assert.DoesNotMatch(@"monster \d+: lane \S+ x -?[0-4]\.\d+ HP [1-9]", fever);
            Assert.Contains("fairy: ", fever);
        }
    }

    [Fact]
    public void FairyPaysGoldForTenTaps()
    {
        using (PlaySession game = feverReady())
        {
            game.Do("click fever");
            // Three digits, or 1000 to 1199, before the comma means an x from 100 to 1199 of the
            // 1280-wide screen, so the tap lands on the screen.
            string screen = game.WaitFor(@"fairy: .* screen \((\d{3}|1[01]\d\d),", 3, 0.1f);
            string tap = string.Format("tap {0} {1}", PlaySession.Number(screen, @"fairy: .* screen \((\d+),"), PlaySession.Number(screen, @"fairy: .* screen \(\d+, (\d+)\)"));
            // Twelve taps, two more than the ten the fairy pays for, must leave it at taps left 0.
            string taps = game.Do(tap, tap, tap, tap, tap, tap, tap, tap, tap, tap, tap, tap, "show");
            Assert.Contains("ACH_TAP_FAIRY", taps);
            Assert.Contains("taps left 0", taps);
        }
    }

    [Fact]
    public void StageSpecialsChangeTheRun()
    {
        using (PlaySession game = new PlaySession(saveFolder: strongSave(5)))
        {
            game.Do("click start");
            // Stage 5 carries the 2x speed special, and the speed must reach 12.
            Assert.Contains("speed 12.0", game.WaitFor("speed 12", 10));
            game.WaitFor("state: clear", 60, 2f);
        }
        using (PlaySession game = new PlaySession(saveFolder: strongSave(9)))
        {
            game.Do("click start");
            game.WaitFor("distance", 10);
            // After the up and down keys, the hero must still be in lane 0.00 five seconds later,
            // with no monster in a lane printed as 1 or -1.
            string screen = game.Do("key UpArrow", "wait 1", "key DownArrow", "wait 5", "show");
            Assert.Contains("hero: lane 0.00", screen);
            Assert.DoesNotMatch(@"monster \d+: lane -?1", screen);
            game.WaitFor("state: clear", 60, 2f);
        }
        using (PlaySession game = new PlaySession(saveFolder: strongSave(3)))
        {
            game.Do("click start");
            string run = string.Empty;
            // Sixty half-second waits cover 30 s of stage 3, the no potion stage: gold items come,
            // potions never.
            for (int i = 0; i < 60; i++) run += game.Do("wait 0.5", "show");
            Assert.Contains("item gold", run);
            Assert.DoesNotContain("item potion", run);
        }
    }

    [Fact]
    public void HundredKillStageCountsDownToClear()
    {
        using (PlaySession game = new PlaySession(saveFolder: strongSave(7)))
        {
            game.Do("click start");
            Assert.Contains("ending condition: 100 kills left", game.WaitFor("kills left", 10));
            // One- or two-digit counts mean the count has dropped below 100 within 30 s.
            game.WaitFor("ending condition: [1-9]?[0-9] kills left", 30);
            game.WaitFor("state: clear", 120, 2f);
        }
    }

    [Fact]
    public void BossMovesFiresAndFallsToThreeHits()
    {
        // Stage 10 is played twice, without and with a tap on the boss, and the gold difference of
        // 165 is what the tap popped.
        int[] gold = new int[2];
        for (int taps = 0; taps < 2; taps++)
        {
            using (PlaySession game = new PlaySession(saveFolder: strongSave(10)))
            {
                game.Do("click start");
                game.WaitFor("titles: .*Boss", 5);
                string run = game.WaitFor("boss 41:", 20);
                System.Collections.Generic.HashSet<float> lanes = new System.Collections.Generic.HashSet<float>();
                for (int hits = 0; hits < 3; run += game.Show())
                {
                    string screen = game.WaitFor("boss 41:", 10);
                    lanes.Add(PlaySession.Number(screen, @"boss 41: lane (\S+)"));
                    // Hits are read from the boss's HP share as 3 - ceil(HP / max × 3), so 30/30
                    // gives 0, 19/30 gives 1, 5/30 gives 2 and 0/30 gives 3, ending the loop.
                    hits = 3 - (int)Math.Ceiling(PlaySession.Number(screen, @"boss 41: .* HP (\d+)/") / PlaySession.Number(screen, @"boss 41: .* HP \d+/(\d+)") * 3);
                    run += screen;
                }
                // The boss must have shown in at least three lanes, and monsters 31 and 32 must
                // have come during the fight.
                Assert.True(lanes.Count >= 3);
                Assert.Contains("monster 31:", run);
                Assert.Contains("monster 32:", run);
                // First clear: the slow motion lets a tap on the boss pop gold.
                if (taps > 0) game.Do("wait 2", "tap 340 430");
                gold[taps] = PlaySession.Gold(game.WaitFor("state: clear", 20));
            }
        }
        Assert.Equal(165, gold[1] - gold[0]);
    }

    [Fact]
    public void ClearRaisesMaxStageAndMainAdvancesTheStage()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith()))
        {
            game.Do("click start");
            string clear = game.WaitFor("state: clear", 60, 2f);
            // Clearing stage 1 raises the max to 2 but leaves the stage at 1 until the main screen
            // steps it to 2.
            Assert.Contains("stage 1 (max 2)", clear);
            Assert.Contains("titles: Clear", clear);
            Assert.Contains("Clear Panel caption: Clear", clear);
            Assert.Contains("stage: 2", game.Do("click main", "wait 1", "show"));
        }
    }

    [Fact]
    public void GameOverWhenHPRunsOut()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("stage=10", "max_stage=10")))
        {
            game.Do("click start");
            string over = game.WaitFor("state: gameover", 60, 2f);
            Assert.Contains("HP 0/", over);
            Assert.Contains("Game Over Panel caption: Game Over", over);
            Assert.Contains("stage 10 (max 10)", over);
        }
    }

    [Fact]
    public void PauseResumeQuitAndTheBackKey()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith()))
        {
            game.Do("click start");
            string paused = game.WaitFor("distance", 10) + game.Do("click pause", "show");
            Assert.Contains("state: pause", paused);
            // Distance read on pause and again two seconds later must match, so the run is frozen.
            Assert.Equal(PlaySession.Number(paused, @"distance (\S+)"), PlaySession.Number(game.Do("wait 2", "show"), @"distance (\S+)"));
            Assert.Contains("state: play", game.Do("click resume", "show"));
            Assert.Contains("state: pause", game.Do("key Escape", "show"));
            Assert.Contains("state: play", game.Do("key Escape", "show"));
            Assert.Contains("state: main", game.Do("click pause", "click quit", "wait 1", "show"));
            Assert.Contains("state: main", game.Do("click heroes", "wait 1", "key Escape", "wait 1", "show"));
            Assert.Contains("state: main", game.Do("click store", "wait 1", "key Escape", "wait 1", "show"));
            // Escape on the main screen quits, which Application.Quit prints.
            Assert.Contains("Application quit", game.Do("key Escape"));
        }
    }

    [Fact]
    public void ProgressAndSettingsSurviveARestart()
    {
        string save;
        using (PlaySession game = new PlaySession())
        {
            save = game.SaveFolder;
            game.Do("click settings", "wait 1", "click add-gold", "click main", "wait 1", "click upgrade", "wait 1", "click upgrade-stat", "click main", "wait 1");
            game.Do("click heroes", "wait 1", "click purchase", "click select 2", "click main", "wait 1", "click settings", "wait 1", "click sound");
            // Gold is not saved when it changes; going to the background saves it.
            game.Do("click languages", "wait 1", "click language-ko", "wait 1", "click add-gold", "pause-app");
        }
        using (PlaySession game = new PlaySession(saveFolder: save))
        {
            string screen = game.Opening;
            // Gold, the bought and selected hero 2, the Korean start label and the changed sound
            // icon all come back from the saved folder.
            Assert.Contains("gold 9999999999 | stage 1 (max 1) | hero 2 Penny", screen);
            Assert.Contains("hp: 120+0", screen);
            Assert.Contains("start: 시작", screen);
            Assert.Contains("[sound icon] icon-sound-1", game.Do("click settings", "wait 1", "show"));
        }
    }
}
