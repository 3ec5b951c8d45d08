/*
 * Calls the sound manager directly and checks both the printed "sound" lines and the state of the
 * eight AudioSources named "sound (0)" to "sound (7)". The tests cover how effects rotate over the
 * sources, which effects are limited to one play per short window, how music tracks follow one
 * another, stopping the title sound, the charge sounds and game-over music. Each test starts a
 * fresh game.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class SoundTests
{
    static soundManager Sounds => Find<soundManager>("SoundManager");
    static AudioSource Source(int i) => Find<AudioSource>("sound (" + i + ")");

    [Fact]
    public void EffectsRotateOverTheSourcesAndAnUnplayedOneIsGivenBack()
    {
        Start();
        Step("wait 0.5");
        // Seven hits, then an unknown name, which must print nothing.
        for (int i = 1; i < 8; i++)
        {
            Sounds.PlaySFX("hit");
        }
        Assert.Equal("", Printed(() => Sounds.PlaySFX("no such sound")));
        Assert.True(Source(0).isPlaying);
        // The next effect lands in source 0 while source 7 still holds a hit, so the unknown name
        // did not use up a source.
        Sounds.PlaySFX("coinsss");
        Assert.Equal("coinsss", Source(0).clip.name);
        Assert.StartsWith("hit", Source(7).clip.name);
    }

    [Fact]
    public void LimitedSoundsPlayOncePerWindow()
    {
        Start();
        Step("wait 0.5");
        foreach (string name in new[] { "kidsFly", "kidsSpit", "kidsJump", "chargedHit" })
        {
            // Two calls at once print one line; after 0.25 s the same sound plays again.
            Assert.Equal(1, Count(Printed(() => { Sounds.PlaySFX(name); Sounds.PlaySFX(name); }), "sound " + name));
            Step("wait 0.25");
            Assert.Equal(1, Count(Printed(() => Sounds.PlaySFX(name)), "sound " + name));
        }
        // "hit" is not limited, so both calls print.
        Assert.Equal(2, Printed(() => { Sounds.PlaySFX("hit"); Sounds.PlaySFX("hit"); }).Split('\n').Count(l => l.StartsWith("sound hit")));
    }

    [Fact]
    public void TracksShuffleWithoutRepeatsAndChain()
    {
        Start();
        // Forty seconds gives four track starts; the first three are all different.
        string[] tracks = Step("wait 40").Split('\n').Where(l => l.StartsWith("sound track")).ToArray();
        Assert.Equal(4, tracks.Length);
        Assert.Equal(3, tracks.Take(3).Distinct().Count());
    }

    [Fact]
    public void InterruptTitleStopsTheSourceThatPlaysTheTitle()
    {
        Level();
        Step("wait 0.3");
        // The title sound goes to source 1, and interruptTitle stops only that source.
        Sounds.PlaySFX("Title WET");
        Assert.Equal("Title WET", Source(1).clip.name);
        Sounds.interruptTitle();
        Assert.False(Source(1).isPlaying);
        Assert.True(Source(0).isPlaying);
    }

    [Fact]
    public void ChargeSoundsAreInterruptedAndGameOverMusicLoops()
    {
        Quiet();
        // Holding LeftAlt for 0.7 s plays the charge intro and then its loop; by then the intro
        // has stopped.
        string charging = Step("press LeftAlt\nwait 0.7");
        Assert.Contains("sound NannyCharging01\nsound NannyChargingLoop", charging);
        AudioSource[] sources = Enumerable.Range(0, 8).Select(Source).ToArray();
        Assert.False(sources.Single(s => s.clip?.name == "NannyCharging01").isPlaying);
        Assert.True(sources.Single(s => s.clip?.name == "NannyChargingLoop").isPlaying);
        // Releasing the key stops the loop.
        Step("release LeftAlt\nwait 0.1");
        Assert.False(sources.Single(s => s.clip?.name == "NannyChargingLoop").isPlaying);

        // After gameOver no new track starts, and the BGM source keeps playing the gameOver clip.
        Sounds.gameOver();
        Assert.DoesNotContain("sound track", Step("wait 12"));
        Assert.Equal("gameOver", Find<AudioSource>("BGM").clip.name);
        Assert.True(Find<AudioSource>("BGM").isPlaying);
    }
}
