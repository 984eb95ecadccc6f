// Plays the game's part: makes a map and pawns and drives each job of the mod, printing what happened.
using Verse;

var world = new World();
Pawn adam = world.Spawn(World.Human, "Adam", 10, 10);
Pawn rex = world.Spawn(World.Dog, "Rex", 5, 5);
Console.WriteLine($"Map {world.map.sizeX}x{world.map.sizeZ}: {string.Join(", ", world.map.things.Select(t => $"{t.LabelShort} at {t.Position}"))}");
