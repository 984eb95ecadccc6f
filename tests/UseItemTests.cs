/*
 * Checks World.Use on tiered upgrade items: a higher tier replaces a lower one, and each refusal
 * returns its English reason and installs nothing.
 */
using Verse;
using Xunit;

public class UseItemTests
{
    private readonly World world = new();

    [Fact]
    public void HigherTierReplacesLowerTier()
    {
        Pawn pawn = world.Spawn(World.Human, "Bob", 15, 15);

        Assert.True(World.Use(World.Item1, pawn).Accepted);
        Assert.True(World.Use(World.Item2, pawn).Accepted);

        Assert.Equal("Tier2", World.Hediffs(pawn));
    }

    [Fact]
    public void RefusalsGiveTheirEnglishTextsAndInstallNothing()
    {
        Pawn pawn = world.Spawn(World.Human, "Bob", 15, 15), dog = world.Spawn(World.Dog, "Rex", 5, 5), noHealth = world.Spawn(World.Human, "Ghost", 1, 1);
        // A pawn with no health tracker gives the "no health" refusal.
        noHealth.health = null;
        // Tier2 is installed first so that the later uses hit the already-installed and
        // higher-tier checks.
        World.Use(World.Item2, pawn);

        Assert.Equal("This item has no upgrade to install.", World.Use(World.NoHediffItem, pawn).Reason);
        Assert.Equal("This creature has no health to upgrade.", World.Use(World.Item1, noHealth).Reason);
        Assert.Equal("This upgrade is already installed.", World.Use(World.Item2, pawn).Reason);
        Assert.Equal("This upgrade does not fit this race.", World.Use(World.Item1, dog).Reason);
        // Item1 is the lower tier, so it is refused while Tier2 stays installed.
        Assert.Equal("A higher-tier upgrade is already installed.", World.Use(World.Item1, pawn).Reason);
        Assert.Equal("Tier2", World.Hediffs(pawn));
        Assert.Equal("none", World.Hediffs(dog));
    }
}
