// The game's part: the defs it would load from the mod's XML, a map and pawns, made in code.
using ET_Homunculus;
using RimWorld;
using Verse;

public class World
{
    public static readonly BodyPartRecord Torso = new("Torso"), Head = new("Head", Torso), Brain = new("Brain", Head),
        Arm = new("Arm", Torso), Hand = new("Hand", Arm);
    public static readonly ThingDef Human = new() { defName = "Human", thingClass = typeof(Pawn), humanlike = true, body = { Torso, Head, Brain, Arm, Hand } };
    public static readonly ThingDef Dog = new() { defName = "Dog", thingClass = typeof(Pawn), body = { Torso, Head, Brain } };

    public static readonly ThingDef Bolt = new() { defName = "Bolt", thingClass = typeof(Bullet) }, Rock = new() { defName = "Rock" };

    public static readonly AbilityDef Heal = new() { defName = "Heal", comps = { new CompProperties_AbilityHeal() } };
    public static readonly AbilityDef Jump = new() { defName = "Jump", comps = { new CompProperties_AbilityJump() } };
    public static readonly AbilityDef LaunchBolt = new() { defName = "LaunchBolt", comps = { new CompProperties_LaunchProjectile { projectileDef = Bolt } } };
    public static readonly AbilityDef ThrowRock = new() { defName = "ThrowRock", comps = { new CompProperties_LaunchProjectile { projectileDef = Rock } } };

    public static readonly HediffDef Scar = new() { defName = "Scar" };
    public static readonly HediffDef MissingPart = new() { defName = "MissingPart", hediffClass = typeof(Hediff_MissingPart), isBad = true };
    public static readonly HediffDef RegenerationComa = new() { defName = "RegenerationComa" };

    public readonly Map map = new(40, 40) { walls = { new IntVec3(12, 0, 10) } };

    static World()
    {
        DefDatabase<HediffDef>.Add(RegenerationComa);
    }

    public Pawn Spawn(ThingDef race, string label, int x, int z)
    {
        var pawn = (Pawn)ThingMaker.MakeThing(race);
        pawn.label = label;
        return (Pawn)GenSpawn.Spawn(pawn, new IntVec3(x, 0, z), map);
    }

    public static string Hediffs(Pawn pawn) => pawn.health.hediffSet.hediffs.Count == 0 ? "none" : string.Join(", ", pawn.health.hediffSet.hediffs);
}
