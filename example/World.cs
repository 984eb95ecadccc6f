// The game's part: the defs it would load from the mod's XML, a map and pawns, made in code.
using System.Xml.Linq;
using ET_Homunculus;
using RimWorld;
using Verse;

/// <summary>
/// Defs are static, shared by every World and linked to each other by reference, while each
/// instance owns its own map.
/// </summary>
public class World
{
    /// <summary>
    /// Parts link upward through parent: Torso on top, Head and Arm under it, Brain under Head,
    /// Hand under Arm; missing-part checks walk these links.
    /// </summary>
    public static readonly BodyPartRecord Torso = new("Torso"), Head = new("Head", Torso), Brain = new("Brain", Head),
        Arm = new("Arm", Torso), Hand = new("Hand", Arm);
    public static readonly ThingDef Human = new() { defName = "Human", thingClass = typeof(Pawn), humanlike = true, body = { Torso, Head, Brain, Arm, Hand } };
    /// <summary>
    /// The Dog reuses Human's Torso, Head and Brain records and has no Arm or Hand.
    /// </summary>
    public static readonly ThingDef Dog = new() { defName = "Dog", thingClass = typeof(Pawn), body = { Torso, Head, Brain } };

    /// <summary>
    /// Bolt makes a Bullet, which is a Projectile; Rock keeps the default thingClass and makes a
    /// plain Thing.
    /// </summary>
    public static readonly ThingDef Bolt = new() { defName = "Bolt", thingClass = typeof(Bullet) }, Rock = new() { defName = "Rock" };

    public static readonly AbilityDef Heal = new() { defName = "Heal", comps = { new CompProperties_AbilityHeal() } };
    public static readonly AbilityDef Jump = new() { defName = "Jump", comps = { new CompProperties_AbilityJump() } };
    public static readonly AbilityDef LaunchBolt = new() { defName = "LaunchBolt", comps = { new CompProperties_LaunchProjectile { projectileDef = Bolt } } };
    public static readonly AbilityDef ThrowRock = new() { defName = "ThrowRock", comps = { new CompProperties_LaunchProjectile { projectileDef = Rock } } };

    public static readonly HediffDef Scar = new() { defName = "Scar" };
    public static readonly HediffDef MissingPart = new() { defName = "MissingPart", hediffClass = typeof(Hediff_MissingPart), isBad = true };
    /// <summary>
    /// The static constructor below registers this def, and no other def of World, in DefDatabase,
    /// so GetNamedSilentFail("RegenerationComa") can find it.
    /// </summary>
    public static readonly HediffDef RegenerationComa = new() { defName = "RegenerationComa" };

    public static readonly HediffDef Tier1 = new() { defName = "Tier1" }, Tier2 = new() { defName = "Tier2" };
    /// <summary>
    /// Item1 admits only the Human race and is blocked by Tier2; Item2 lists Tier1 as replaced;
    /// NoHediffItem sets nothing, so its hediffDef is null.
    /// </summary>
    public static readonly CompProperties_UseEffectAddHediff Item1 = new() { hediffDef = Tier1, allowedRaces = ["Human"], blockedByHediffs = [Tier2] },
        Item2 = new() { hediffDef = Tier2, replacesHediffs = [Tier1] }, NoHediffItem = new();

    public static readonly HediffDef Overlay = new() { defName = "Overlay", comps = { new HediffCompProperties_Overlay { texPath = "Things/Homunculus/Overlay" } } };
    public static readonly HediffDef Claws = new() { defName = "Claws", comps = { new HediffCompProperties_AddVerb { verbProps =
        [new() { verbClass = typeof(Verb_Shoot), label = "scratch" }, new() { verbClass = typeof(Verb_Shoot), label = "bite" }] } } };
    public static readonly HediffDef Deathless = new() { defName = "Deathless", comps = { new HediffCompProperties_Deathless() } };
    public static readonly HediffDef AnimalGift = new() { defName = "AnimalGift", comps = { new HediffCompProperties_GiveAbilityAnimal { abilityDefs = [Jump, LaunchBolt] } } };

    /// <summary>
    /// The one wall sits two cells along x from Adam's spawn; Standable also rejects any cell
    /// outside 0 to 39 on x or z.
    /// </summary>
    public readonly Map map = new(40, 40) { walls = { new IntVec3(12, 0, 10) } };

    /// <summary>
    /// Runs once, before any World member or instance is first used, so the def is registered by
    /// the time the example's first line finishes.
    /// </summary>
    static World()
    {
        DefDatabase<HediffDef>.Add(RegenerationComa);
    }

    /// <summary>
    /// ThingMaker builds race.thingClass, which is Pawn for both races, so the casts hold; the
    /// label is set before spawning so LabelShort shows it instead of the defName.
    /// </summary>
    public Pawn Spawn(ThingDef race, string label, int x, int z)
    {
        var pawn = (Pawn)ThingMaker.MakeThing(race);
        pawn.label = label;
        return (Pawn)GenSpawn.Spawn(pawn, new IntVec3(x, 0, z), map);
    }

    /// <summary>Uses an item as the game does: its effect runs only when the pawn is accepted.</summary>
    public static AcceptanceReport Use(CompProperties_UseEffectAddHediff item, Pawn pawn)
    {
        var comp = (CompUseEffect)Activator.CreateInstance(item.compClass);
        comp.props = item;
        AcceptanceReport report = comp.CanBeUsedBy(pawn);
        if (report.Accepted)
            comp.DoEffect(pawn);
        return report;
    }

    /// <summary>
    /// One Saving pass writes the comp's values into a fresh comp element, which is returned
    /// unindented so it prints on one line.
    /// </summary>
    public static string Save(HediffComp comp)
    {
        var node = new XElement("comp");
        Scribe.Run(LoadSaveMode.Saving, node, comp.CompExposeData);
        return node.ToString(SaveOptions.DisableFormatting);
    }

    /// <summary>
    /// A hediff prints as its defName, with its part in parentheses when it has one, as in Scar
    /// (Torso).
    /// </summary>
    public static string Hediffs(Pawn pawn) => pawn.health.hediffSet.hediffs.Count == 0 ? "none" : string.Join(", ", pawn.health.hediffSet.hediffs);
}
