/*
 * Plays rounds through the Play helpers and checks scene objects directly: the countdown must
 * finish before input moves the Nanny or kids appear, and once she moves, her limits, facing and
 * the camera follow are measured. Each test restarts the game, so no state carries between them.
 */
using UnityEngine;
using Xunit;
using static Play;

public class RoundTests
{
    static levelManager Level => Find<levelManager>("Main Camera");
    static Transform Nanny => Find("Nanny").transform;

    [Fact]
    public void CountdownThenTheRoundIsReady()
    {
        Play.Level();
        Assert.EndsWith("sound 321gotosleep\n", Out.ToString());
        Assert.Equal("321gotosleep", Find<Animator>("frontUI").currentState);
        // RightArrow is held through the countdown; at 2.5 s the Nanny must still be at x 0 with
        // no kid out, so input is ignored until the round is ready.
        Step("press RightArrow\nwait 2.5");
        Assert.False(Level.isReady());
        Assert.Equal(0, Nanny.position.x);
        Assert.Equal(0, Find("kidsOnPlay").transform.childCount);
        // At 3 s the round is ready, the held key now moves her, and the spawner has brought out
        // one kid.
        Step("wait 0.5");
        Assert.True(Level.isReady());
        Assert.True(Nanny.position.x > 0);
        Assert.Equal(1, Find("kidsOnPlay").transform.childCount);
    }

    [Fact]
    public void NannyMovesWithinHerLimitsAndTheCameraFollowsOnceFarEnough()
    {
        // Quiet disables the spawner, so no kid can cling and change how she moves.
        Quiet();
        Transform camera = Find("Main Camera").transform, holder = Find("SpriteHolder").transform;
        // Half a second of RightArrow puts her near x 1.5, while the camera has not yet moved.
        Step("press RightArrow\nwait 0.5");
        Assert.Equal(1.5f, Nanny.position.x, 1);
        Assert.Equal(0, camera.position.x);
        Step("wait 1.5");
        Assert.InRange(camera.position.x, 0.5f, Nanny.position.x - 2);
        // After long enough she stops at x 12 and the camera at x 4.
        Step("wait 5");
        Assert.Equal(12, Nanny.position.x);
        Assert.Equal(4, camera.position.x);
        Assert.Equal(1, holder.localScale.x);
        // Turning left flips the sprite holder to -1; the camera stays at 4 while she is near the
        // right end.
        Step("release RightArrow\npress LeftArrow\nwait 0.5");
        Assert.Equal(10.5f, Nanny.position.x, 1);
        Assert.Equal(-1, holder.localScale.x);
        Assert.Equal(4, camera.position.x);
    }
}
