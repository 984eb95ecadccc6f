/*
 * Stand-in for the game's RimWorld namespace (abilities, use-effects, def-ofs, resurrection),
 * which no registry serves: only the members the mod and the example call, on in-memory state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RimWorld
{
    public class CompProperties_AbilityEffect
    {
        public Type compClass;
    }

    public class AbilityDef : Def
    {
        public List<CompProperties_AbilityEffect> comps = new List<CompProperties_AbilityEffect>();
    }

    public class CompAbilityEffect
    {
        public Ability parent;
        public CompProperties_AbilityEffect props;

        public CompProperties_AbilityEffect Props => props;

        public virtual void Apply(LocalTargetInfo target, LocalTargetInfo dest)
        {
        }

        public virtual bool Valid(LocalTargetInfo target, bool throwMessages = false) => true;
    }

    public class Ability
    {
        public Pawn pawn;
        public AbilityDef def;
        public List<CompAbilityEffect> comps = new List<CompAbilityEffect>();

        public Ability(Pawn pawn, AbilityDef def)
        {
            this.pawn = pawn;
            this.def = def ?? throw new ArgumentNullException(nameof(def));
            foreach (CompProperties_AbilityEffect props in def.comps)
            {
                var comp = (CompAbilityEffect)Activator.CreateInstance(props.compClass);
                comp.parent = this;
                comp.props = props;
                comps.Add(comp);
            }
        }

        /// <summary>Applies every comp when every comp finds the target valid; says whether it did.</summary>
        public bool Activate(LocalTargetInfo target, LocalTargetInfo dest = default)
        {
            if (!comps.All(c => c.Valid(target)))
                return false;
            foreach (CompAbilityEffect comp in comps)
            {
                comp.Apply(target, dest);
            }
            return true;
        }

        public override string ToString() => def.defName;
    }

    public class Pawn_AbilityTracker
    {
        public Pawn pawn;
        public List<Ability> abilities = new List<Ability>();

        public Pawn_AbilityTracker(Pawn pawn)
        {
            this.pawn = pawn;
        }

        public void GainAbility(AbilityDef def)
        {
            // Adds a second copy when the pawn already has the ability; the game's tracker skips a
            // def it already holds.
            abilities.Add(new Ability(pawn, def));
        }
    }

    public class CompProperties_UseEffect
    {
        public Type compClass;
    }

    public class CompUseEffect
    {
        public CompProperties_UseEffect props;

        public virtual void DoEffect(Pawn usedBy)
        {
        }

        public virtual AcceptanceReport CanBeUsedBy(Pawn p) => true;
    }

    public class Bullet : Projectile
    {
    }

    public static class FleckDefOf
    {
        public static FleckDef PsycastAreaEffect = new FleckDef { defName = "PsycastAreaEffect" };
        public static FleckDef ExplosionFlash = new FleckDef { defName = "ExplosionFlash" };
    }

    public static class ShaderTypeDefOf
    {
        public static ShaderTypeDef CutoutComplex = new ShaderTypeDef { defName = "CutoutComplex" };
    }

    public static class PawnRenderNodeTagDefOf
    {
        public static PawnRenderNodeTagDef Body = new PawnRenderNodeTagDef { defName = "Body" };
    }

    public static class ResurrectionUtility
    {
        public static bool TryResurrect(Pawn pawn)
        {
            if (!pawn.Dead)
                return false;
            pawn.Dead = false;
            return true;
        }
    }
}
