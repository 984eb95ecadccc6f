/*
 * Heals a targeted pawn by removing one random condition that is either permanent or a bad,
 * item-curable hediff. If no such condition exists, it restores one random missing body part
 * instead, then plays a psycast overlay effect on the pawn. The properties class binds itself to
 * this effect class, and Valid refuses any target that is not a pawn.
 */
using RimWorld;
using System.Linq;
using UnityEngine;
using Verse;

namespace ET_Homunculus
{
    public class CompProperties_AbilityHeal : CompProperties_AbilityEffect
    {
        public CompProperties_AbilityHeal()
        {
            this.compClass = typeof(CompAbilityEffect_Heal);
        }
    }

    public class CompAbilityEffect_Heal : CompAbilityEffect
    {
        public override void Apply(LocalTargetInfo target, LocalTargetInfo dest)
        {
            base.Apply(target, dest);
            
            Pawn pawn = target.Pawn;
            if (pawn == null) return;

            // Try remove permanent injuries/scars
            var permanentHediffs = pawn.health.hediffSet.hediffs
                .Where(h => h.IsPermanent() || (h.def.isBad && h.def.everCurableByItem))
                .ToList();

            if (permanentHediffs.Count > 0)
            {
                // Only one matching hediff is removed per use, so a pawn with three scars needs
                // three casts to clear them all.
                var hediff = permanentHediffs.RandomElement();
                pawn.health.RemoveHediff(hediff);
            }
            else
            {
                // Try to restore missing body parts
                var missingParts = pawn.health.hediffSet.GetMissingPartsCommonAncestors()
                    .Select(m => m.Part)
                    .ToList();
                // This branch is reached only when no removable hediff was found, so missing limbs
                // are restored only after every matching condition is gone.
                if (missingParts.Any())
                {
                    pawn.health.RestorePart(missingParts.RandomElement());
                }
            }

            // Visual feedback
            FleckMaker.AttachedOverlay(pawn, FleckDefOf.PsycastAreaEffect, Vector3.zero, 1f, -1f);
        }

        public override bool Valid(LocalTargetInfo target, bool throwMessages = false)
        {
            // Cell-only targets fail here, which also keeps Apply's null check from being the only
            // guard.
            return base.Valid(target, throwMessages) && target.Pawn != null;
        }
    }
}
