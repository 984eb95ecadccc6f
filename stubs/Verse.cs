/*
 * Stand-in for the game's Verse core (defs, logging, translation, saving, things, map, flecks,
 * verbs), which no registry serves: only the members the mod and the example call, on in-memory
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RimWorld;
using UnityEngine;
using Verse.AI;

namespace Verse
{
    public class Def
    {
        public string defName;

        public override string ToString() => defName;
    }

    /// <summary>The defs the host has loaded, by type.</summary>
    public static class DefDatabase<T> where T : Def
    {
        private static readonly Dictionary<string, T> defs = new Dictionary<string, T>();

        public static void Add(T def) => defs[def.defName] = def;

        public static void Remove(T def) => defs.Remove(def.defName);

        public static T GetNamedSilentFail(string defName) => defs.TryGetValue(defName, out T def) ? def : null;
    }

    public static class Log
    {
        public static void Message(string text) => Console.WriteLine(text);

        public static void Error(string text) => Console.WriteLine("Error: " + text);
    }

    public static class Translator
    {
        private static Dictionary<string, string> keyed;

        /// <summary>The text of the key from Languages/English/Keyed/*.xml; a missing key comes back as itself.</summary>
        public static string Translate(this string key)
        {
            if (keyed == null)
            {
                keyed = new Dictionary<string, string>();
                string folder = Path.Combine(AppContext.BaseDirectory, "Languages", "English", "Keyed");
                if (Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder, "*.xml"))
                    {
                        foreach (XElement entry in XDocument.Load(file).Root.Elements())
                        {
                            keyed[entry.Name.LocalName] = entry.Value;
                        }
                    }
                }
            }
            return keyed.TryGetValue(key, out string text) ? text : key;
        }
    }

    public static class GenCollection
    {
        private static readonly System.Random random = new System.Random();

        public static T RandomElement<T>(this IEnumerable<T> source)
        {
            List<T> list = source.ToList();
            return list.Count == 0 ? default : list[random.Next(list.Count)];
        }
    }

    public struct DamageInfo
    {
    }

    public struct AcceptanceReport
    {
        public bool Accepted { get; private set; }

        public string Reason { get; private set; }

        /// <summary>A report made from a reason is a refusal.</summary>
        public AcceptanceReport(string reason)
        {
            Accepted = false;
            Reason = reason;
        }

        public static implicit operator AcceptanceReport(bool accepted) => new AcceptanceReport { Accepted = accepted };
    }

    public enum LoadSaveMode
    {
        Inactive,
        Saving,
        LoadingVars,
        PostLoadInit
    }

    public static class Scribe
    {
        public static LoadSaveMode mode;
        public static XElement curNode;

        /// <summary>Runs one pass of saving or loading over the node, as the host does for each saved object.</summary>
        public static void Run(LoadSaveMode passMode, XElement node, Action exposeData)
        {
            mode = passMode;
            curNode = node;
            try
            {
                exposeData();
            }
            finally
            {
                mode = LoadSaveMode.Inactive;
                curNode = null;
            }
        }
    }

    public static class Scribe_Values
    {
        public static void Look<T>(ref T value, string label, T defaultValue = default)
        {
            if (Scribe.mode == LoadSaveMode.Saving)
            {
                // Writes the value even when it equals defaultValue; the game's Scribe_Values
                // leaves such a value out unless forceSave is set.
                Scribe.curNode.SetElementValue(label, value);
            }
            else if (Scribe.mode == LoadSaveMode.LoadingVars)
            {
                XElement element = Scribe.curNode.Element(label);
                value = element == null ? defaultValue : (T)Convert.ChangeType(element.Value, typeof(T));
            }
        }
    }

    public struct IntVec3
    {
        public int x, y, z;

        public IntVec3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static IntVec3 Invalid => new IntVec3(-1000, -1000, -1000);

        public bool IsValid => y >= 0;

        /// <summary>Straight-line distance across the ground.</summary>
        public float DistanceTo(IntVec3 other)
        {
            int dx = x - other.x, dz = z - other.z;
            return (float)Math.Sqrt(dx * dx + dz * dz);
        }

        /// <summary>The cell's center.</summary>
        public Vector3 ToVector3Shifted() => new Vector3(x + 0.5f, y, z + 0.5f);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct LocalTargetInfo
    {
        private readonly Thing thing;
        private readonly IntVec3 cell;

        public LocalTargetInfo(Thing thing)
        {
            this.thing = thing;
            cell = IntVec3.Invalid;
        }

        public LocalTargetInfo(IntVec3 cell)
        {
            thing = null;
            this.cell = cell;
        }

        public static implicit operator LocalTargetInfo(Thing thing) => new LocalTargetInfo(thing);

        public static implicit operator LocalTargetInfo(IntVec3 cell) => new LocalTargetInfo(cell);

        public Thing Thing => thing;

        public Pawn Pawn => thing as Pawn;

        public IntVec3 Cell => thing != null ? thing.Position : cell;

        public bool IsValid => thing != null || cell.IsValid;

        public override string ToString() => thing != null ? thing.LabelShort : cell.ToString();
    }

    public class ThingDef : Def
    {
        public Type thingClass = typeof(Thing);
        public bool humanlike;
        /// <summary>Every body part of the race, each knowing its parent.</summary>
        public List<BodyPartRecord> body = new List<BodyPartRecord>();
    }

    public class Thing
    {
        public ThingDef def;
        public string label;

        public IntVec3 Position { get; set; }

        public Map Map { get; internal set; }

        public Vector3 DrawPos => Position.ToVector3Shifted();

        public string LabelShort => label ?? def.defName;
    }

    public static class ThingMaker
    {
        public static Thing MakeThing(ThingDef def)
        {
            Thing thing = (Thing)Activator.CreateInstance(def.thingClass);
            thing.def = def;
            return thing;
        }
    }

    public static class GenSpawn
    {
        public static Thing Spawn(Thing newThing, IntVec3 loc, Map map)
        {
            newThing.Position = loc;
            newThing.Map = map;
            map.things.Add(newThing);
            return newThing;
        }
    }

    /// <summary>Bounds, the cells that can't be stood on, and what was spawned and shown on it.</summary>
    public class Map
    {
        public readonly int sizeX, sizeZ;
        public readonly HashSet<IntVec3> walls = new HashSet<IntVec3>();
        public readonly List<Thing> things = new List<Thing>();
        public readonly List<(FleckDef def, Vector3 at)> flecks = new List<(FleckDef def, Vector3 at)>();

        public Map(int sizeX, int sizeZ)
        {
            this.sizeX = sizeX;
            this.sizeZ = sizeZ;
        }
    }

    public static class GenGrid
    {
        public static bool Standable(this IntVec3 c, Map map)
        {
            return c.x >= 0 && c.z >= 0 && c.x < map.sizeX && c.z < map.sizeZ && !map.walls.Contains(c);
        }
    }

    public class FleckDef : Def
    {
    }

    public static class FleckMaker
    {
        public static void Static(IntVec3 cell, Map map, FleckDef fleckDef, float scale = 1f)
        {
            map.flecks.Add((fleckDef, cell.ToVector3Shifted()));
        }

        public static void AttachedOverlay(Thing thing, FleckDef fleckDef, Vector3 offset, float scale = 1f, float solidTimeOverride = -1f)
        {
            thing.Map?.flecks.Add((fleckDef, thing.DrawPos + offset));
        }
    }

    public enum ProjectileHitFlags
    {
        None = 0,
        All = -1
    }

    public class Projectile : Thing
    {
        public Thing launcher;
        public Vector3 origin;
        public LocalTargetInfo usedTarget, intendedTarget;
        public ProjectileHitFlags hitFlags;

        public void Launch(Thing launcher, Vector3 origin, LocalTargetInfo usedTarget, LocalTargetInfo intendedTarget, ProjectileHitFlags hitFlags)
        {
            this.launcher = launcher;
            this.origin = origin;
            this.usedTarget = usedTarget;
            this.intendedTarget = intendedTarget;
            this.hitFlags = hitFlags;
        }
    }

    public class Pawn : Thing
    {
        public Pawn_HealthTracker health;
        public VerbTracker verbTracker = new VerbTracker();
        public Pawn_StanceTracker stances = new Pawn_StanceTracker();
        /// <summary>Null for animals until something gives them abilities.</summary>
        public Pawn_AbilityTracker abilities;

        public Pawn()
        {
            health = new Pawn_HealthTracker(this);
            Drawer = new Pawn_DrawTracker(this);
        }

        public Pawn_DrawTracker Drawer { get; }

        public bool Dead { get; internal set; }

        /// <summary>Marks the pawn dead, then tells each hediff comp.</summary>
        public void Kill()
        {
            Dead = true;
            foreach (HediffWithComps hediff in health.hediffSet.hediffs.OfType<HediffWithComps>().ToList())
            {
                foreach (HediffComp comp in hediff.comps.ToList())
                {
                    comp.Notify_PawnKilled();
                }
            }
        }
    }

    public class VerbProperties
    {
        public Type verbClass;
        public string label;
        public bool hasStandardCommand;
    }

    public abstract class Verb
    {
        public Thing caster;
        public VerbProperties verbProps;
        public VerbTracker verbTracker;
    }

    public class Verb_Shoot : Verb
    {
    }

    public class VerbTracker
    {
        private List<Verb> verbs = new List<Verb>();

        public List<Verb> AllVerbs => verbs;
    }
}

namespace Verse.AI
{
    public class Pawn_StanceTracker
    {
        public StunHandler stunner = new StunHandler();
    }

    public class StunHandler
    {
        public int stunTicksLeft;

        public void StunFor(int ticks, Thing instigator, bool addBattleLog = true, bool showMote = true)
        {
            stunTicksLeft = Math.Max(stunTicksLeft, ticks);
        }
    }
}
