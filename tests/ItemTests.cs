using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Items on the main scene, picked up as a person would: by moving into the lane of the item that
/// comes next.
/// </summary>
public class ItemTests
{
    /// <summary>
    /// Follows the nearest item of the kind until it is picked up; null if none comes in time.
    /// </summary>
    static string catchItem(PlaySession game, string kind, float seconds)
    {
        for (float waited = 0f; waited < seconds; waited += 0.2f)
        {
            string screen = game.Do("wait 0.2", "show");
            if (Regex.IsMatch(screen, "item " + kind + ": .* Get ")) return screen;
            float nearest = float.MaxValue, lane = 0f;
            foreach (Match item in Regex.Matches(screen, "item " + kind + @": lane (\S+) x (\S+)"))
            {
                float x = float.Parse(item.Groups[2].Value);
                if (x > -1.5f && x < nearest)
                {
                    nearest = x;
                    lane = float.Parse(item.Groups[1].Value);
                }
            }
            float hero = PlaySession.Number(screen, @"hero: lane (\S+)");
            if (nearest < float.MaxValue && Math.Round(lane) != Math.Round(hero))
                game.Do(lane < hero ? "key UpArrow" : "key DownArrow");
        }
        return null;
    }

    [Fact]
    public void PotionHealsAFifthOfMaxHP()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith("stage=2", "max_stage=2")))
        {
            game.Do("click start");
            string screen = catchItem(game, "potion", 40);
            Assert.Contains("Green 20", screen);
        }
    }

    [Fact]
    public void GoldItemPopsGoldThatIsCredited()
    {
        using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith()))
        {
            game.Do("click start");
            int before = PlaySession.Gold(catchItem(game, "gold", 40));
            Assert.True(PlaySession.Gold(game.Do("wait 2", "show")) >= before + 10);
        }
    }

    [Fact]
    public void StarMakesTheHeroUnhittableAndKillsInOneHit()
    {
        // A star is rare; the seeds are tried in turn until one brings it.
        for (int seed = 1; seed < 60; seed++)
        {
            using (PlaySession game = new PlaySession(saveFolder: PlaySession.SaveWith(), seed: seed))
            {
                game.Do("click start");
                if (catchItem(game, "star", 30) == null) continue;
                string star = game.Show();
                float hp = PlaySession.Number(star, @"hero: lane \S+ HP (\d+)");
                string run = string.Empty;
                for (int i = 0; i < 25; i++) run += game.Do("wait 0.2", "show");
                Assert.Contains(" star", star);
                Assert.Matches(@"monster 1: .* HP 0/16 Die", run);
                foreach (Match hero in Regex.Matches(run, @"hero: lane \S+ HP (\d+)")) Assert.True(float.Parse(hero.Groups[1].Value) >= hp);
                return;
            }
        }
        Assert.Fail("No star came");
    }
}
