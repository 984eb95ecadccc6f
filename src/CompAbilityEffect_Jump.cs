/*
 * Moves the caster instantly to a targeted standable cell, flashes the destination and stuns the
 * caster for 20 ticks. Valid enforces the range from CompProperties_AbilityJump, and Apply quietly
 * does nothing when the cell is not standable on the caster's map.
 */
using RimWorld;
using UnityEngine;
using Verse;
using Verse.AI;

namespace ET_Homunculus
{
    public class CompAbilityEffect_Jump : CompAbilityEffect
    {
        /// <summary>
        /// The `new` keyword hides the base Props, so the cast exposes the jump-specific range.
        /// </summary>
        public new CompProperties_AbilityJump Props => (CompProperties_AbilityJump)this.props;

        public override void Apply(LocalTargetInfo target, LocalTargetInfo dest)
        {
            base.Apply(target, dest);
            
            Pawn pawn = this.parent.pawn;
            if (pawn == null || !target.IsValid) return;

            IntVec3 destCell = target.Cell;
            
            // Check if valid standing location
            if (!destCell.IsValid || !destCell.Standable(pawn.Map)) return;

            // Visual effect at destination
            FleckMaker.Static(destCell, pawn.Map, FleckDefOf.ExplosionFlash, 1f);
            
            // Teleport
            pawn.Position = destCell;
             
             // Add stun for realism/balance
            pawn.stances.stunner.StunFor(20, pawn, false, false);
        }

        public override bool Valid(LocalTargetInfo target, bool throwMessages = false)
        {
            if (!base.Valid(target, throwMessages)) return false;
            
            Pawn pawn = this.parent.pawn;
            if (pawn == null) return false;

            // Straight-line cell distance: with range 28, a cell 19 east and 20 north (about 27.6)
            // passes, while 20 by 20 (about 28.3) fails.
            if (pawn.Position.DistanceTo(target.Cell) > Props.range)
            {
                return false;
            }
            return true;
        }
    }
}
