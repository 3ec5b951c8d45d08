using GameJolt.API;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void LoginWithMatchingTokenLoadsTheMenuSignedIn()
    {
        Start("WindowsPlayer", Account);
        Assert.DoesNotContain("scene mainMenu", Step("wait 0.2"));
        Assert.Contains("scene mainMenu", Step("type user nanny\ntype token s3cret\npress Return\nwait 0.1"));
        Assert.Equal("nanny", Manager.Instance.CurrentUser.Name);
    }

    [Fact]
    public void WrongTokenOrEmptyFieldShowsTheErrorAndStays()
    {
        foreach (string typed in new[] { "type user nanny\ntype token wrong", "type token s3cret" })
        {
            Start("WindowsPlayer", Account);
            Assert.DoesNotContain("scene", Step(typed + "\nclick PClogger LogIn\nwait 0.2"));
            Assert.True(Find("errorMSG").activeSelf);
            Assert.Null(Manager.Instance.CurrentUser);
        }
    }

    [Fact]
    public void OtherPlatformsSkipTheLoginAndCancelLoadsTheMenuUnsigned()
    {
        Start("LinuxPlayer", Account);
        Assert.Contains("scene mainMenu", Step("wait 0.1"));
        Start("WindowsPlayer", Account);
        Assert.Contains("scene mainMenu", Step("click PClogger Cancel\nwait 0.1"));
        Assert.Null(Manager.Instance.CurrentUser);
    }

    [Fact]
    public void ControllerLogsOnlyOnceSignedIn()
    {
        Start("WindowsPlayer", Account);
        Step("click PClogger Cancel\nwait 0.5");
        Assert.DoesNotContain("I'm in", Err.ToString());
        Start("WindowsPlayer", Account);
        Step("type user nanny\ntype token s3cret\nclick PClogger LogIn\nwait 0.5");
        Assert.InRange(Count(Err.ToString(), "I'm in"), 10, 15);
    }

    [Fact]
    public void TitleThenTutorialThenLevel()
    {
        Start();
        Assert.Contains("sound Title WET", Step("wait 0.2"));
        Assert.DoesNotContain("coinsss", Key("Space", 0.3f));
        Assert.Contains("sound coinsss", Key("Space", 0.5f));
        Assert.False(Find<AudioSource>("sound (0)").isPlaying);
        Assert.False(Find("pressStart").activeSelf);
        Assert.Matches("^text=\"Loading\\.+\"", Step("show").Split("loading 0,0 ")[1]);
        Step("wait 2.5");
        Assert.False(Find("loading").activeSelf);
        Assert.True(Find("pressToContinue").activeSelf);
        Assert.Contains("scene levelBase", Key("Space"));
    }

    [Fact]
    public void TitleLeftAloneStartsTheMusic()
    {
        Start();
        Assert.DoesNotContain("sound track", Step("wait 4.6"));
        Assert.Contains("sound track", Step("wait 0.3"));
    }
}
