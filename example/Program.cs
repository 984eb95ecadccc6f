// Plays the game's part: makes a map and pawns and drives each job of the mod, printing what happened.
using System.Xml.Linq;
using ET_Homunculus;
using RimWorld;
using Verse;

// Runs eight sections, J1 to J8, on one shared World; each adds the pawns, hediffs or abilities it
// needs and prints state before and after. Later sections act on pawns as earlier ones left them,
// such as Adam after the jumps or Bob after the upgrades. GenSpawn.Spawn and FleckMaker append to
// map.things and map.flecks, so the newest entry of each is read with [^1].
var world = new World();
Pawn adam = world.Spawn(World.Human, "Adam", 10, 10);
Pawn rex = world.Spawn(World.Dog, "Rex", 5, 5);
Console.WriteLine($"Map {world.map.sizeX}x{world.map.sizeZ}: {string.Join(", ", world.map.things.Select(t => $"{t.LabelShort} at {t.Position}"))}");

Console.WriteLine("J1 Heal: Adam heals Eve");
Pawn eve = world.Spawn(World.Human, "Eve", 11, 10);
eve.health.AddHediff(World.Scar, World.Torso).permanent = true;
eve.health.AddHediff(World.Scar, World.Arm).permanent = true;
eve.health.AddHediff(World.MissingPart, World.Hand);
Console.WriteLine($"  Eve: {World.Hediffs(eve)}");
var heal = new Ability(adam, World.Heal);
for (int cast = 1; cast <= 3; cast++)
    Console.WriteLine($"  cast {cast}: applied {heal.Activate(eve)}, Eve: {World.Hediffs(eve)}, fleck {world.map.flecks[^1]}");
Console.WriteLine($"  cast at empty cell (20, 0, 20): applied {heal.Activate(new IntVec3(20, 0, 20))}");

Console.WriteLine($"J2 Jump: Adam at {adam.Position}, range 28, wall at (12, 0, 10)");
var jump = new Ability(adam, World.Jump);
// From Adam's start at (10, 0, 10), (30, 0, 30) lies about 28.28 cells away and (29, 0, 30) about
// 27.59, either side of the 28 in the heading; (12, 0, 10) is the wall, the one map cell where
// Standable is false.
foreach (IntVec3 cell in new[] { new IntVec3(30, 0, 30), new IntVec3(12, 0, 10), new IntVec3(29, 0, 30) })
{
    // Counting flecks first lets a jump that adds none print none, instead of the heal fleck still
    // last in the list.
    int flecks = world.map.flecks.Count;
    bool applied = jump.Activate(cell);
    string flash = world.map.flecks.Count > flecks ? world.map.flecks[^1].ToString() : "none";
    Console.WriteLine($"  jump to {cell}: applied {applied}, Adam at {adam.Position}, flash {flash}, stunned {adam.stances.stunner.stunTicksLeft} ticks");
}

Console.WriteLine("J3 Launch projectile");
var launch = new Ability(adam, World.LaunchBolt);
foreach (LocalTargetInfo target in new LocalTargetInfo[] { eve, new IntVec3(29, 0, 20) })
{
    launch.Activate(target);
    var bolt = (Projectile)world.map.things[^1];
    // DrawPos is the cell center, so a pawn on (10, 0, 10) prints (10.50, 0.00, 10.50) beside the
    // bolt's origin.
    Console.WriteLine($"  {bolt.def} at {target}: spawned at {bolt.Position}, launched by {bolt.launcher.LabelShort} from {bolt.origin} (Adam's draw position {adam.DrawPos}) to {bolt.usedTarget}");
}
new Ability(adam, World.ThrowRock).Activate(eve);
Thing rock = world.map.things[^1];
Console.WriteLine($"  {rock.def} at Eve: spawned at {rock.Position}, launched {rock is Projectile}");

Console.WriteLine("J4 Upgrade items");
Pawn bob = world.Spawn(World.Human, "Bob", 15, 15);
// The second tier-1 use on Bob follows a tier-2 use, and Item1 lists Tier2 as blocking; Rex is a
// Dog, and Item1 allows only Human.
foreach ((string item, CompProperties_UseEffectAddHediff props, Pawn pawn) in new[] { ("tier-1", World.Item1, bob), ("tier-2", World.Item2, bob),
    ("tier-1", World.Item1, bob), ("tier-2", World.Item2, bob), ("tier-1", World.Item1, rex), ("empty", World.NoHediffItem, bob) })
{
    AcceptanceReport report = World.Use(props, pawn);
    Console.WriteLine($"  {item} item on {pawn.LabelShort}: {(report.Accepted ? "installed" : "refused: " + report.Reason)} Hediffs: {World.Hediffs(pawn)}");
}

Console.WriteLine("J5 Overlay: render trees with the overlay hediff, then after its removal");
foreach (Pawn pawn in new[] { bob, rex })
{
    Hediff overlay = pawn.health.AddHediff(World.Overlay);
    PrintTree(pawn);
    pawn.health.RemoveHediff(overlay);
    // The tree is cached after its first build, so this print differs from the one above only if
    // the tree was rebuilt in between, as SetAllGraphicsDirty does.
    PrintTree(pawn);
}

Console.WriteLine($"J6 Verbs: Bob has {bob.verbTracker.AllVerbs.Count}");
bob.health.AddHediff(World.Claws);
foreach (Verb verb in bob.verbTracker.AllVerbs)
    Console.WriteLine($"  {verb.verbProps.label}: {verb.GetType().Name}, caster {verb.caster.LabelShort}, standard command {verb.verbProps.hasStandardCommand}");

Console.WriteLine("J7 Deathless");
Pawn cain = world.Spawn(World.Human, "Cain", 20, 20), abel = world.Spawn(World.Human, "Abel", 21, 20);
// Brain hangs under Head, so with Head missing PartIsMissing counts the brain gone and GetBrain
// gives null for Abel but not for Cain.
abel.health.AddHediff(World.MissingPart, World.Head);
foreach (Pawn pawn in new[] { cain, abel })
{
    pawn.health.AddHediff(World.Deathless);
    pawn.Kill();
    Console.WriteLine($"  {pawn.LabelShort} killed: dead {pawn.Dead}, hediffs: {World.Hediffs(pawn)}");
}

Console.WriteLine($"J8 Animal abilities: Rex's ability tracker is {(rex.abilities == null ? "null" : "set")}");
var gift = (HediffWithComps)rex.health.AddHediff(World.AnimalGift);
Console.WriteLine($"  Rex's abilities: {string.Join(", ", rex.abilities.abilities)}");
Console.WriteLine($"  Rex jumps to (6, 0, 8): applied {rex.abilities.abilities[0].Activate(new IntVec3(6, 0, 8))}, Rex at {rex.Position}");
string saved = World.Save(gift.comps[0]);
// Built by hand rather than by AddHediff, this comp gets no CompPostPostAdd call and is not in
// gift.comps.
var loaded = new HediffComp_GiveAbilityAnimal { parent = gift, props = gift.comps[0].props };
Scribe.Run(LoadSaveMode.LoadingVars, XElement.Parse(saved), loaded.CompExposeData);
Console.WriteLine($"  saved {saved}; loaded back, it saves {World.Save(loaded)}");
// In the PostLoadInit pass Scribe_Values.Look neither reads nor writes, so the null node is not
// touched through it.
Scribe.Run(LoadSaveMode.PostLoadInit, null, loaded.CompExposeData);
Console.WriteLine($"  after the post-load pass, it saves {World.Save(loaded)}");

static void PrintTree(Pawn pawn)
{
    Console.WriteLine($"  {pawn.LabelShort} ({pawn.def}):");
    foreach (PawnRenderNode node in pawn.Drawer.renderer.RenderTree.AllNodes)
    {
        int depth = 0;
        for (PawnRenderNode p = node.parent; p != null; p = p.parent)
            depth++;
        // DrawData is compared by reference: the note shows only where a node holds the very
        // object its parent holds.
        string drawData = node.parent != null && node.Props.drawData == node.parent.Props.drawData ? ", parent's draw data" : "";
        Console.WriteLine($"  {new string(' ', depth * 2)}{node.Props.debugLabel}: layer {node.Props.baseLayer}{drawData}{(node.graphics.Count > 0 ? $", {node.graphics[0]}, {node.meshSet}" : "")}");
    }
}
