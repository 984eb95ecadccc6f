/*
 * Lists the ability defs that HediffComp_GiveAbilityAnimal grants to its pawn when the hediff is
 * added.
 */
using System.Collections.Generic;
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class HediffCompProperties_GiveAbilityAnimal : HediffCompProperties
    {
        public List<AbilityDef> abilityDefs;

        public HediffCompProperties_GiveAbilityAnimal()
        {
            this.compClass = typeof(HediffComp_GiveAbilityAnimal);
        }
    }
}
