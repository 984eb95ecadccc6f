/*
 * When its hediff is added, builds one verb per configured VerbProperties and binds it to the pawn
 * and its verb tracker. It then appends each verb to the tracker's non-public verbs list through
 * reflection. The added flag keeps a second add call on the same comp from creating duplicate
 * verbs.
 */
using System;
using System.Reflection;
using Verse;

namespace ET_Homunculus
{
    public class HediffComp_AddVerb : HediffComp
    {
        private bool added;

        public override void CompPostPostAdd(DamageInfo? dinfo)
        {
            base.CompPostPostAdd(dinfo);

            if (added) return;
            if (Pawn == null) return;

            var addVerbProps = (HediffCompProperties_AddVerb)props;
            if (addVerbProps.verbProps == null) return;

            VerbTracker vt = Pawn.verbTracker;
            if (vt == null) return;

            foreach (VerbProperties vp in addVerbProps.verbProps)
            {
                // The verb class must have a public parameterless constructor for Activator to
                // build it.
                Verb verb = (Verb)Activator.CreateInstance(vp.verbClass);
                verb.caster = Pawn;
                // This writes to the VerbProperties object held by the def, so every pawn that
                // uses these props sees the flag.
                vp.hasStandardCommand = true;
                verb.verbProps = vp;
                verb.verbTracker = vt;

                // Access private verbs list directly to avoid creation conflicts
                FieldInfo verbsField = typeof(VerbTracker).GetField("verbs", BindingFlags.Instance | BindingFlags.NonPublic);
                (verbsField?.GetValue(vt) as System.Collections.Generic.List<Verb>)?.Add(verb);
            }

            // The flag is set even when no verb was appended.
            added = true;
        }
    }
}
