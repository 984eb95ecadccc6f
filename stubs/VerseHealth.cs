/*
 * Stand-in for the game's hediffs and health tracker (Verse), which no registry serves: hediffs
 * with comps made from their defs, missing body parts and the brain, on in-memory state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Verse
{
    public class BodyPartRecord
    {
        public string defName;
        public BodyPartRecord parent;

        public BodyPartRecord(string defName, BodyPartRecord parent = null)
        {
            this.defName = defName;
            this.parent = parent;
        }

        public override string ToString() => defName;
    }

    public class HediffDef : Def
    {
        public Type hediffClass = typeof(HediffWithComps);
        public bool isBad;
        public bool everCurableByItem;
        public List<HediffCompProperties> comps = new List<HediffCompProperties>();
    }

    public class HediffCompProperties
    {
        public Type compClass;
    }

    public class Hediff
    {
        public HediffDef def;
        public Pawn pawn;
        public bool permanent;

        public BodyPartRecord Part { get; set; }

        public bool IsPermanent() => permanent;

        public override string ToString() => Part == null ? def.defName : $"{def.defName} ({Part})";
    }

    /// <summary>Its part, and every part below it, is gone.</summary>
    public class Hediff_MissingPart : Hediff
    {
    }

    public class HediffWithComps : Hediff
    {
        public List<HediffComp> comps = new List<HediffComp>();
    }

    public class HediffComp
    {
        public HediffWithComps parent;
        public HediffCompProperties props;

        public Pawn Pawn => parent.pawn;

        public virtual void CompPostPostAdd(DamageInfo? dinfo)
        {
        }

        public virtual void CompPostPostRemoved()
        {
        }

        public virtual void Notify_PawnKilled()
        {
        }

        public virtual void CompExposeData()
        {
        }
    }

    public class HediffSet
    {
        public Pawn pawn;
        public List<Hediff> hediffs = new List<Hediff>();

        public HediffSet(Pawn pawn)
        {
            this.pawn = pawn;
        }

        public Hediff GetFirstHediffOfDef(HediffDef def) => hediffs.FirstOrDefault(h => h.def == def);

        public bool HasHediff(HediffDef def) => GetFirstHediffOfDef(def) != null;

        public bool PartIsMissing(BodyPartRecord part)
        {
            return hediffs.Any(h => h is Hediff_MissingPart && Within(part, h.Part));
        }

        /// <summary>The missing parts whose parent part is still there.</summary>
        public List<Hediff_MissingPart> GetMissingPartsCommonAncestors()
        {
            return hediffs.OfType<Hediff_MissingPart>()
                .Where(h => h.Part.parent == null || !PartIsMissing(h.Part.parent))
                .ToList();
        }

        public BodyPartRecord GetBrain()
        {
            // Finds the brain by the defName Brain; the game looks for the first part that is not
            // missing and is tagged as a consciousness source.
            return pawn.def.body.FirstOrDefault(p => p.defName == "Brain" && !PartIsMissing(p));
        }

        internal static bool Within(BodyPartRecord part, BodyPartRecord ancestor)
        {
            for (BodyPartRecord p = part; p != null; p = p.parent)
            {
                if (p == ancestor)
                    return true;
            }
            return false;
        }
    }

    public class Pawn_HealthTracker
    {
        public HediffSet hediffSet;

        public Pawn_HealthTracker(Pawn pawn)
        {
            hediffSet = new HediffSet(pawn);
        }

        public Hediff AddHediff(HediffDef def, BodyPartRecord part = null, DamageInfo? dinfo = null)
        {
            Hediff hediff = (Hediff)Activator.CreateInstance(def.hediffClass);
            hediff.def = def;
            hediff.pawn = hediffSet.pawn;
            hediff.Part = part;
            var withComps = hediff as HediffWithComps;
            if (withComps != null)
            {
                foreach (HediffCompProperties props in def.comps)
                {
                    var comp = (HediffComp)Activator.CreateInstance(props.compClass);
                    comp.parent = withComps;
                    comp.props = props;
                    withComps.comps.Add(comp);
                }
            }
            // Always adds a new hediff; the game's health tracker first tries to merge it into an
            // existing hediff of the same def on the same part.
            hediffSet.hediffs.Add(hediff);
            foreach (HediffComp comp in withComps?.comps ?? new List<HediffComp>())
            {
                comp.CompPostPostAdd(dinfo);
            }
            return hediff;
        }

        public void RemoveHediff(Hediff hediff)
        {
            hediffSet.hediffs.Remove(hediff);
            foreach (HediffComp comp in (hediff as HediffWithComps)?.comps ?? new List<HediffComp>())
            {
                comp.CompPostPostRemoved();
            }
        }

        /// <summary>Takes away the missing-part hediffs on the part and on every part below it.</summary>
        public void RestorePart(BodyPartRecord part)
        {
            hediffSet.hediffs.RemoveAll(h => h is Hediff_MissingPart && HediffSet.Within(h.Part, part));
        }
    }
}
