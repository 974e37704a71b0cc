/*
 * Tests a module that heals a hero who kills an enemy by a heal value it reads from a config file.
 * The tests drive the stub Mission's RegisterBlow and read the agents' health afterwards. Each
 * test first rewrites the config file and reloads it, capturing the console to check the notices
 * the load prints. Because the file and the console are shared, tests must not run in parallel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using HealthOnKillFix;
using TaleWorlds.MountAndBlade;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ModuleTests
{
    /// <summary>
    /// The config file sits two folders above the test assembly, and each test overwrites it.
    /// </summary>
    static readonly string ConfigPath = Path.GetFullPath(
        Path.GetDirectoryName(typeof(SubModule).Assembly.Location) + "/../../HOK.config");

    // Started once: a second start would heal twice.
    static readonly string StartOutput = Configure("heal=12", () =>
        ((MBSubModuleBase)new SubModule()).OnBeforeInitialModuleScreenSetAsRoot());

    /// <summary>
    /// xUnit builds a new instance per test, so each test starts at heal 8. That is why the 12 from
    /// the start shows as 90+8=98 in the first test.
    /// </summary>
    public ModuleTests() => Configure("heal=8");

    /// <summary>
    /// A null text deletes the file, which makes the load report it as missing. The returned string
    /// is whatever the load printed.
    /// </summary>
    static string Configure(string text, Action start = null)
    {
        if (text == null) File.Delete(ConfigPath); else File.WriteAllText(ConfigPath, text);
        var output = new StringWriter();
        Console.SetOut(output);
        (start ?? HealOnKillConfiguration.loadHealthAmount)();
        return output.ToString();
    }

    static void Strike(Agent attacker, Agent victim, bool shield = false)
    {
        var collisionData = new AttackCollisionData { AttackBlockedWithShield = shield };
        new Mission().RegisterBlow(attacker, victim, null, new Blow { InflictedDamage = 10 }, ref collisionData);
    }

    /// <summary>
    /// The victim has 5 health and the blow does 10, so every Kill is a kill.
    /// </summary>
    static float Kill(float health, float limit)
    {
        var hero = new Agent { Health = health, HealthLimit = limit, IsHero = true };
        Strike(hero, new Agent { Health = 5, Side = 1 });
        return hero.Health;
    }

    [Fact]
    public void StartShowsTheConfiguredValueAndPatchesTheBlow()
    {
        Assert.Equal("HealthOnKill loaded with heal value at 12HP", StartOutput.Trim());
        Assert.Equal(98, Kill(90, 200));
    }

    [Fact]
    public void ConfigurationSetsTheHealValue()
    {
        Assert.Equal("", Configure("heal=20"));
        Assert.Equal(110, Kill(90, 200));
        // Under German settings "1.5" is still read as one and a half, so 90+1.5=91.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Configure("heal=1.5");
        Assert.Equal(91.5, Kill(90, 200));
    }

    /// <summary>
    /// With a limit of 100, 95+8=103 is capped to 100.
    /// </summary>
    [Theory]
    [InlineData(90, 98)]
    [InlineData(95, 100)]
    public void HeroKillingAnEnemyHealsUpToTheLimit(float health, float healed) =>
        Assert.Equal(healed, Kill(health, 100));

    [Theory]
    [InlineData("survives")]
    [InlineData("shield")]
    [InlineData("ally")]
    [InlineData("mount")]
    [InlineData("no hero")]
    [InlineData("null")]
    public void NoHealWithoutAHerosKillOfAnEnemy(string reason)
    {
        var hero = new Agent { Health = 50, HealthLimit = 100, IsHero = reason != "no hero" };
        var victim = new Agent { Health = reason == "survives" ? 50 : 0, Side = reason == "ally" ? 0 : 1, IsMount = reason == "mount" };
        Strike(reason == "null" ? null : hero, victim, reason == "shield");
        Assert.Equal(50, hero.Health);
    }

    [Theory]
    [InlineData(null, "missing", 1, 3)]
    [InlineData("x\n\nheal=5", "broken", 2, 5)]
    [InlineData("heal=5\nheal=6\nheal=", "broken", 1, 6)]
    public void ConfigurationNoticesKeepOrTakeTheValidValue(string text, string notice, int notices, float heal)
    {
        Configure("heal=3");
        // The count of notices per case: "x" and the blank line give two, and "heal=" gives one.
        // The last valid value wins, and with none the previous 3 stays.
        Assert.Equal(Enumerable.Repeat("Configuration file is " + notice + ". Using default.", notices),
            Configure(text).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        Assert.Equal(heal, HealOnKillConfiguration.healAmount);
    }
}
