/*
 * Holds the jump range that CompAbilityEffect_Jump checks targets against, 28 cells by default.
 */
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class CompProperties_AbilityJump : CompProperties_AbilityEffect
    {
        public float range = 28f;

        public CompProperties_AbilityJump()
        {
            this.compClass = typeof(CompAbilityEffect_Jump);
        }
    }
}
