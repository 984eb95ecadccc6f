/*
 * Configures an item-use upgrade: the hediff to install, an optional race whitelist, hediffs that
 * installing removes, and hediffs that forbid installing.
 */
using System.Collections.Generic;
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class CompProperties_UseEffectAddHediff : CompProperties_UseEffect
    {
        public HediffDef hediffDef;
        /// <summary>
        /// An empty list is treated the same as null, and entries are matched against the pawn's
        /// ThingDef defName.
        /// </summary>
        public List<string> allowedRaces;    // null = all pawns
        public List<HediffDef> replacesHediffs;  // lower-tier hediffs to remove on upgrade
        public List<HediffDef> blockedByHediffs; // install blocked if pawn has these

        public CompProperties_UseEffectAddHediff()
        {
            compClass = typeof(CompUseEffect_AddHediff);
        }
    }
}
