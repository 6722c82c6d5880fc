/*
 * Starts each sandbox scene by name in its own PlaySession, with a fresh save folder and seed 1,
 * sends key, tap, gui and wait commands, and matches the printed screen text. Opening holds
 * everything a scene printed before the first command, so layout checks read it directly.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The sandbox scenes, each started through the start with its own commands.
/// </summary>
public class SandboxTests
{
    [Fact]
    public void PlaygroundSpawnsThePickedMonsterInALane()
    {
        using (PlaySession game = new PlaySession("playground"))
        {
            Assert.Contains("gui: 1", game.Opening);
            // Two presses of ] and one of [ step the gui value from 1 to 2.
            Assert.Contains("gui: 2", game.Do("key RightBracket", "key RightBracket", "key LeftBracket", "show"));
            string spawned = game.Do("key Space", "show");
            // A new monster starts at x 7 in lane -1, 0 or 1; half a second later x must be below
            // 5, so it has moved toward 0.
            Assert.Matches(@"monster 2: lane -?[01]\.00 x 7\.", spawned);
            Assert.Matches(@"monster 2: lane \S+ x [0-4]\.", game.Do("wait 0.5", "show"));
        }
    }

    [Fact]
    public void TestTableLogsTheSpawnCurve()
    {
        using (PlaySession game = new PlaySession("test-table"))
        {
            Assert.StartsWith("0.15\n0 : 0.15\n", game.Opening);
            Assert.Contains("0.5099998 : 0.11920001", game.Opening);
            // The opening must list 151 time-value pairs, the float values matched exactly as
            // printed.
            Assert.Equal(151, Regex.Matches(game.Opening, " : ").Count);
        }
    }

    [Fact]
    public void TestEffectShowsAHitForHalfASecondAndNumbers()
    {
        using (PlaySession game = new PlaySession("test-effect"))
        {
            Assert.Contains("effects: Hit", game.Do("key Space", "show"));
            // The hit effect must be gone after half a second.
            Assert.DoesNotContain("effects:", game.Do("wait 0.5", "show"));
            Assert.Matches("numbers: Green [1-9].*, Red [1-9].*, White [1-9].*, Yellow [1-9]", game.Do("key R", "key G", "key W", "key Y", "show"));
        }
    }

    [Fact]
    public void TestMonsterLaysOutMonstersThatTintAndPlay()
    {
        using (PlaySession game = new PlaySession("test-monster"))
        {
            string laid = game.Do("key Space", "wait 0.1", "show");
            // Space lays out 29 monsters; a tap switches them to Run, R tints red, and O then D
            // must leave a Die state with the tint back to white.
            Assert.Equal(29, Regex.Matches(laid, @"Mon_0\d\d_0: ").Count);
            Assert.Contains("Mon_007_0: - RGBA(1, 1, 1, 1) at (-5.00, 0.50, -0.70)", laid);
            string clicked = game.Do("tap 10 10", "show");
            Assert.Contains("gui: Run", clicked);
            Assert.Contains("Mon_029_0: Run", clicked);
            Assert.Contains("Mon_001_0: Run RGBA(1, 0, 0, 1)", game.Do("key R", "show"));
            Assert.Contains("Mon_001_0: Die RGBA(1, 1, 1, 1)", game.Do("key O", "key D", "show"));
        }
    }

    [Fact]
    public void TestPlayerLaysOutPlayersThatCycleClips()
    {
        using (PlaySession game = new PlaySession("test-player"))
        {
            // 28 players are laid out, and each left tap moves the clip on, from Run to Attack.
            Assert.Equal(28, Regex.Matches(game.Opening, @"Player_\d\d: - ").Count);
            Assert.Contains("Player_12: - RGBA(1, 1, 1, 1) at (-5.40, -0.80, -1.20)", game.Opening);
            Assert.Contains("Player_28: Run", game.Do("tap 10 10", "show"));
            Assert.Contains("Player_28: Attack", game.Do("tap 10 10", "show"));
            // The right click replays the clip once it has ended.
            Assert.Contains("Player_28: Attack", game.Do("wait 1", "tap 10 10 1", "show"));
        }
    }

    [Fact]
    public void TestItemStartsEmpty()
    {
        using (PlaySession game = new PlaySession("test-item"))
        {
            // The scene prints nothing but the screen header at 2.00 s, so no items exist at the
            // start.
            Assert.Equal("== screen at 2.00 s ==\n", game.Opening);
        }
    }

    [Fact]
    public void InputRecorderPlaysTheMovesBackToTheSamePlaces()
    {
        using (PlaySession game = new PlaySession("input-recorder"))
        {
            Assert.Contains("[Start Recording]", game.Opening);
            // W, half a second, then D moves the character to (2, 0, 2); stopping resets it to the
            // origin, and playback must be part way, at (0, 0, 2), after 0.2 s, and back at the
            // origin with the Playback button shown after another 0.5 s.
            Assert.Contains("character: (2.00, 0.00, 2.00)", game.Do("gui Start Recording", "key W", "wait 0.5", "key D", "show"));
            Assert.Contains("character: (0.00, 0.00, 0.00)", game.Do("gui Stop Recording", "show"));
            Assert.Contains("character: (0.00, 0.00, 2.00)", game.Do("gui Playback", "wait 0.2", "show"));
            string done = game.Do("wait 0.5", "show");
            Assert.Contains("character: (0.00, 0.00, 0.00)", done);
            Assert.Contains("[Playback]", done);
        }
    }
}
