using System.Linq;
using GameJolt.API;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameOverTests
{
    static string[] Table(params int[] scores) => scores.Select((s, i) => "score player" + i + " " + s).Append(Account).ToArray();

    static Text Cell(int row, string column) => Find(row.ToString()).transform.FindChild(column).GetComponent<Text>();

    [Fact]
    public void HudShowsStressSpecialZsScoreAndKidCounter()
    {
        Quiet();
        foreach (var (field, value) in new[] { ("specialCounter", (object)250), ("scoreCounter", 1234), ("kidsAsleep", 7), ("stressLevel", 500f) })
        {
            Field(Nanny, field, value);
        }
        string hud = Step("wait 0.03\nshow");
        Assert.Contains("stressBar 0,0 fill=0.5", hud);
        Assert.Contains("specialBar 0,0 fill=0.5", hud);
        Assert.Contains("scoreText 0,0 text=\"001234\"", hud);
        Assert.Contains("kidCounter 0,0 text=\"00007\"", hud);
        Assert.Equal(new[] { "Z full", "Z full", "Z empty" }, Enumerable.Range(0, 3).Select(i => Find<Image>($"Z ({i})").sprite.name));
        Field(Nanny, "specialCounter", 400);
        Assert.Contains("specialBar 0,0 fill=1", Step("wait 0.03\nshow"));
        Assert.Equal("Z full", Find<Image>("Z (2)").sprite.name);
    }

    [Fact]
    public void FullStressEndsTheRoundSendsTheScoreAndShowsTheTopTen()
    {
        Quiet(true, Table(900, 800, 700, 600, 500, 400, 300, 200, 100, 50));
        OnTop(5);
        string over = Step("wait 4");
        Assert.Contains("sound nannyDie\nsound gameOver", over);
        Assert.Equal("die", Find<Animator>("Nanny").currentState);
        Scores.Get(mine => Assert.Equal(0, Assert.Single(mine).Value), 0, 10, true);
        Assert.Equal(0, Find<CanvasGroup>("highscores").alpha);
        Step("wait 2");
        Assert.Equal(1, Find<CanvasGroup>("finalScreen").alpha);
        Assert.Equal(1, Find<CanvasGroup>("highscores").alpha);
        Assert.Equal(("1.", "900", Color.white), (Cell(1, "position").text, Cell(1, "score").text, Cell(1, "name").color));
        Assert.Equal(("Your score.", "0", Color.yellow), (Cell(10, "position").text, Cell(10, "score").text, Cell(10, "name").color));
        Assert.StartsWith("nanny ....", Cell(10, "name").text);
        Assert.DoesNotContain("scene", Key("Space"));
        Assert.Contains("scene mainMenu", Step("wait 1.3\npress Space\nwait 0.1"));
    }

    [Fact]
    public void OwnRowIsHighlightedInTheTopTenAndNoneWhenTheScoreWasNotSent()
    {
        foreach (bool signedIn in new[] { true, false })
        {
            Quiet(signedIn, Table(900, 800, 5, 4, 3, 2, 1, 1, 1, 1));
            Field(Nanny, "scoreCounter", 10);
            Field(Nanny, "stressLevel", 1000f);
            Step("wait 4");
            Assert.Equal("10.", Cell(10, "position").text);
            Assert.Equal(signedIn ? "10" : "5", Cell(3, "score").text);
            Assert.Equal(Enumerable.Range(1, 10).Select(row => signedIn && row == 3 ? Color.yellow : Color.white), Enumerable.Range(1, 10).Select(row => Cell(row, "name").color));
        }
        Quiet(true, Table(900));
        Field(Nanny, "stressLevel", 1000f);
        Step("wait 6");
        Assert.Equal(1, Find<CanvasGroup>("highscores").alpha);
        Assert.Equal(("2.", "0", Color.yellow, ""), (Cell(2, "position").text, Cell(2, "score").text, Cell(2, "name").color, Cell(3, "position").text));
    }
}
