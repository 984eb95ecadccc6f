/*
 * Names the projectile def that CompAbilityEffect_LaunchProjectile spawns and fires; it has no
 * default.
 */
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class CompProperties_LaunchProjectile : CompProperties_AbilityEffect
    {
        public ThingDef projectileDef;

        public CompProperties_LaunchProjectile()
        {
            this.compClass = typeof(CompAbilityEffect_LaunchProjectile);
        }
    }
}
