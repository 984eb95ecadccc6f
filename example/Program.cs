// Plays the game's part: makes a map and pawns and drives each job of the mod, printing what happened.
using RimWorld;
using Verse;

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
foreach (IntVec3 cell in new[] { new IntVec3(30, 0, 30), new IntVec3(12, 0, 10), new IntVec3(29, 0, 30) })
{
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
    Console.WriteLine($"  {bolt.def} at {target}: spawned at {bolt.Position}, launched by {bolt.launcher.LabelShort} from {bolt.origin} (Adam's draw position {adam.DrawPos}) to {bolt.usedTarget}");
}
new Ability(adam, World.ThrowRock).Activate(eve);
Thing rock = world.map.things[^1];
Console.WriteLine($"  {rock.def} at Eve: spawned at {rock.Position}, launched {rock is Projectile}");
