/*
 * Spawns the configured projectile at the caster's cell and launches it toward the target from one
 * unit in front of the caster. The projectile def comes from CompProperties_LaunchProjectile, and
 * Valid only requires a valid target.
 */
using RimWorld;
using UnityEngine;
using Verse;

namespace ET_Homunculus
{
    public class CompAbilityEffect_LaunchProjectile : CompAbilityEffect
    {
        public new CompProperties_LaunchProjectile Props => (CompProperties_LaunchProjectile)this.props;

        public override void Apply(LocalTargetInfo target, LocalTargetInfo dest)
        {
            base.Apply(target, dest);
            
            Pawn pawn = this.parent.pawn;
            if (pawn == null) return;

            Vector3 drawPos = pawn.DrawPos;
            Thing projectileThing = ThingMaker.MakeThing(Props.projectileDef);
            
            // Calculate vector
            Vector3 direction = (target.Cell.ToVector3Shifted() - drawPos).normalized;
            // The direction is normalized, so the start point lies one world unit from the
            // caster's draw position toward the target cell's center.
            Vector3 startPos = drawPos + direction; // Spawn slightly in front
            
            GenSpawn.Spawn(projectileThing, pawn.Position, pawn.Map);
            
            // Only things whose class derives from Projectile are launched.
            Projectile projectile = projectileThing as Projectile;
            if (projectile != null)
            {
                // Target the thing itself when there is one, otherwise the cell
                LocalTargetInfo projectileTarget = target.Thing != null ? new LocalTargetInfo(target.Thing) : target;

                // The same target serves as both used and intended target, and
                // ProjectileHitFlags.All lets the shot also strike things in its path.
                projectile.Launch(pawn, startPos, projectileTarget, projectileTarget, ProjectileHitFlags.All);
            }
        }

        public override bool Valid(LocalTargetInfo target, bool throwMessages = false)
        {
            return base.Valid(target, throwMessages) && target.IsValid;
        }
    }
}
