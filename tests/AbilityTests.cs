/*
 * Checks what Ability.Activate does for heal, jump and launch abilities, looking at the target's
 * hediffs, the caster's position and stun, and the flecks and things added to the map. Tests run
 * one at a time for the whole assembly, so the DefDatabase and Console changes made in
 * HediffCompTests are never seen by another test running at the same moment.
 */
using RimWorld;
using UnityEngine;
using Verse;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AbilityTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test starts with its own
    /// World.
    /// </summary>
    private readonly World world = new();

    [Fact]
    public void HealRemovesOneConditionPerCastBeforeRestoringMissingParts()
    {
        Pawn caster = world.Spawn(World.Human, "Adam", 10, 10), target = world.Spawn(World.Human, "Eve", 11, 10);
        // The two scars are added first and are marked permanent.
        target.health.AddHediff(World.Scar, World.Torso).permanent = true;
        target.health.AddHediff(World.Scar, World.Arm).permanent = true;
        target.health.AddHediff(World.MissingPart, World.Hand);
        var heal = new Ability(caster, World.Heal);

        // One cast removes only one of the scars, leaving the other scar and the missing hand.
        Assert.True(heal.Activate(target));
        Assert.Equal("Scar, MissingPart", string.Join(", ", target.health.hediffSet.hediffs.Select(h => h.def)));
        heal.Activate(target);
        Assert.Equal("MissingPart (Hand)", World.Hediffs(target));
        // With both scars gone, the third cast restores the hand, and its last fleck is the
        // psycast area effect.
        heal.Activate(target);
        Assert.Empty(target.health.hediffSet.hediffs);
        Assert.Equal(FleckDefOf.PsycastAreaEffect, world.map.flecks[^1].def);
    }

    [Fact]
    public void JumpMovesToCellAtRangeEdgeWithFlashAndStun()
    {
        Pawn caster = world.Spawn(World.Human, "Adam", 10, 10);
        // From (10,10) this cell is 19 cells along x and 20 along z, about 27.6 cells away, so it
        // is accepted. The refused cell (30,30) in the next test is about 28.3 cells away.
        var cell = new IntVec3(29, 0, 30);

        Assert.True(new Ability(caster, World.Jump).Activate(cell));

        Assert.Equal(cell, caster.Position);
        // The flash is the only fleck, placed at the cell centre (29.5, 0, 30.5).
        Assert.Equal((FleckDefOf.ExplosionFlash, cell.ToVector3Shifted()), world.map.flecks.Single());
        Assert.Equal(20, caster.stances.stunner.stunTicksLeft);
    }

    [Fact]
    public void RefusedOrBlockedTargetsChangeNothing()
    {
        Pawn caster = world.Spawn(World.Human, "Adam", 10, 10);
        var jump = new Ability(caster, World.Jump);

        // Heal aimed at a cell instead of a pawn is refused.
        Assert.False(new Ability(caster, World.Heal).Activate(new IntVec3(11, 0, 10)));
        Assert.False(jump.Activate(new IntVec3(30, 0, 30)));
        // The result is not asserted, but the position check below shows this short two-cell jump
        // also leaves the caster in place.
        jump.Activate(new IntVec3(12, 0, 10));

        Assert.Equal(new IntVec3(10, 0, 10), caster.Position);
        Assert.Empty(world.map.flecks);
        Assert.Equal(0, caster.stances.stunner.stunTicksLeft);
    }

    [Fact]
    public void LaunchSpawnsAtCasterAndLaunchesOneUnitTowardTarget()
    {
        Pawn caster = world.Spawn(World.Human, "Adam", 10, 10), target = world.Spawn(World.Human, "Eve", 10, 20);

        new Ability(caster, World.LaunchBolt).Activate(target);
        // Each launch adds its thing at the end of map.things, so [^1] is the most recent one.
        var bolt = (Projectile)world.map.things[^1];
        new Ability(caster, World.LaunchBolt).Activate(new IntVec3(20, 0, 10));
        var boltAtCell = (Projectile)world.map.things[^1];
        new Ability(caster, World.ThrowRock).Activate(target);

        Assert.Equal(caster.Position, bolt.Position);
        Assert.Equal(caster, bolt.launcher);
        // The origin is the caster's cell centre (10.5, 10.5) moved one unit toward the target at
        // z = 20, giving z = 11.5.
        Assert.Equal(new Vector3(10.5f, 0f, 11.5f), bolt.origin);
        Assert.Equal(target, bolt.usedTarget.Thing);
        Assert.Equal(target, bolt.intendedTarget.Thing);
        // Aimed at (20,10), the one-unit step is along x instead, giving x = 11.5.
        Assert.Equal(new Vector3(11.5f, 0f, 10.5f), boltAtCell.origin);
        Assert.Equal(new IntVec3(20, 0, 10), boltAtCell.usedTarget.Cell);
        Thing rock = world.map.things[^1];
        Assert.Equal(World.Rock, rock.def);
        // ThrowRock adds a plain rock thing, not a projectile.
        Assert.False(rock is Projectile);
    }
}
