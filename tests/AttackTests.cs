using UnityEngine;
using Xunit;
using static Play;

public class AttackTests
{
    [Fact]
    public void LightChargedHeavyAndSpecialAttacks()
    {
        Quiet();
        MiudoModel kid = Kid("Miudito (0)", 1).GetComponent<MiudoModel>();
        Step("wait 0.1");
        Assert.Contains("sound hit", Key("LeftControl"));
        Assert.Equal(2f, Field(kid, "hp"));
        Assert.Equal("levaporrada", kid.GetComponent<Animator>().currentState);
        Assert.True((float)Field(kid, "miniStun") > 0);
        Step("wait 0.2");
        string heavy = Step("press LeftAlt\nwait 0.5\nrelease LeftAlt\nwait 0.3");
        Assert.Contains("sound NannyCharging01\nsound NannyChargingLoop\nsound chargedHit\nsound kidsFly", heavy);
        Assert.Equal(30, Nanny.getSpecial());

        Assert.DoesNotContain("NannySleepyTime", Key("Space", 0.5f));
        Field(Nanny, "specialCounter", 101);
        kid = Kid("Miudito (1)", 1).GetComponent<MiudoModel>();
        Step("wait 0.1");
        Assert.Contains("sound NannySleepyTime", Key("Space", 0.3f));
        Assert.True((bool)Field(kid, "asleep"));
        Assert.Equal(1 + 5 + 20, Nanny.getSpecial());
    }
}

public class AttackRuleTests
{
    [Fact]
    public void ShortChargeIsAPlainHitAndSpecialNeedsOverAHundred()
    {
        Quiet();
        MiudoModel kid = Kid("Miudito (0)", 1).GetComponent<MiudoModel>();
        string heavy = Step("wait 0.1\npress LeftAlt\nwait 0.3\nrelease LeftAlt\nwait 0.5");
        Assert.Contains("sound hit", heavy);
        Assert.DoesNotContain("chargedHit", heavy);
        Assert.Equal(2f, Field(kid, "hp"));

        Field(Nanny, "specialCounter", 100);
        Assert.DoesNotContain("NannySleepyTime", Key("Space", 0.5f));
        Field(Nanny, "specialCounter", 101);
        string special = Step("press LeftShift\npress LeftAlt\nwait 0.1\nrelease LeftShift\nrelease LeftAlt\nwait 0.5");
        Assert.Contains("sound NannySleepyTime", special);
        Assert.DoesNotContain("NannyCharging01", special);
    }
}
