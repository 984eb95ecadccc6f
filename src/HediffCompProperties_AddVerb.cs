/*
 * Lists the verb properties that HediffComp_AddVerb turns into extra attack verbs on its pawn.
 */
using System.Collections.Generic;
using Verse;

namespace ET_Homunculus
{
    public class HediffCompProperties_AddVerb : HediffCompProperties
    {
        public List<VerbProperties> verbProps;

        public HediffCompProperties_AddVerb()
        {
            compClass = typeof(HediffComp_AddVerb);
        }
    }
}
