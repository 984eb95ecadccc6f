/*
 * Attaches HediffComp_Deathless to a hediff def; it has no settings of its own.
 */
using Verse;

namespace ET_Homunculus
{
    public class HediffCompProperties_Deathless : HediffCompProperties
    {
        public HediffCompProperties_Deathless()
        {
            this.compClass = typeof(HediffComp_Deathless);
        }
    }
}
