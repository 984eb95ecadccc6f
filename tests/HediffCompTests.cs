/*
 * Tests the ET_Homunculus hediff comps by adding hediffs to spawned pawns. The tests cover the
 * overlay render node, verbs granted by a hediff, revival of a deathless pawn into a coma, and
 * abilities given to an animal. The animal tests also cover the saved abilitiesAdded flag and how
 * a grant that fails is logged. Each test works on its own World, and any change to global state
 * is undone in a finally block.
 */
using System.Xml.Linq;
using ET_Homunculus;
using RimWorld;
using Verse;
using Xunit;

public class HediffCompTests
{
    private readonly World world = new();

    /// <summary>
    /// SingleOrDefault gives null when the pawn has no HO_Overlay node and throws if it has more
    /// than one, so each lookup also checks there is at most one.
    /// </summary>
    private static PawnRenderNode OverlayNode(Pawn pawn) => pawn.Drawer.renderer.RenderTree.AllNodes.SingleOrDefault(n => n.Props.debugLabel == "HO_Overlay");

    [Fact]
    public void OverlayNodeDrawsItsGraphicOneLayerAboveBody()
    {
        Pawn pawn = world.Spawn(World.Human, "Bob", 15, 15);
        pawn.health.AddHediff(World.Overlay);

        PawnRenderNode node = OverlayNode(pawn);
        Assert.Equal(PawnRenderNodeTagDefOf.Body, node.parent.Props.tagDef);
        // The overlay sits directly on the body node: one layer above it, sharing the same
        // drawData object.
        Assert.Equal(node.parent.Props.baseLayer + 1, node.Props.baseLayer);
        Assert.Same(node.parent.Props.drawData, node.Props.drawData);
        Assert.Equal("Graphic_Multi at Things/Homunculus/Overlay_Human, size (1.2, 1.2), shader CutoutComplex", node.graphics.Single().ToString());
        Assert.Equal("humanlike body", node.meshSet.name);
    }

    [Fact]
    public void OverlayNodeIsGoneAfterRemovalAndAbsentWithoutHediff()
    {
        // The overlay is put on a dog to show it is not tied to humans, and a human without the
        // hediff is used for the absent case.
        Pawn pawn = world.Spawn(World.Dog, "Rex", 5, 5), plain = world.Spawn(World.Human, "Bob", 15, 15);
        Hediff overlay = pawn.health.AddHediff(World.Overlay);
        Assert.NotNull(OverlayNode(pawn));

        pawn.health.RemoveHediff(overlay);

        Assert.Null(OverlayNode(pawn));
        Assert.Null(OverlayNode(plain));
    }

    [Fact]
    public void VerbHediffAddsItsVerbsOnce()
    {
        Pawn pawn = world.Spawn(World.Human, "Bob", 15, 15);
        var hediff = (HediffWithComps)pawn.health.AddHediff(World.Claws);
        // CompPostPostAdd is called directly after AddHediff. The verb list must still hold only
        // scratch and bite, so a repeated add does not duplicate them.
        hediff.comps[0].CompPostPostAdd(null);

        Assert.Equal(["scratch", "bite"], pawn.verbTracker.AllVerbs.Select(v => v.verbProps.label));
        Assert.All(pawn.verbTracker.AllVerbs, v => Assert.True(v is Verb_Shoot && v.caster == pawn && v.verbProps.hasStandardCommand));
    }

    [Fact]
    public void DeathlessPawnComesBackInComa()
    {
        Pawn pawn = world.Spawn(World.Human, "Cain", 20, 20);
        pawn.health.AddHediff(World.Deathless);

        pawn.Kill();

        Assert.False(pawn.Dead);
        Assert.True(pawn.health.hediffSet.HasHediff(World.RegenerationComa));
    }

    [Fact]
    public void DeathlessNeedsBrainAndComaIsSkippedWithoutItsDef()
    {
        Pawn brainless = world.Spawn(World.Human, "Abel", 21, 20), pawn = world.Spawn(World.Human, "Cain", 20, 20);
        // Losing the head leaves the pawn with no brain, so Deathless does not save it and it
        // stays dead.
        brainless.health.AddHediff(World.MissingPart, World.Head);
        brainless.health.AddHediff(World.Deathless);
        pawn.health.AddHediff(World.Deathless);

        brainless.Kill();
        // The coma def is taken out of the database for this one kill. The finally block puts it
        // back so later tests still find it.
        DefDatabase<HediffDef>.Remove(World.RegenerationComa);
        try
        {
            pawn.Kill();
        }
        finally
        {
            DefDatabase<HediffDef>.Add(World.RegenerationComa);
        }

        Assert.True(brainless.Dead);
        Assert.False(pawn.Dead);
        // The pawn revives without the missing coma def, so Deathless is its only hediff.
        Assert.Equal("Deathless", World.Hediffs(pawn));
    }

    [Fact]
    public void AnimalGetsAbilitiesOnceAndTheFlagIsSaved()
    {
        Pawn dog = world.Spawn(World.Dog, "Rex", 5, 5);
        var gift = (HediffWithComps)dog.health.AddHediff(World.AnimalGift);
        gift.comps[0].CompPostPostAdd(null);

        // Abilities are granted in def order. The first one, Jump, then moves the dog from (5,5)
        // to (6,8).
        Assert.Equal([World.Jump, World.LaunchBolt], dog.abilities.abilities.Select(a => a.def));
        Assert.True(dog.abilities.abilities[0].Activate(new IntVec3(6, 0, 8)));
        Assert.Equal(new IntVec3(6, 0, 8), dog.Position);
        string saved = World.Save(gift.comps[0]);
        Assert.Equal("true", XElement.Parse(saved).Element("abilitiesAdded").Value);
        // A new comp loads the saved XML and must save the same text again, so the flag survives a
        // save and load.
        var loaded = new HediffComp_GiveAbilityAnimal { parent = gift, props = gift.comps[0].props };
        Scribe.Run(LoadSaveMode.LoadingVars, XElement.Parse(saved), loaded.CompExposeData);
        Assert.Equal(saved, World.Save(loaded));
    }

    [Fact]
    public void FailedGrantIsLoggedAndTheOthersAreStillGranted()
    {
        Pawn dog = world.Spawn(World.Dog, "Rex", 5, 5);
        // A null sits between the two valid ability defs, so that grant fails on its own.
        var gift = new HediffDef { defName = "BrokenGift", comps = { new HediffCompProperties_GiveAbilityAnimal { abilityDefs = [World.Jump, null, World.LaunchBolt] } } };
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Console output is captured to read the error log, and the finally block always restores
        // the real writer.
        Console.SetOut(log);
        try
        {
            dog.health.AddHediff(gift);
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("Error: [ET_Homunculus] Failed", log.ToString());
        // The null grant is logged, and Jump and LaunchBolt are still granted.
        Assert.Equal(2, dog.abilities.abilities.Count);
    }
}
