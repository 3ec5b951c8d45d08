using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class KidTests
{
    static Transform Attached => Find("attachedKids").transform;

    [Fact]
    public void PooledKidsComeOutAtSpawnPointsEveryCooldown()
    {
        Level();
        Transform basic = Find("basicKids").transform, spitters = Find("spitterKids").transform;
        Step("wait 3");
        Transform first = Find("kidsOnPlay").transform.GetChild(0);
        Assert.InRange(System.Math.Abs(first.position.x), 8.5f, 9);
        Assert.Equal(10, basic.childCount + spitters.childCount);
        Step("wait 0.5");
        Assert.Equal(3.4f, (float)Field(Find<kidSpawner>("kidSpawner"), "maxCooldown"), 3);
        Step("wait 3.3");
        Assert.Equal(10, basic.childCount + spitters.childCount);
        Step("wait 0.2");
        Assert.Equal(9, basic.childCount + spitters.childCount);
    }

    [Fact]
    public void BasicKidWalksUpJumpsAndAttaches()
    {
        Quiet();
        GameObject kid = Kid("Miudito (0)", -8);
        Step("wait 2");
        Assert.Equal(-4, kid.transform.position.x, 0);
        Assert.Contains("sound kidsJump", Step("wait 4"));
        Assert.Equal(Attached, kid.transform.parent);
        Assert.Equal("attached", kid.GetComponent<Animator>().currentState);
        float stress = Find<Image>("stressBar").fillAmount;
        Step("wait 1");
        Assert.Equal(stress + 0.02f, Find<Image>("stressBar").fillAmount, 3);
    }

    [Fact]
    public void SpitterStopsShortAndItsBallsStressTheNannyOrLeave()
    {
        Quiet();
        GameObject spitter = Kid("SpitterKid (0)", -6);
        float stress = 0;
        string spat = "";
        for (int i = 0; i < 30; i++)
        {
            spat += Step("wait 0.1");
            stress = System.Math.Max(stress, Find<Image>("stressBar").fillAmount);
        }
        Assert.Equal(-2, spitter.transform.position.x, 0);
        Assert.Contains("sound kidsSpit", spat);
        Assert.Equal(0.1f, stress, 2);

        var balls = (List<GameObject>)Field(spitter.GetComponent<MiudoSpitterModel>(), "spitBalls");
        Assert.All(balls, b => Assert.False(b.activeSelf));
        balls[0].transform.position = new Vector3(8.5f, -2.2f);
        balls[1].transform.position = new Vector3(1.5f, -2.2f);
        foreach (GameObject ball in balls.GetRange(0, 2))
        {
            ball.SetActive(true);
            ball.SendMessage("setDirection", 1);
        }
        Step("wait 0.1");
        Assert.True(balls[1].activeSelf);
        Key("LeftControl", 0.3f);
        Assert.False(balls[0].activeSelf);
        Assert.False(balls[1].activeSelf);

        Field(Nanny, "specialCounter", 101);
        Key("Space");
        Assert.Equal(15, Nanny.getScore());
    }

    [Fact]
    public void KnockedOutKidFliesToAVisibleBedSleepsAndGoesBack()
    {
        Quiet();
        GameObject kid = Kid("Miudito (0)", 1);
        const string chargedHeavy = "wait 0.1\npress LeftAlt\nwait 0.5\nrelease LeftAlt\nwait 0.2";
        Assert.Contains("sound kidsFly", Step(chargedHeavy));
        Step("wait 1.8");
        Animator anim = kid.GetComponent<Animator>();
        Assert.Equal("sleep", anim.currentState);
        Assert.Contains(GameObject.FindGameObjectsWithTag("cama"), bed =>
            bed.GetComponent<SpriteRenderer>().isVisible && bed.GetComponent<SpriteRenderer>().bounds.Intersects(new Bounds(kid.transform.position, default)));
        Step("wait 0.8");
        Assert.Equal("blink", anim.currentState);
        Step("wait 1");
        Assert.False(kid.activeSelf);
        Assert.Equal(Find("basicKids").transform, kid.transform.parent);
        Assert.Equal((10, 25), (Nanny.getScore(), Nanny.getSpecial()));
        Assert.Contains("kidCounter 0,0 text=\"00001\"", Step("show"));

        foreach (GameObject bed in GameObject.FindGameObjectsWithTag("cama"))
        {
            bed.transform.position += new Vector3(100, 0);
        }
        kid = Kid("Miudito (1)", 1);
        Step(chargedHeavy);
        Assert.True(((Vector2)Field(kid.GetComponent<MiudoModel>(), "deathTarget")).x > 90);
    }

    [Fact]
    public void FourKillsAtOnceSlowTimeAndHitAHomeRun()
    {
        Quiet();
        OnTop(4);
        Field(Nanny, "specialCounter", 101);
        Key("Space");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("sound NannyChargeHit", Step("wait 0.4"));
        Assert.Equal(1, Time.timeScale);
        Assert.True((bool)Field(Find<MiudoModel>("Miudito (3)"), "homerun"));
        Assert.Equal(1 + 4 * 25 + 50, Nanny.getSpecial());
    }

    [Fact]
    public void KillsFartherApartThanTheComboWindowDoNotCombo()
    {
        Quiet();
        Field(Nanny, "specialCounter", 300);
        for (int i = 0; i < 2; i++)
        {
            OnTop(2);
            Key("Space", 0.6f);
        }
        Assert.Equal(4, Nanny.getScore() / 10);
        Assert.DoesNotContain("NannyChargeHit", Out.ToString());
    }

    static string Mash(int presses, float gap = 0)
    {
        string keys = "";
        for (int i = 0; i < presses; i++)
        {
            string key = i % 2 == 0 ? "LeftControl" : "LeftAlt";
            keys += $"press {key}\nrelease {key}\n" + (gap > 0 ? $"wait {gap}\n" : "");
        }
        return Step(keys + "wait 0.7");
    }

    [Fact]
    public void FiveKidsOnTopPileUpUntilElevenAlternatingPresses()
    {
        Quiet();
        OnTop(5);
        Step("wait 0.5");
        Assert.Equal("pileup", Find<Animator>("Nanny").currentState);
        Assert.Equal(0.15f, Find<Image>("stressBar").fillAmount, 1);
        Assert.DoesNotContain("KidsYay", Mash(10));
        Step("wait 0.4");
        Assert.Contains("sound KidsYay\nsound breakFree", Mash(11));
        Assert.Equal(0, Attached.childCount);
    }

    [Fact]
    public void MashingTheSameButtonOrSlowlyDoesNotBreakFree()
    {
        Quiet();
        OnTop(5);
        Step("wait 0.2");
        Assert.DoesNotContain("KidsYay", Step(string.Concat(System.Linq.Enumerable.Repeat("press LeftControl\nwait 0.05\nrelease LeftControl\n", 11)) + "wait 0.3"));
        Assert.DoesNotContain("KidsYay", Mash(11, 0.35f));
        Assert.Equal(5, Attached.childCount);
    }

    [Fact]
    public void ShadowStaysOnTheGroundAndShrinksAsTheKidJumps()
    {
        Quiet();
        Transform kid = Kid("Miudito (0)", -3.5f).transform, shadow = kid.FindChild("shadow");
        float highest = -2.5f, smallest = 1;
        for (int i = 0; i < 30 && kid.parent != Attached; i++)
        {
            Step("wait 0.05");
            if (!shadow.gameObject.activeSelf)
            {
                break;
            }
            Assert.Equal(-2.8229f, shadow.position.y, 3);
            Assert.Equal(kid.position.x, shadow.position.x, 3);
            highest = System.Math.Max(highest, kid.position.y);
            smallest = System.Math.Min(smallest, shadow.localScale.y);
        }
        Assert.True(highest > -2.2f);
        Assert.True(smallest < 0.5f);
    }
}
